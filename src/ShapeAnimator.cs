/*
 * Moves or rotates the parent shape between fixed marker points or about a pivot, either once per
 * click or as an endless loop, using DOTween. Awake detaches the start and finish markers so they
 * stay put in the world. Each animation temporarily reverses the hierarchy: this object (or the
 * pivot) is lifted beside the shape and the shape is parented under it, so tweening that one
 * transform carries the shape. The completion callbacks restore the hierarchy, flip the direction
 * and ask SolutionManager to refresh dependent scene state. isReverse and reverseDirection are
 * shared by moves and rotations and flip together.
 */
using UnityEngine;
using DarkTonic.MasterAudio;
using DG.Tweening;

public class ShapeAnimator : MonoBehaviour
{
	public enum EAnimationType
    {
        MOVE,
        MOVE_LOOP,
        ROTATE,
        ROTATE_LOOP,
    }

    public enum ERotationAxis
    {
        X,
        Y,
        Z,
    }

	/// <summary>
	/// Found among children in Awake; the start and finish markers are then unparented, so their
	/// positions stay fixed while the shape moves.
	/// </summary>
	ShapeAnimatorStartPosition startPosition;
    ShapeAnimatorFinishPosition finishPosition;
    ShapeAnimatorPivot pivot;

    public Ease moveLoopEase;

    public EAnimationType animationType;

    public ERotationAxis rotationAxis;

    public float rotationAngle = 90f;

    public float loopTime = 1f;

    [SerializeField]
    bool isReverse  = false;
    [SerializeField]
    int reverseDirection = 1;

    Transform transformToAnimate;
    /// <summary>
    /// The shape's own parent, which the shape is returned to after each single animation.
    /// </summary>
    Transform originalParent;

    bool isLoop;

    bool isAnimating;

    void Awake()
    {
    	startPosition = GetComponentInChildren<ShapeAnimatorStartPosition>();
    	finishPosition = GetComponentInChildren<ShapeAnimatorFinishPosition>();
    	pivot = GetComponentInChildren<ShapeAnimatorPivot>();


        // Expects this object to sit directly under the shape, which itself has a parent;
        // transform.parent.parent throws if the shape is a root object.
        originalParent = transform.parent.parent;

        startPosition.transform.parent = null;
        finishPosition.transform.parent = null;

        transformToAnimate = transform.parent; 
    }

	// Use this for initialization
	void Start () {}
    

    /// <summary>
    /// Applies one rotation step instantly, with no tween, using the same reparent-rotate-restore
    /// sequence as Rotate, then flips the direction so the next step turns back.
    /// </summary>
    public void HandleRotateInEditor()
    {
        if(animationType == EAnimationType.ROTATE){

            transformToAnimate = transform.parent;
            pivot = GetComponentInChildren<ShapeAnimatorPivot>();
            originalParent = transform.parent.parent;

            pivot.transform.parent = transformToAnimate.parent;
            transformToAnimate.parent = pivot.transform;
            pivot.transform.localRotation *= Quaternion.Euler(GetRotationVector());

            isReverse = !isReverse;
            reverseDirection = reverseDirection * -1;

            // The shape must leave the pivot before the pivot returns under this object, which is
            // a child of the shape.
            transformToAnimate.parent = originalParent;
            pivot.transform.parent = transform;
        } 
    }

    /// <summary>
    /// Loops never restore the hierarchy, so the shape stays parented under this object or the
    /// pivot while looping.
    /// </summary>
    public void StartLoop()
    {
        if(animationType == EAnimationType.MOVE_LOOP || animationType == EAnimationType.ROTATE_LOOP)
        {
            isLoop = true;
        }

        if (isLoop)
        {
            if(animationType == EAnimationType.MOVE_LOOP)
            {
                transform.parent = transformToAnimate.parent;
                transformToAnimate.parent = transform;

                Vector3 finishVector = finishPosition.transform.position;
                if (isReverse) finishVector = startPosition.transform.position;

                // Ping-pongs: each leg lasts loopTime, and OnMoveLoopComplete flips isReverse and
                // starts the next leg toward the other marker.
                transform.DOMove(finishVector, loopTime).SetEase(moveLoopEase).OnComplete(OnMoveLoopComplete);
            }

            if(animationType == EAnimationType.ROTATE_LOOP)
            {
                 pivot.transform.parent = transformToAnimate.parent;
                transformToAnimate.parent = pivot.transform;

                RotateLoop();
            }
        }
    }

    void OnMoveLoopComplete()
    {
        isReverse = !isReverse;

        Vector3 finishVector = finishPosition.transform.position;
        if (isReverse) finishVector = startPosition.transform.position;

        transform.DOMove(finishVector, loopTime).SetEase(moveLoopEase).OnComplete(OnMoveLoopComplete);
    }
    
    public void HandleOnClick()
    {
        // Clicks during a running tween are ignored; loop types fall into default and do nothing.
        if (isAnimating) return;

        switch(animationType)
        {
            case EAnimationType.MOVE:
                Move();
                break;

            case EAnimationType.ROTATE:
                Rotate();
                break;

            default:
            break;
        }        
    }

    void Move()
    {
            transform.parent = transformToAnimate.parent;
            transformToAnimate.parent = transform;

            Vector3 finishVector = finishPosition.transform.position;
            // Example: the first click has isReverse false and goes to the finish marker;
            // OnMoveComplete flips it, so the next click returns to start.
            if (isReverse) finishVector = startPosition.transform.position;

            isAnimating = true;
            transform.DOMove(finishVector, 0.3f).OnComplete(OnMoveComplete);
    }

    /// <summary>
    /// When isMoveAndRotate is true, OnRotateComplete leaves the shape under the pivot and keeps
    /// the direction unchanged.
    /// </summary>
    void Rotate(bool isMoveAndRotate = false)
    {
            pivot.transform.parent = transformToAnimate.parent;
            transformToAnimate.parent = pivot.transform;

            isAnimating = true;
            pivot.transform.DOLocalRotateQuaternion(pivot.transform.localRotation * Quaternion.Euler(GetRotationVector()), 0.3f).OnComplete(()=>{
                OnRotateComplete(isMoveAndRotate);
            });
    }

    void RotateLoop()
    {
        // Chains itself in OnComplete, each step adding rotationAngle * reverseDirection to the
        // current local rotation with linear easing, so motion is continuous.
        pivot.transform.DOLocalRotateQuaternion(pivot.transform.localRotation * Quaternion.Euler(GetRotationVector()), loopTime)
            .SetEase(Ease.Linear).OnComplete(RotateLoop);
    }

    void OnMoveComplete()
    {
        isAnimating = false;
        isReverse = !isReverse;
        reverseDirection = reverseDirection * -1;

        transformToAnimate.parent = originalParent;
        // Puts this object back under the shape only after the shape has returned to its original
        // parent.
        transform.parent = transformToAnimate;

		SolutionManager.Get().UpdateGuziksVisibility();
        SolutionManager.Get().UpdateRotatorBeams();
		SolutionManager.Get().TryDetachInnerCubesFromParent();
		SolutionManager.Get().UpdateEdgeDetectionNodes();
    }



    void OnRotateComplete(bool isMoveAndRotate)
    {
        isAnimating = false;
        if(!isMoveAndRotate)
        {
            isReverse = !isReverse;
            reverseDirection = reverseDirection * -1;
            transformToAnimate.parent = originalParent;
        } 
        
        // For a plain rotation the shape has already left the pivot here, so the pivot can return
        // under this object.
        pivot.transform.parent = transform;

        SolutionManager.Get().TryDetachInnerCubesFromParent();
        SolutionManager.Get().UpdateRotatorBeams();
        SolutionManager.Get().UpdateGuziksVisibility();
		SolutionManager.Get().UpdateEdgeDetectionNodes();
    }

    /// <summary>
    /// Example: axis Y, rotationAngle 90 and reverseDirection -1 give (0, -90, 0); an unmatched
    /// axis value yields Vector3.zero.
    /// </summary>
    private Vector3 GetRotationVector()
    {
    	Vector3 result = Vector3.zero;

    	switch(rotationAxis)
    	{
    		case ERotationAxis.X:
                result = new Vector3(rotationAngle * reverseDirection, 0, 0); 
                break;

            case ERotationAxis.Y:
                result = new Vector3(0, rotationAngle * reverseDirection, 0); 
                break;

            case ERotationAxis.Z:
                result = new Vector3(0 ,0, rotationAngle * reverseDirection); 
                break;

            default:
               break;
    	}

    	return result;
    }
	
	// Update is called once per frame
	void Update () {
	}
}
