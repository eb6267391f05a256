/*
 * A link button that starts hidden and inactive and fades its text in over 0.2 seconds when shown.
 * After fading out it deactivates itself. Open asks the hosting page to open an external site in a
 * new window.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class fullLink : MonoBehaviour
{
    Button button;
    Text text;

    void Awake()
    {
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();
        text.DOFade(0, 0);
        text.raycastTarget = false;
        button.interactable = false;
        this.gameObject.SetActive(false);
    }

    public void FadeIn()
    {
        this.gameObject.SetActive(true);
        // Stops a running fade-out without completing it, so its OnComplete cannot deactivate the
        // object after it has been shown again.
        text.DOKill(false);
        text.DOFade(1, 0.2f);
        text.raycastTarget = true;
        button.interactable = true;
    }

    /// <summary>
    /// The object goes inactive once the text has faded out.
    /// </summary>
    public void FadeOut()
    {
        text.DOFade(0, 0.2f).OnComplete(Hide);
        text.raycastTarget = false;
        button.interactable = false;
    }

    void Hide()
    {
        this.gameObject.SetActive(false);
    }

    public void Open()
    {
        Application.ExternalEval("window.open(\"http://tilecube.example\")");
    }
}
