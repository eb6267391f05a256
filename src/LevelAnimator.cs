/*
 * Animates a level in and out. Each animation first reparents so that the level hangs under this
 * transform, which is then tweened. The start animation pre-rotates and lifts the level 9 units,
 * or jumps it to a marker. After 0.2 s it tweens back to the saved position while rotating
 * forward, restores the hierarchy and, for the last level, starts floating and refreshes guziks,
 * beams and lines. The finish animation rotates and rises 10 units, or moves to a marker. Only for
 * the last level does it scale the shadow out and advance to the next level.
 */
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LevelAnimator : MonoBehaviour {
    /// <summary>
    /// Holds the grandparent when one exists, else the parent; ReassignParToParent puts the
    /// animated objects back under it.
    /// </summary>
    Transform originalParent;
    [Tooltip("FALSE means animation values are taken from the FloatingAnimation (default). TRUE allows to set different values per PAR")]
    public bool overrideAnimation;
    [Tooltip("Allows to set different starting position (default is from TOP)")]
    public bool overrideStartingPosition;

    public ERotationAxis rotationAxisStartOverride;
    public ERotationAxis rotationAxisFinishOverride;

    public float rotationAmountStartOverride = 50f;
    public float rotationAmountFinishOverride = 50f;

    public bool overShootStartOverride;
    public bool overShootFinishOverride = true;

    /// <summary>
    /// Set on each AnimateLevelStart; the finish animation reuses whatever value the last start
    /// set.
    /// </summary>
    private float animationTime = 3f;

    public float startDelay;
    public float finishDelay;

    private Vector3 startingPosition;
    private Vector3 finishPosition;

    /// <summary>
    /// targetPosition and myY are captured before the level is lifted, so StartAnimation returns
    /// the level to them.
    /// </summary>
    private Vector3 targetPosition;
    private Vector3 rotationVectorStart;
    private float myY;

    private bool isAnimating;

    private ShadowScaleTween shadow;
    private Transform objectsToAnimate;

    private void Awake() {
        // Both marker children must exist; their world positions are read once here.
        startingPosition = GetComponentInChildren<LevelAnimatorStartingPosition>().transform.position;
        finishPosition = GetComponentInChildren<LevelAnimatorFinishPosition>().transform.position;
    }

    /// <summary>
    /// Example: axis Y with amount 50 gives (0,50,0). The level is turned by (0,-50,0) at once
    /// after startDelay, then rotated +50 during the animation, for a net rotation of zero.
    /// </summary>
    public void AnimateLevelStart(ERotationAxis rotationAxisStart, float rotationAmountStart, float animationTimeIn, bool isLast = false) {
        animationTime = animationTimeIn;

        if (overrideAnimation) {
            rotationAxisStart    = rotationAxisStartOverride;
            rotationAmountStart  = rotationAmountStartOverride;
        }

        myY = transform.position.y;
        targetPosition = transform.position;
        
        rotationVectorStart = Vector3.zero;

        switch (rotationAxisStart) {
            case ERotationAxis.X:
                rotationVectorStart = new Vector3(rotationAmountStart, 0, 0);
                break;
            case ERotationAxis.Y:
                rotationVectorStart = new Vector3(0, rotationAmountStart, 0);
                break;
            case ERotationAxis.Z:
                rotationVectorStart = new Vector3(0, 0, rotationAmountStart);
                break;
        }

        AssignParToLevelAnimator();
        // Zero duration with SetDelay makes the pre-rotation happen instantly, but only after
        // startDelay.
        transform.DOLocalRotate(rotationVectorStart * -1f, 0f, RotateMode.LocalAxisAdd).SetDelay(startDelay);

        if (overrideStartingPosition) {
            transform.position = startingPosition;
        } else {
            // Lifts the level 9 units in world Y; its resting position was saved above.
            transform.position = new Vector3(transform.position.x, transform.position.y + 9f, transform.position.z);
        }

        // A fixed 0.2 s is added before StartAnimation, on top of the startDelay applied inside
        // it.
        float animationDelay = 0.2f;

        StartCoroutine(StartAnimationCO(animationDelay, isLast));
    }

    /// <summary>
    /// Swaps the hierarchy so the animated objects become a child of this transform. In portal
    /// levels, it uses the parent of the LevelAnimator in Camera_Manager's current par. Any
    /// exception in that lookup keeps the default, which is this transform's own parent.
    /// </summary>
    private void AssignParToLevelAnimator() {
        Transform parToAnimate = transform.parent;
        if (Camera_Manager.Get().IsPortalLevel()) {
            try {
                parToAnimate = Camera_Manager.Get().GetCurrentPar().GetComponentInChildren<LevelAnimator>().transform.parent;
            } catch(Exception) {
                
            }
        }

        // originalParent must be recorded while this transform still has its parent.
        if (transform.parent.parent != null) {
            this.originalParent = transform.parent.parent;
        } else {
            this.originalParent = transform.parent;
        }

        this.objectsToAnimate = parToAnimate;
        // This transform leaves its parent first, because objectsToAnimate is normally that parent
        // and cannot become a child of its own child.
        transform.parent = null;
        objectsToAnimate.parent = transform;
    }

    /// <summary>
    /// Reverses AssignParToLevelAnimator: the animated objects return under originalParent, and
    /// this transform goes back under them.
    /// </summary>
    private void ReassignParToParent() {
        objectsToAnimate.parent = null;
        objectsToAnimate.parent = originalParent;
        transform.parent = objectsToAnimate;
    }

    System.Collections.IEnumerator StartAnimationCO (float delay, bool isLast) {
        yield return new WaitForSeconds(delay);
        // Runs StartAnimation once the 0.2 s delay from AnimateLevelStart has passed.
        StartAnimation(isLast);
    }

    /// <summary>
    /// Only the call with isLast true moves on to the next level and animates the shadow out.
    /// </summary>
    public void AnimateLevelFinish (ERotationAxis rotationAxisFinish, float rotationAmountFinish, bool overShoot, bool isLast = false) {
        // When overridden, the axis, the amount and overshoot all come from this component's
        // inspector fields.
        if (overrideAnimation) {
            rotationAxisFinish = rotationAxisFinishOverride;
            rotationAmountFinish = rotationAmountFinishOverride;
            overShoot = overShootFinishOverride;
        }

        AssignParToLevelAnimator();
        
        isAnimating = true;

        isAnimating = true;

        Vector3 rotationVector = Vector3.zero;

        switch (rotationAxisFinish) {
            case ERotationAxis.X:
                rotationVector = new Vector3(rotationAmountFinish, 0, 0);
                break;
            case ERotationAxis.Y:
                rotationVector = new Vector3(0, rotationAmountFinish, 0);
                break;
            case ERotationAxis.Z:
                rotationVector = new Vector3(0, 0, rotationAmountFinish);
                break;
            }

        // Rotation and movement share animationTime and finishDelay, so they end together.
        transform.DOLocalRotate(rotationVector, animationTime, RotateMode.LocalAxisAdd).SetDelay(finishDelay);

        Tween tween = null;

        if (overrideStartingPosition) {
            tween = transform.DOMove(finishPosition, animationTime).SetDelay(finishDelay);
        } else {
            // This transform has no parent after the reassignment, so local Y equals world Y and
            // the level rises exactly 10 units.
            tween = transform.DOLocalMoveY(transform.position.y + 10f, animationTime).SetDelay(finishDelay);
        }

        // The shadow's EndAnimation starts at once, not after finishDelay; only the move tween's
        // completion advances the level.
        if (isLast) {
            tween.OnComplete(OnEndAnimationComplete);
            shadow = FindObjectOfType<ShadowScaleTween>();
            shadow.EndAnimation();
        }

        if (overShoot) {
            // Overshoot applies only to the move tween, not to the rotation.
            tween.SetEase(Ease.InOutBack, 0.6f);
        }
    }

    void OnEndAnimationComplete() {
        SolutionManager.Get().NextLevel();
    }

    /// <summary>
    /// Moves and rotates in parallel, since both are joined into one sequence.
    /// overShootStartOverride is read even when overrideAnimation is false.
    /// </summary>
    void StartAnimation (bool isLast) {
        isAnimating = true;
        shadow = FindObjectOfType<ShadowScaleTween>();
        shadow.ScaleIn();

        Sequence mySequence = DOTween.Sequence();

        if (overrideStartingPosition) {
            if (overShootStartOverride) {
                mySequence.Join(transform.DOMove(targetPosition, animationTime).SetEase(Ease.InOutBack, 0.6f));
            } else {
                mySequence.Join(transform.DOMove(targetPosition, animationTime));
            }
        } else {
            if (overShootStartOverride) {
                // myY is a world Y, which matches local Y here because this transform is
                // parentless during the animation.
                mySequence.Join(transform.DOLocalMoveY(myY, animationTime).SetEase(Ease.InOutBack, 0.6f));
            } else {
                mySequence.Join(transform.DOLocalMoveY(myY, animationTime));
            }
        }

        mySequence.Join(transform.DOLocalRotate(rotationVectorStart, animationTime, RotateMode.LocalAxisAdd));
        // The move begins 0.2 s plus startDelay after AnimateLevelStart, by which time the instant
        // pre-rotation has already been applied.
        mySequence.SetDelay(startDelay).OnComplete(() => OnStartAnimationComplete(isLast));
    }

    private void OnStartAnimationComplete(bool isLast) {
        ReassignParToParent();

        // After the reassignment, the parent is the animated object; its position is rounded only
        // if it is a ParScript.
        ParScript par = transform.parent.GetComponent<ParScript>();
        if (par != null) {
            par.RoundPosition();
        }

        // Only the last level triggers the global refresh: floating, wall colors, guzik
        // visibility, rotator beams, inner-cube detachment, connection lines, then the loop
        // animations.
        if (isLast) {
            FloatingAnimation.Get().Float();
            FloatingAnimation.Get().UpdatePressedCubesWallColors();

            SolutionManager.Get().UpdateGuziksVisibility();
            SolutionManager.Get().UpdateRotatorBeams();
            SolutionManager.Get().TryDetachInnerCubesFromParent();
            
            FeatureConnectionsLineManager.Get().UpdateConnectionLinesVisibility();
            
            FloatingAnimation.Get().StartLoopAnimations();
        }
    }

    public enum ERotationAxis {
        X,
        Y,
        Z
    }
}
