using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class fullLink : MonoBehaviour
{
    Button button;
    Text text;

    void Awake()
    {
        // Starts fully hidden: the text is transparent and ignores raycasts, the button is
        // disabled and the object is inactive.
        button = GetComponent<Button>();
        text = GetComponentInChildren<Text>();
        text.DOFade(0, 0);
        text.raycastTarget = false;
        button.interactable = false;
        this.gameObject.SetActive(false);
    }

    public void FadeIn()
    {
    }

    public void FadeOut()
    {
    }

    public void Open()
    {
        Application.ExternalEval("window.open(\"http://tilecube.example\")");
    }
}
