using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Opens the menu. It is shown while the menu is closed and fades out while it is open.
/// </summary>
public class MenuButton : MonoBehaviour
{
  Button button;
  Image image;

  void Awake()
  {
    button = GetComponent<Button>();
    image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
  }

  public void FadeIn()
  {
    image.DOFade(1, 0.2f);
    button.interactable = true;
  }

  public void FadeOut()
  {
    image.DOFade(0, 0.2f);
    button.interactable = false;
  }

  public void ToggleMenu()
  {
    UIScript.Get().ToggleMenu();
  }
}
