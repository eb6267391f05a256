/*
 * Shows and runs the previous-level button, which wraps from scene 1 to the last scene once
 * progress reaches the scene count. Awake hides and disables it. FadeIn and RefreshButtonState
 * enable it when the target index is above 0 or every scene is unlocked. GoToPreviousLevel blinks
 * the icon and plays a click. It then either loads the last scene or steps back one level, and
 * refreshes both navigation buttons.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class PreviousLevelButton : MonoBehaviour
{
  Button button;
  Image image;

  void Awake()
  {
    button = GetComponent<Button>();
    image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
    image.DOFade(0, 0);
    button.interactable = false;
  }

  public void FadeIn()
  {
    int newLevelIndex = SceneManager.GetActiveScene().buildIndex - 1;
    // Scene 1 gives 0, so the button stays off there unless progress reaches the scene count.
    if (newLevelIndex > 0 || PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 0) >= SceneManager.sceneCountInBuildSettings)
    {
      image.DOFade(1, 0.2f);
      button.interactable = true;
    }
    else
    {
      // Zero duration hides the icon immediately rather than fading.
      image.DOFade(0, 0);
      button.interactable = false;
    }
  }

  public void FadeOut()
  {
    image.DOFade(0, 0.2f);
    button.interactable = false;
  }

  public void RefreshButtonState(int newLevelIndex)
  {
    // Stops any running fade before setting the new state.
    image.DOKill(false);
    if (newLevelIndex > 0 || PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 0) >= SceneManager.sceneCountInBuildSettings)
    {
      image.DOFade(1, 0.2f);
      button.interactable = true;
    }
    else
    {
      image.DOFade(0, 0);
      button.interactable = false;
    }
  }

  void FadeBackIn()
  {
    image.DOFade(1, 0.05f);
  }

  public void GoToPreviousLevel()
  {
    image.DOKill(false);
    // Blink: drops to 0.3 opacity over 0.15 s, then FadeBackIn restores full opacity.
    image.DOFade(0.3f, 0.15f).onComplete = FadeBackIn;
    MasterAudio.PlaySound(AudioConfig.CLICK_KLOCKI_2, 0.5f, 1);
    Debug.Log("GoToPreviousLevel");
    if (PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 0) >= SceneManager.sceneCountInBuildSettings)
    {
      if (SceneManager.GetActiveScene().buildIndex == 1)
      {
        // Wrap-around path: freezes time and kills all tweens before loading the last build index.
        Time.timeScale = 0;
        DOTween.KillAll(false);
        SceneManager.LoadScene(SceneManager.sceneCountInBuildSettings - 1);
        UIScript.Get().CallRefreshNextButtonState(SceneManager.sceneCountInBuildSettings - 1);
        RefreshButtonState(SceneManager.sceneCountInBuildSettings - 1);
      }
      else
      {
        SolutionManager.Get().PreviousLevel();
        UIScript.Get().CallRefreshNextButtonState(SceneManager.GetActiveScene().buildIndex - 1);
        // From build index 3, the next button is refreshed with 2 and this button with 1, which
        // enables it.
        RefreshButtonState(SceneManager.GetActiveScene().buildIndex - 2);
      }
    }
    else
    {
      SolutionManager.Get().PreviousLevel();
      UIScript.Get().CallRefreshNextButtonState(SceneManager.GetActiveScene().buildIndex - 1);
      // Same refresh as the unlocked branch: next with buildIndex - 1, this button with buildIndex
      // - 2.
      RefreshButtonState(SceneManager.GetActiveScene().buildIndex - 2);
    }
  }

  void Start()
  {
    
  }

  void Update()
  {
    
  }
}
