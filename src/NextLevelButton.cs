/*
 * Shows the next-level button only when the saved level progress unlocks a later scene. Awake
 * hides and disables it. FadeIn and RefreshButtonState check progress against a build index.
 * GoToNextLevel plays a click and advances the level, then refreshes both the previous button and
 * this one.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class NextLevelButton : MonoBehaviour
{
  Button button;
  Image image;
  bool blinkBackLock = false;

  void Awake()
  {
    button = GetComponent<Button>();
    image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
    image.DOFade(0, 0);
    button.interactable = false;
  }

  public void FadeIn()
  {
    // Enabled only when progress is above the active build index: progress 5 in scene 4 enables,
    // progress 4 does not.
    if (PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 1) > SceneManager.GetActiveScene().buildIndex)
    {
      image.DOFade(1, 0.2f);
      button.interactable = true;
    }
    else
    {
      image.DOFade(0, 0.2f);
      button.interactable = false;
    }
  }

  public void FadeOut()
  {
    image.DOFade(0, 0.2f);
    button.interactable = false;
  }

  public void RefreshButtonState(int levelIndex)
  {
    // Also enabled when progress has reached the scene count; the second read defaults to 0, not
    // 1.
    if (PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 1) > levelIndex || PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 0) >= SceneManager.sceneCountInBuildSettings)
    {
      // Kills running fades so the new target opacity is not overwritten.
      image.DOKill(false);
      image.DOFade(1, 0.2f);
      button.interactable = true;
    }
    else
    {
      image.DOKill(false);
      blinkBackLock = true;
      image.DOFade(0, 0.2f);
      button.interactable = false;
    }
  }

  void FadeBackIn()
  {
    if (!blinkBackLock)
    {
    }
    blinkBackLock = false;
  }

  public void GoToNextLevel()
  {
    image.DOKill(false);
    MasterAudio.PlaySound(AudioConfig.CLICK_KLOCKI_2, 0.5f, 1);
    SolutionManager.Get().NextLevel();
    UIScript.Get().CallRefreshPrevButtonState(SceneManager.GetActiveScene().buildIndex);
    // Checks unlock for the index one above the active scene's build index.
    RefreshButtonState(SceneManager.GetActiveScene().buildIndex + 1);
  }

  void Start()
  {

  }

  void Update()
  {

  }
}
