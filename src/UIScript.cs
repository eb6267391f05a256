/*
 * Holds the menu's buttons and shows or hides them as a group. ToggleMenu plays a click and flips
 * isMenuVisible. It then fades every menu entry in and the menu button out, or does the reverse.
 */
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

public class UIScript : MonoBehaviour
{

    private static UIScript instance;

    public NextLevelButton nextLevelButton;
    public PreviousLevelButton previousLevelButton;
    public MuteButton muteButton;

    public fullLink fullLinkScript;

    public MenuButton menuButton;

    public MuteButtonMusic muteButtonMusic;

    public ExitButton exitButton;

    private bool isMenuVisible;

    /// <summary>
    /// Finds the scene's UIScript on first use and caches it. While none exists it returns null and
    /// searches again on the next call.
    /// </summary>
    public static UIScript Get()
    {

        if (instance == null)
        {
            instance = FindObjectOfType<UIScript>();
        }
        return instance;
    }

    public bool IsMenuOpened()
    {
        return isMenuVisible;
    }

    public void CallRefreshNextButtonState(int newLevelIndex)
    {
        nextLevelButton.RefreshButtonState(newLevelIndex);
    }
    public void CallRefreshPrevButtonState(int newLevelIndex)
    {
        previousLevelButton.RefreshButtonState(newLevelIndex);
    }



    public void ToggleMenu()
    {

        MasterAudio.PlaySound(AudioConfig.CLICK_KLOCKI_2, 0.5f, 1f);

        isMenuVisible = !isMenuVisible;
        if(isMenuVisible)
        {
            muteButton.FadeIn();
            muteButtonMusic.FadeIn();
            fullLinkScript.FadeIn();
            nextLevelButton.FadeIn();
            previousLevelButton.FadeIn();
            exitButton.FadeIn();
            menuButton.FadeOut();
        }
        else
        {
            fullLinkScript.FadeOut();
            muteButton.FadeOut();
            muteButtonMusic.FadeOut();
            nextLevelButton.FadeOut();
            previousLevelButton.FadeOut();
            exitButton.FadeOut();
            menuButton.FadeIn();

        }
       

    }

    /// <summary>
    /// Keeps this object alive across scene loads, so the cached instance and the menu state
    /// survive level changes.
    /// </summary>
    void Start()
    {
        DontDestroyOnLoad(this);
    }

    void Update()
    {

    }
}
