/*
 * Persists a music mute toggle in PlayerPrefs and applies it to the playlist rather than a bus.
 * Start hides the icon and disables the button; FadeIn shows it fully opaque, or at 0.4 opacity
 * when muted. ToggleMute updates the saved value, the playlist and the icon opacity in one step.
 */
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MuteButtonMusic : MonoBehaviour
{
  Button button;
  Image image;
  bool isMute;
  float muteAlpha = 0.4f;

  void Awake()
  {
    // A missing key reads as 0, so music starts unmuted.
    isMute = PlayerPrefs.GetInt(PrefsConfig.MUTE_STATE_MUSIC, 0) == 1;
    if (isMute)
    {MasterAudio.MutePlaylist();}
    else
    { MasterAudio.UnmutePlaylist(); }

    button = GetComponent<Button>();
    image = GetComponentInChildren<InnerImageScript>().GetComponent<Image>();
  }

  void Start()
  {
    // Hides instantly; FadeIn must run before the button can be pressed.
    image.DOFade(0, 0);
    button.interactable = false;
  }

  public void FadeIn()
  {
    {
      float alpha = 1;
      if (isMute)
      {
        alpha = muteAlpha;
      }
      image.DOFade(alpha, 0.2f);
      button.interactable = true;
    }
  }

  public void FadeOut()
  {
    image.DOFade(0, 0.2f);
    button.interactable = false;
  }

  public void ToggleMute()
  {
    if (isMute)
    {
      PlayerPrefs.SetInt(PrefsConfig.MUTE_STATE_MUSIC, 0);
      isMute = false;
      MasterAudio.UnmutePlaylist();
      image.DOFade(1, 0.2f);
    }
    else
    {
      PlayerPrefs.SetInt(PrefsConfig.MUTE_STATE_MUSIC, 1);
      isMute = true;
      MasterAudio.MutePlaylist();
      image.DOFade(muteAlpha, 0.2f);
    }
  }



}
