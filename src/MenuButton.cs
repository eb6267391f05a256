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
  }

  public void FadeOut()
  {
  }
}
