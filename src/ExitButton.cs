/*
 * Hides the exit button's inner image and blocks input on Awake. FadeIn and FadeOut fade the image
 * over 0.2 seconds and switch interactability with it. ExitGame quits the application.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class ExitButton : MonoBehaviour
{
    Button button;
    Image image;

    void Awake()
    {
        button = GetComponent<Button>();
        image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
        // A duration of zero makes the image transparent at once.
        image.DOFade(0, 0);
        button.interactable = false;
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

    private void FadeBackIn()
    {
        image.DOFade(1, 0.05f);
    }

    public void ExitGame()
    {
        Application.Quit();
    }
}
