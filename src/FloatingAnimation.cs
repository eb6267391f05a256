/*
 * A single scene instance moves the level in and out with DOTween. If the object has LevelAnimator
 * children, Start and EndAnimation hand the work to them. Otherwise the object itself is moved up
 * and rotated, then tweened down into place; when that finishes it starts an endless float and
 * asks SolutionManager and other managers to refresh the scene. EndAnimation pauses the float,
 * animates the level out and calls NextLevel when the outro completes. isAnimating is set when
 * movement begins and cleared by Float.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

public class FloatingAnimation : MonoBehaviour {
    /// <summary>
    /// Resting Y position; it is the target of the drop-in and the base of the float.
    /// </summary>
    private float myY;
    private ShadowScaleTween shadow;
    /// <summary>
    /// Set whenever an intro or outro starts; only Float clears it.
    /// </summary>
    private bool isAnimating = false;

    public LevelAnimator.ERotationAxis rotationAxisStart;
    public LevelAnimator.ERotationAxis rotationAxisFinish;

    public float rotationAmountStart = 50f;
    public float rotationAmountFinish = 50f;

    private static FloatingAnimation instance;

    /// <summary>
    /// Built by Float; ToggleFloatPause pauses and resumes this sequence.
    /// </summary>
    private Sequence floatSequenceTween;

    private PressedCubeSpriteScript[] pressedCubeSprites;
    private LevelAnimator[] levelAnimators;
    private ShapeAnimator[] shapeAnimators;

    /// <summary>
    /// Flipped on every ToggleFloatPause call.
    /// </summary>
    private bool isPaused = false;

    public bool disableFloat = false;

    public bool overShootFinish = true;
    public float animationTime = 3.0f;

    public static FloatingAnimation Get()
    {
        if (instance == null)
        {
            instance = FindObjectOfType<FloatingAnimation>();
        }
        return instance;
    }

    public bool IsAnimatingLevelInOut()
    {
        return isAnimating;
    }

	/// <summary>
	/// DOTween is initialised here so it is ready before Start creates any tween.
	/// </summary>
	void Awake () {
        pressedCubeSprites = FindObjectsOfType<PressedCubeSpriteScript>();
        shapeAnimators = FindObjectsOfType<ShapeAnimator>();
        shadow = FindObjectOfType<ShadowScaleTween>();
        DOTween.Init();
        levelAnimators = GetComponentsInChildren<LevelAnimator>();
    }

    void Start()
    {
        if (levelAnimators.Length > 0)
        {
            isAnimating = true;
            for (int i = 0; i < levelAnimators.Length; i++)
            {
                // Only the last animator gets true as its final argument.
                levelAnimators[i].AnimateLevelStart(rotationAxisStart,rotationAmountStart, animationTime, i == levelAnimators.Length - 1);
            }
        }
        else
        {
            // The resting Y is stored first. The object is then turned -50° on Z with zero
            // duration and raised 9 units, so StartAnimation's move back to myY and its +50° turn
            // land it in its original pose.
            myY = transform.position.y;

            transform.DOLocalRotate(new Vector3(0, 0, -50f), 0, RotateMode.LocalAxisAdd);
            transform.position = new Vector3(transform.position.x, transform.position.y + 9, transform.position.z);

            float delayTime = 0.2f;
            if (UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex == 1)
            {
            }

            StartCoroutine(StartAnimationCO(delayTime));
        }
    }

    IEnumerator StartAnimationCO(float delay)
    {
        yield return new WaitForSeconds(delay);
        StartAnimation();
    }

    public void EndAnimation()
    {
        // This flips the pause state, so it assumes the float is running; calling it while paused
        // would resume the float.
        ToggleFloatPause();

        if (levelAnimators.Length > 0)
        {
            isAnimating = true;
            // Finds the animator with the largest finishDelay. Because > is strict, the first of
            // several equal values wins, and all zeros select index 0. Only that animator gets
            // true as its final argument.
            int idxMax = 0;
            float delayMax = 0.0f;
            for (int i = 0; i < levelAnimators.Length; i++)
            {
                if (levelAnimators[i].finishDelay > delayMax)
                {
                    delayMax = levelAnimators[i].finishDelay;
                    idxMax = i;
                }
            }
            for (int i = 0; i < levelAnimators.Length; i++)
            {
                levelAnimators[i].AnimateLevelFinish(rotationAxisFinish, rotationAmountFinish, overShootFinish, i == idxMax);
            }
        }
        else
        {
            isAnimating = true;

            isAnimating = true;
            shadow = FindObjectOfType<ShadowScaleTween>();
            var gameV = transform;
            // On portal levels, the current par from Camera_Manager is rotated and lifted instead
            // of this object.
            if (Camera_Manager.Get().IsPortalLevel())
            {
                gameV = Camera_Manager.Get().GetCurrentPar();
            }
            shadow.EndAnimation();
            gameV.DOLocalRotate(new Vector3(0, 0, -250), 2, RotateMode.LocalAxisAdd);
            // After the 2 s rise, NextLevel is called.
            gameV.DOLocalMoveY(transform.position.y + 7, 2).OnComplete(OnEndAnimationComplete);
        }
    }

    private void OnEndAnimationComplete()
    {
        SolutionManager.Get().NextLevel();
    }

    void StartAnimation()
    {
        isAnimating = true;
        shadow = FindObjectOfType<ShadowScaleTween>();
        shadow.ScaleIn();
        Sequence updownRotation = DOTween.Sequence();
        // Both tweens are joined, so the 3 s descent and the rotation run together.
        updownRotation.Join(transform.DOLocalMoveY(myY, 3));
        updownRotation.Join(transform.DOLocalRotate(new Vector3(0, 0, 50f), 3, RotateMode.LocalAxisAdd));
        updownRotation.OnComplete(OnStartAnimationComplete);
    }

    private void OnStartAnimationComplete()
    {
        // Float runs first so it reads the landed Y before anything else reacts to the level being
        // in place.
        Float();
        UpdatePressedCubesWallColors();
        SolutionManager.Get().UpdateGuziksVisibility();
        SolutionManager.Get().UpdateRotatorBeams();
        StartLoopAnimations();
        SolutionManager.Get().RecalculateParsPosition();
        SolutionManager.Get().TryDetachInnerCubesFromParent();
        FeatureConnectionsLineManager.Get().UpdateConnectionLinesVisibility();
        
    }

    public void UpdatePressedCubesWallColors()
    {
        for (int i = 0; i < pressedCubeSprites.Length; i++)
        {
            pressedCubeSprites[i].UpdateWallColor();
        }
    }

    public void UpdatePressedCubesLastForwardPositions()
    {
        for (int i = 0; i < pressedCubeSprites.Length; i++)
        {
            pressedCubeSprites[i].UpdateLastForwardPosition();
        }
    }

    public void UpdatePressedCubesWallColorsOnRotation(Vector3 newForwardFromTester, Vector3 lastForwardFromTester)
    {
        for (int i = 0; i < pressedCubeSprites.Length; i++)
        {
            pressedCubeSprites[i].UpdateWallColorOnRotation(newForwardFromTester, lastForwardFromTester);
        }
    }

    public void StartLoopAnimations()
    {
        for (int i = 0; i < shapeAnimators.Length; i++)
        {
            shapeAnimators[i].StartLoop();
        }
    }

    public void Float()
    {
        if (!disableFloat)
        {
            // The baseline is read again here, so the float always centres on the current
            // position.
            myY = transform.position.y;
            floatSequenceTween = DOTween.Sequence();
            floatSequenceTween.SetEase(Ease.Linear);

            // -1 makes the sequence loop forever: up 0.15 over 5 s, then back down over 5 s, a 10
            // s cycle at a linear pace.
            floatSequenceTween.SetLoops(-1);

            floatSequenceTween.Append(transform.DOMoveY(myY + 0.15f, 5));
            floatSequenceTween.Append(transform.DOMoveY(myY, 5));

        }
        // Cleared even when disableFloat is set, so the intro still counts as finished.
        isAnimating = false;


    }

    public void ToggleFloatPause()
    {
        isPaused = !isPaused;
        floatSequenceTween.TogglePause();
    }

    public bool IsFloatPause()
    {
        return isPaused;
    }
}
