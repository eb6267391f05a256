/*
 * Per-level coordinator, reached through a lazily found singleton. Awake caches every rotator
 * beam, par, Guzik, edge node and inner cube in the scene and registers one unsolved entry per
 * feature manager present. Start redirects to scene 0 when no bootstrap object exists, records
 * progress and picks the music playlist. Guzik clicks switch the active feature, popping back the
 * previous feature's Guziks on a change. When SetFeatureSolved marks the last entry solved, a
 * staggered blink-out runs and a coroutine then reattaches inner cubes and ends the floating
 * animation; NextLevel and PreviousLevel load scenes with time frozen.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class SolutionManager : MonoBehaviour
{
    private static SolutionManager instance;

    private EFeatureType activeFeature;
    private bool isLevelFinishAnimationPlaying = false;
	private EdgeDetectorNode[] edgeDetectorNodes;
	private Color colorOriginal;
	private bool blinking;
    private RotatorBeam[] rotatorBeams;
	private InnerCube[] innerCubes;
	private ParScript[] pars;
    private bool isLastLevel;
    List<KeyValuePair<EFeatureType, bool>> featuresOnLevelComplete;
    Guzik[] guziki;

	/// <summary>
	/// Searches the scene on the first call and caches the result; returns null while no
	/// SolutionManager exists.
	/// </summary>
	public static SolutionManager Get()
	{
		if (instance == null)
		{
			instance = FindObjectOfType<SolutionManager>();
		}
		return instance;
	}

	void Awake()
	{
        // Undoes the timeScale of 0 set by NextLevel and PreviousLevel just before they load a
        // scene.
        Time.timeScale = 1;

        MasterAudio.StopAllOfSound(AudioConfig.WORLD_BG_1);
        MasterAudio.StopAllOfSound(AudioConfig.WORLD_BG_2);       

        // Collected once; objects created later in the scene are not in these arrays.
        rotatorBeams = FindObjectsOfType<RotatorBeam>();
        pars = FindObjectsOfType<ParScript>();
        guziki = FindObjectsOfType<Guzik>();
        edgeDetectorNodes = FindObjectsOfType<EdgeDetectorNode>();

        innerCubes = FindObjectsOfType<InnerCube>();

        // Each registered feature starts false; a level with no feature managers has an empty
        // list, which CheckLevelComplete treats as solved.
        featuresOnLevelComplete = new List<KeyValuePair<EFeatureType, bool>>();

        if (FeatureShapeManager.Get() != null)
            featuresOnLevelComplete.Add(new KeyValuePair<EFeatureType, bool>(EFeatureType.SHAPE, false));

        if (FeatureJigsawManager.Get() != null)
            featuresOnLevelComplete.Add(new KeyValuePair<EFeatureType, bool>(EFeatureType.JIGSAW, false));

        if (FratureOrderManager.Get() != null)
            featuresOnLevelComplete.Add(new KeyValuePair<EFeatureType, bool>(EFeatureType.ORDER, false));

        if (FeatureArrowManager.Get() != null)
            featuresOnLevelComplete.Add(new KeyValuePair<EFeatureType, bool>(EFeatureType.ARROW, false));

        if (FeatureMathManager.Get() != null)
            featuresOnLevelComplete.Add(new KeyValuePair<EFeatureType, bool>(EFeatureType.MATH, false));
    }

	public void UpdateEdgeDetectionNodes()
	{
		for(int i = 0; i< edgeDetectorNodes.Length; i++)
		{
			edgeDetectorNodes[i].CheckIsFree();
		}
	}

	/// <summary>
	/// Returns false, changing nothing, for an already solved feature. Otherwise, when the clicked
	/// feature differs from the active one (and neither NONE is active nor the click is
	/// INNER_CUBE_OPENER), the previous feature's last Guziks are popped back before the clicked
	/// feature becomes active.
	/// </summary>
	public bool HandleGuzikClick(EFeatureType featureType)
	{

		if (IsFeatureSolved(featureType))
		{
			return false;
		}

		if (!CheckLastFeatureIsTheSameAs(featureType))
		{
			PopBackFeaturesOfType(activeFeature);
		}
		else
		{
			SetActiveFeatureType(featureType);
		}

		SetActiveFeatureType(featureType);
		return true;
	}

	void BlinkingBack()
	{
		blinking = false;
	}

	void BlinkCameraColorBack(Color color, float time)
	{
		// DOKill stops any running camera tween before the fade back starts.
		Camera_Manager.Get().GetActiveCamera().DOKill();
		Camera_Manager.Get().GetActiveCamera().DOColor(color, time).OnComplete(BlinkingBack);
	}

	/// <summary>
	/// Ignored while a blink is running; blinking is cleared only when the fade back finishes, so
	/// rapid calls cannot overwrite colorOriginal with a mid-blink color.
	/// </summary>
	public void BlinkCamera()
	{
		if (blinking)
		{
			return;
		}
		blinking = true;
		Camera_Manager.Get().GetActiveCamera().DOKill();
		colorOriginal = Camera_Manager.Get().GetActiveCamera().backgroundColor;
		Camera_Manager.Get().GetActiveCamera().DOColor(ColorHelper.hexToColor(ColorConfig.BLINK_COLOR_CAMERA), 0.1f).OnComplete(() => {
            BlinkCameraColorBack(colorOriginal, 0.4f);
        });
    }

    /// <summary>
    /// Same sequence as BlinkCamera with the error color and a faster 0.2 s fade back.
    /// </summary>
    public void BlinkCameraError()
    {
        if (blinking)
        {
            return;
        }
        blinking = true;
        Camera_Manager.Get().GetActiveCamera().DOKill();
        colorOriginal = Camera_Manager.Get().GetActiveCamera().backgroundColor;
        Camera_Manager.Get().GetActiveCamera().DOColor(ColorHelper.hexToColor(ColorConfig.BLINK_COLOR_CAMERA_ERROR), 0.1f).OnComplete(() => {
            BlinkCameraColorBack(colorOriginal, 0.2f);
        });
    }

    /// <summary>
    /// Treats NONE as active and an INNER_CUBE_OPENER click as matching, so neither triggers a
    /// pop-back.
    /// </summary>
    bool CheckLastFeatureIsTheSameAs(EFeatureType featureTypeIn)
	{
		if(activeFeature == EFeatureType.NONE)
		{
			return true;
		}

		if(featureTypeIn == EFeatureType.INNER_CUBE_OPENER)
		{
			return true;
		}
		return activeFeature == featureTypeIn;
	}

	void PopBackFeaturesOfType(EFeatureType featureType)
	{
		// NONE and other types without a manager fall into default and do nothing.
		switch(featureType)
		{
			case EFeatureType.SHAPE:

				FeatureShapeManager.Get().PopBackLastGuziks();
				break;

			case EFeatureType.ORDER:

				FratureOrderManager.Get().PopBackLastGuziks();
				break;

			case EFeatureType.JIGSAW:

				FeatureJigsawManager.Get().PopBackLastGuziks();
				break;

            case EFeatureType.ARROW:

                FeatureArrowManager.Get().PopBackLastGuziks();
                break;

            case EFeatureType.MATH:

                FeatureMathManager.Get().PopBackLastGuziks();
                break;

            default:
			break;
		}
	}

	public void SetActiveFeatureType(EFeatureType featureTypeIn)
	{
		activeFeature = featureTypeIn;
	}

    public bool IsLastLevel()
    {
        return isLastLevel;
    }

    void Start()
    {
        // The rest of Start still runs after LoadScene, since there is no return here.
        if (BootstrapScript.Get() == null)
        {
            PlayerPrefs.SetInt(PrefsConfig.LAST_LEVEL, SceneManager.GetActiveScene().buildIndex);
            SceneManager.LoadScene(0);
        }

        if (SceneManager.GetActiveScene().buildIndex > 0)
        {
            PlayerPrefs.SetInt(PrefsConfig.LAST_LEVEL, SceneManager.GetActiveScene().buildIndex);
        }

        PlaylistController currentPlaylistController = null;


        if (PlaylistController.Instances.Count > 0)
        {
            currentPlaylistController = PlaylistController.Instances[0];
        }

        // Example with 10 scenes in build: indices 1 to 7 loop "new playlist", 8 and 9 loop
        // "finish", and only index 9 sets isLastLevel.
        if (SceneManager.GetActiveScene().buildIndex >= 1)
        {
            if (SceneManager.GetActiveScene().buildIndex < SceneManager.sceneCountInBuildSettings - 2)
            {
                if (currentPlaylistController != null)
                {
                    currentPlaylistController.loopPlaylist = true;
                    currentPlaylistController.ChangePlaylist("new playlist", true);
                }
            }
        }

        if (SceneManager.GetActiveScene().buildIndex >= SceneManager.sceneCountInBuildSettings - 2)
        {
            if (currentPlaylistController != null)
            {
                currentPlaylistController.loopPlaylist = true;
                currentPlaylistController.ChangePlaylist("finish", true);
            }
        }

        isLastLevel = SceneManager.GetActiveScene().buildIndex == SceneManager.sceneCountInBuildSettings - 1;

        colorOriginal = Camera_Manager.Get().GetActiveCamera().backgroundColor;
    }

    public void CheckSolutionsComplete()
    {
        FeatureShapeManager.Get().Check();
        FratureOrderManager.Get().Check();
        FeatureJigsawManager.Get().Check();
        FeatureArrowManager.Get().Check();
        FeatureMathManager.Get().Check();
    }

	void Update()
    {

        if (Input.GetKeyDown(KeyCode.N))
        {
        }

    }

    /// <summary>
    /// Marks every entry with this key as solved; an unregistered feature changes nothing, but the
    /// level-complete check still runs.
    /// </summary>
    public void SetFeatureSolved(EFeatureType featureType)
    {
        for (int i = 0; i < featuresOnLevelComplete.Count; i++)
        {
            if (featuresOnLevelComplete[i].Key.Equals(featureType))
            {
                featuresOnLevelComplete[i] = new KeyValuePair<EFeatureType, bool>(featuresOnLevelComplete[i].Key, true);
            }
        }
        CheckLevelComplete();
    }

    /// <summary>
    /// Returns false for a feature with no entry.
    /// </summary>
    public bool IsFeatureSolved(EFeatureType featureType)
    {
        bool result = false;

        for (int i = 0; i < featuresOnLevelComplete.Count; i++)
        {
            if (featuresOnLevelComplete[i].Key.Equals(featureType))
            {
               if (featuresOnLevelComplete[i].Value == true)
               {  
                   result = true;
                   break;
               }
            }
        }

        return result;
    }

    public bool IsLevelComplete()
    {
        // Becomes true once the finish sequence has started and stays true for this scene.
        return isLevelFinishAnimationPlaying;
    }

    void CheckLevelComplete()
    {
        // The flag stops a second solve from starting the finish sequence twice.
        if (!isLevelFinishAnimationPlaying)
        {
            bool solved = true;
            float delay = 0;

            for (int i = 0; i < featuresOnLevelComplete.Count; i++)
            {
                if (featuresOnLevelComplete[i].Value == false)
                {
                    solved = false;
                    break;
                }
            }

            if (solved)
            {
                isLevelFinishAnimationPlaying = true;
                delay = BlinkOutOnLevelFinish();

                // Unlocks the achievement only on the last scene in the build.
                if (SceneManager.sceneCountInBuildSettings == SceneManager.GetActiveScene().buildIndex + 1)
                {
                    SteamWorksScript.UnlockAchievement(SteamWorksScript.ACHIEVEMENT_1);
                }

                StartCoroutine(MoveOutCO(delay));
            }
        }
    }

    public void PlayNextLevelAnimation(float delay)
    {
        StartCoroutine(MoveOutCO(delay));
    }



    /// <summary>
    /// Blinks visible Guziks in a randomly chosen spatial order, 0.1 s apart, and returns the total
    /// stagger used as the coroutine delay. Example: six blinking Guziks return 0.6.
    /// </summary>
    public float BlinkOutOnLevelFinish()
    {
        MasterAudio.PlaySound(AudioConfig.FINISHED_NEW, 1.5f);

        float delay = 0;
        Guzik[] guzikiForAnimation;
        List<Guzik> sortedGuziki = new List<Guzik>();

        // Portal levels animate only the Guziks reported on screen; others use the array cached in
        // Awake.
        if (Camera_Manager.Get().IsPortalLevel())
        {
            guzikiForAnimation = Camera_Manager.Get().GetGuzikiOnScreen();
        }
        else
        {
            guzikiForAnimation = guziki;
        }

        List<Guzik.GuzikSort> sortGuziki = new List<Guzik.GuzikSort>();

        Guzik.GuzikSort.SortType sortType = Guzik.GuzikSort.SortType.X_LEFT;

        // The integer Random.Range excludes its upper bound, giving 0 to 4; both 0 and 1 keep
        // X_LEFT, so it has a 2 in 5 chance and each other order 1 in 5.
        int type = Random.Range(0, 5);
        if (type == 0)
        {
            //x_left
        }
        else if(type == 1)
        {
            //x_left
        }
        else if(type == 2)
        {
            sortType = Guzik.GuzikSort.SortType.X_RIGHT;
        }
        else if(type == 3)
        {
            sortType = Guzik.GuzikSort.SortType.Y_UP;
        }
        else if (type == 4)
        {
            sortType = Guzik.GuzikSort.SortType.Y_DOWN;
        }
 

        for (int i = 0; i < guzikiForAnimation.Length; i++)
        {
            if (guzikiForAnimation[i].IsVisible())
            {
                sortGuziki.Add(new Guzik.GuzikSort(guzikiForAnimation[i], sortType));
            }
        }

        // Ordering comes from GuzikSort's own comparison for the chosen sort type.
        sortGuziki.Sort();

        for (int i = 0; i < sortGuziki.Count; i++)
        {
            sortedGuziki.Add(sortGuziki[i].guzik);
        }

        for (int i = 0; i < sortedGuziki.Count; i++)
        {
            // Guziks hidden in an inner cube are skipped and add no delay.
            if (!sortedGuziki[i].IsHiddenInInnerCube())
            {
                sortedGuziki[i].BlinkLevelFinish(delay, GetRandomColor(),true);
                delay += 0.1f;
            }

        }

        return delay;
    }

    private Color GetRandomColor()
    {
        // Gives 1, 2 or 3 with equal chance, one per configured blink color.
        int result = Random.Range(1, 4);
        Color color = Color.red;
        switch (result)
        {
            case 1:
                color = ColorHelper.hexToColor(ColorConfig.BLINK_OUT_RED);
                break;
            case 2:
                color = ColorHelper.hexToColor(ColorConfig.BLINK_OUT_YELLOW);
                break;
            case 3:
                color = ColorHelper.hexToColor(ColorConfig.BLINK_OUT_GREEN);
                break;

        }
        return color;
    }
	
	IEnumerator MoveOutCO(float delay)
    {
        // Waits for the blink-out stagger before the closing steps.
        yield return new WaitForSeconds(delay);

		for(int i=0; i<innerCubes.Length; i++)
		{
			innerCubes[i].AttachToOriginalParent();
		}

        FloatingAnimation.Get().EndAnimation();
    }

    public void PreviousLevel()
    {
        int prevSceneIndex = SceneManager.GetActiveScene().buildIndex-1;
		// Never loads scene 0; on the first level after it the call does nothing.
		if(prevSceneIndex > 0){
			Time.timeScale = 0;
             // Passing false kills tweens without completing them, so no completion callbacks fire
             // across the scene change.
             DOTween.KillAll(false);
			SceneManager.LoadScene(prevSceneIndex);
		}
    }

	/// <summary>
	/// Calls IsVisible on each cached Guzik; the returned value is not used here.
	/// </summary>
	public void UpdateGuziksVisibility()
	{
		for(int i=0; i< guziki.Length; i++)
		{
			guziki[i].IsVisible();
		}
	}

    public void NextLevel()
    {
        // Raises the saved progress to the next index unless it is already higher. Example: 10
        // scenes, current index 9, saved 5: progress becomes 10 and nextLevel wraps to 1.
        if (PlayerPrefs.GetInt(PrefsConfig.LEVEL_PROGRESS, 0) <= SceneManager.GetActiveScene().buildIndex +1)
        {
            PlayerPrefs.SetInt(PrefsConfig.LEVEL_PROGRESS, SceneManager.GetActiveScene().buildIndex + 1);
        }

        int nextLevel = SceneManager.GetActiveScene().buildIndex+ 1;

        if(SceneManager.sceneCountInBuildSettings == SceneManager.GetActiveScene().buildIndex + 1)
        {
            nextLevel = 1;
        }

        Time.timeScale = 0;
         DOTween.KillAll(false);
        SceneManager.LoadScene(nextLevel);
    }

	public void UpdateRotatorBeamParents()
	{
		for(int i=0; i< rotatorBeams.Length; i++)
		{
			rotatorBeams[i].SetNewParent();
		}
	}

	public void TryDetachInnerCubesFromParent()
	{
		for(int i =0; i< innerCubes.Length; i++)
		{
			innerCubes[i].DetachFromParent();
		}
	}

	public void RecalculateParsPosition()
	{
		for(int i=0; i< pars.Length; i++)
		{
			pars[i].RoundPosition();
		}
	}

	public void UpdateRotatorBeams()
    {
        for (int i = 0; i < rotatorBeams.Length; i++)
        {
            rotatorBeams[i].UpdateBeam();
        }
    }

    /// <summary>
    /// Sets the flag on every cached beam at once.
    /// </summary>
    public void UpdateRotatorBeamsInUpdate(bool state)
    {
        for (int i = 0; i < rotatorBeams.Length; i++)
        {
            rotatorBeams[i].isUdpateMovingBeam = state;
        }
    }

}
