/*
 * Rotates a target transform about this rotator's local Y axis by 90 or 180 degrees when touched.
 * OnClick leads to OnMouseDownX, which checks visibility and game state, sets block, and reparents
 * rotateTrans under a temporary GameObject placed at the rotator. It spawns a zero-scaled
 * RotationTester at the final rotation so arrows can pick their colors ahead of time, then tweens
 * the temporary parent. BlockBack snaps the parent to the exact target, returns rotateTrans to its
 * saved parent, destroys the temporary object, clears block and refreshes the level managers.
 * CallRotateInEditor performs the same turn instantly.
 */
using UnityEngine;
using ProBuilder2.Common;
using DG.Tweening;
using DarkTonic.MasterAudio;

public class Rotator : MonoBehaviour, ITouchable {

    /// <summary>
    /// Base duration in seconds; OnMouseDownX scales it by the is180 and extraSlow multipliers.
    /// </summary>
    public static float ROTATION_TIME = 0.5f;

    private float rotationAngle = 90f;

    public Transform rotateTrans;

    public bool extraSlow = false;

    private Transform originalParent;
    private Transform originalRotateTransParent;
    private Transform originalRotateTrans;

    private GameObject newParent;

    private Vector3 originalScale;

    private bool isHiddenInInnerCube = false;

    /// <summary>
    /// Read only in Awake and CallRotateInEditor to set rotationAngle.
    /// </summary>
    public bool is180 = false;

    /// <summary>
    /// True from a click until BlockBack runs, so overlapping rotations are refused; IsRotating
    /// exposes it.
    /// </summary>
    private bool block = false;

    private TouchDetector touchDetector;
    public void SetTouchDetector(TouchDetector touchDetectorIn) {
        touchDetector = touchDetectorIn;
    }

    // Use this for initialization
    void Awake() {

        if (is180) {
            rotationAngle = 180f;
        }

        originalParent = transform.parent;
        originalRotateTransParent = rotateTrans.parent;
        originalScale = transform.localScale;
        originalRotateTrans = rotateTrans;

		GameObject prefab = Resources.Load ("Prefabs/TouchDetector", typeof(GameObject)) as GameObject;

		GameObject detector = Instantiate (prefab, Vector3.zero, transform.rotation, transform);
		// The detector is flattened on Y relative to this rotator.
		detector.transform.localScale = new Vector3 (1.25f, 0.5f, 1.25f);

        // A global DOTween default, affecting any Back-eased tween created afterwards.
        DOTween.defaultEaseOvershootOrAmplitude = 0.9f;
    }

    /// <summary>
    /// Passing null returns to the transform captured in Awake. Either way the parent is
    /// recaptured, so BlockBack returns the target to its current parent.
    /// </summary>
    public void UpdateRotateTransParent(Transform newParent) {

        if (newParent == null) {

            rotateTrans = originalRotateTrans;
            originalRotateTransParent = rotateTrans.parent;
        } else {

            rotateTrans = newParent;
            originalRotateTransParent = rotateTrans.parent;
        }
    }

    public void OnClick() {
         OnMouseDownX(); 
    }

    public Transform GetTransform() {
        return transform;
    }

    /// <summary>
    /// At this point rotateTrans.parent is the temporary object. Setting the exact quaternion
    /// before reparenting removes leftover tween error, and worldPositionStays keeps the final pose
    /// when reparenting.
    /// </summary>
    void BlockBack(Quaternion newRotationCalculated) {

        rotateTrans.parent.localRotation = newRotationCalculated;
        rotateTrans.SetParent(originalRotateTransParent, true);
        Destroy(newParent);

        block = false;

        // Undoes the pause toggled at the start of OnMouseDownX.
        FloatingAnimation.Get().ToggleFloatPause();

        //UPDATE FOR ALL CUBES - this is crucial because it handles chnaging proper colours
        FloatingAnimation.Get().UpdatePressedCubesLastForwardPositions();

        SolutionManager.Get().UpdateEdgeDetectionNodes();

        SolutionManager.Get().UpdateGuziksVisibility();

        SolutionManager.Get().UpdateRotatorBeams();

        FeatureConnectionsLineManager.Get().UpdateNodeConnections();
    }

    /// <summary>
    /// Instant edit-mode version, so it uses DestroyImmediate, because Destroy is not allowed
    /// outside play mode.
    /// </summary>
    public void CallRotateInEditor() {

        Guzik[] guziki = FindObjectsOfType<Guzik>();
        for (int i = 0; i < guziki.Length; i++) {
            guziki[i].DetectParentBoxInEditor();
        }

        if (is180) {
            rotationAngle = 180f;
        }
        
        Sequence mySequence = DOTween.Sequence();

        mySequence.Append(transform.DOScaleY(transform.localScale.y * 0.5f, 0.1f));
        mySequence.Append(transform.DOScaleY(originalScale.y, 0.1f));

        block = true;

        originalParent = transform.parent;
        originalRotateTransParent = rotateTrans.parent;
        originalScale = transform.localScale;


        newParent = new GameObject();
        newParent.transform.position = transform.position;
        newParent.transform.rotation = transform.rotation;

    
        rotateTrans.SetParent(newParent.transform, true);

        Quaternion newRotation = newParent.transform.localRotation * Quaternion.Euler(0f, rotationAngle, 0f);
        newParent.transform.localRotation = newRotation;

        rotateTrans.SetParent(originalRotateTransParent, true);
        DestroyImmediate(newParent);
    }

	/// <summary>
	/// First checks VectorKeeper for the up vector, then casts rays 200 units long from the active
	/// camera toward a point 0.2 along right. Distance is measured to each BOX-tagged hit's
	/// transform position, not the hit point. Example: point 5 away and nearest box centre 4.6
	/// gives false; a centre at 6 gives true. With no box hits, the minimum stays 1000.
	/// </summary>
	public bool IsVisible(){

		if (!VectorKeeper.IsGuzikVisible(transform.up)) {
			return false; 
		}

		Vector3 end = transform.position + transform.right * 0.2f;


		float distanceFromCameraToGuzik = Vector3.Distance (Camera_Manager.Get ().GetActiveCamera ().transform.position, end);

		RaycastHit[] hits;

		bool shadowingBlockFound = true;

		float minimumShadowingBlockDistance = 1000f;

		Debug.DrawRay (end, end, Color.red, 2f);

		hits = Physics.RaycastAll (Camera_Manager.Get ().GetActiveCamera ().transform.position, end - Camera_Manager.Get ().GetActiveCamera ().transform.position, 200);

		for (int i = 0; i < hits.Length; i++) {

			if (hits [i].transform.CompareTag (LayersAndTags.Tag.BOX)) {

				float distance = Vector3.Distance (hits [i].transform.position, Camera_Manager.Get ().GetActiveCamera ().transform.position);

				if (distance < minimumShadowingBlockDistance) {
					minimumShadowingBlockDistance = distance;
				}
			}
		}

		if (distanceFromCameraToGuzik < minimumShadowingBlockDistance) { //Not covered
			shadowingBlockFound = true;
		} else {
			shadowingBlockFound = false;
		}



		return shadowingBlockFound;
	}

    void OnMouseDownX() {


        if (!IsVisible()) {
            return;
        }

        // Clicks are ignored during level in/out animation, while hidden, after completion, or
        // while floating is paused, which includes any rotation in progress.
        if (FloatingAnimation.Get().IsAnimatingLevelInOut() || isHiddenInInnerCube || SolutionManager.Get().IsLevelComplete() || FloatingAnimation.Get().IsFloatPause()) {
            return;
        }

        if (!block) {

            block = true;

            SolutionManager.Get().UpdateRotatorBeamParents();

            FloatingAnimation.Get().ToggleFloatPause();

            Sequence mySequence = DOTween.Sequence();

            // A quick squash to half height and back to originalScale.y over 0.2 s.
            mySequence.Append(transform.DOScaleY(transform.localScale.y * 0.5f, 0.1f));
            mySequence.Append(transform.DOScaleY(originalScale.y, 0.1f));

            Quaternion newRotation = transform.localRotation * Quaternion.Euler(0f, rotationAngle, 0f);

            newParent = new GameObject();
            newParent.transform.position = transform.position;
            newParent.transform.rotation = transform.rotation;

            rotateTrans.SetParent(newParent.transform, true);

            // The same target the tween reaches, kept so BlockBack can set it exactly.
            Quaternion newRotationCalculated = newParent.transform.localRotation * Quaternion.Euler(0f, rotationAngle, 0f);

            MasterAudio.PlaySound(AudioConfig.ROTATE_NEW, 0.4f, 1f, 0f);
            MasterAudio.PlaySound(AudioConfig.AOG_CLICK_3, 0.5f, 1f, 0f);

            //LINES SECTION
            GameObject prefab = Resources.Load("Prefabs/RotationTester", typeof(GameObject)) as GameObject;
            // The tester sits under the temporary parent at zero scale, rotated to the final pose.
            // Each arrow under the parent is then checked against every tester side.
            GameObject tester = Instantiate(prefab, Vector3.zero, newParent.transform.rotation, newParent.transform);
            tester.transform.localPosition = Vector3.zero;
            tester.transform.localScale = Vector3.zero;

            tester.transform.rotation = newRotationCalculated;
            RotationTesterSide[] sides = tester.GetComponentsInChildren<RotationTesterSide>();

            PressedCubeSpriteScript[] arrows = newParent.GetComponentsInChildren<PressedCubeSpriteScript>();
            for (int i = 0; i < sides.Length; i++) {
                for (int k = 0; k < arrows.Length; k++) {
                    arrows[k].UpdateWallColorOnRotation(sides[i].GetForwardPosition(), sides[i].GetLastForwardPosition());
                }
            }
            //END LINES SECTION

            float timeToRotate = ROTATION_TIME;

            DOTween.defaultEaseOvershootOrAmplitude = 0.9f;

            // Times from the 0.5 s base: 180 extra-slow is 0.85 s with overshoot 0.6, 180 is 0.6
            // s, 90 extra-slow is 0.75 s, 90 is 0.5 s. Overshoot is reset to 0.9 on each click.
            if (is180) {
                if (extraSlow) {
                    timeToRotate = ROTATION_TIME * 1.7f;
                    DOTween.defaultEaseOvershootOrAmplitude = 0.6f;
                } else {
                    timeToRotate = ROTATION_TIME * 1.2f;
                }
            } else {
                if (extraSlow) {
                    timeToRotate = ROTATION_TIME * 1.5f;
                }
            }

            newParent.transform.DOLocalRotateQuaternion(newParent.transform.localRotation * Quaternion.Euler(0f, rotationAngle, 0f), timeToRotate).SetEase(Ease.InOutBack).OnComplete(() => { BlockBack(newRotationCalculated); });
        }
    }

    public bool IsRotating() {
        return block;
    }

    /// <summary>
    /// Zero scale hides the rotator at once, and the flag blocks clicks until ActivateInInnerCube
    /// tweens back to originalScale over 0.1 s.
    /// </summary>
    public void DeactivateInInnerCube() {

        isHiddenInInnerCube = true;
        transform.localScale = Vector3.zero;
    }

    public void ActivateInInnerCube() {

        isHiddenInInnerCube = false;
        transform.DOScale(originalScale, 0.1f);
    }
}
