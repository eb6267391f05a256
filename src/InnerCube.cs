/*
 * A cube that slides between stored visible and hidden local positions when its press button
 * clicks it, after waiting a per-cube delay. Awake records the starting local position and
 * collects the Guziks that are its direct children plus every Rotator below it. For cubes hidden
 * at start, Start shrinks the cube and deactivates these. Each accepted click flips isOpened at
 * once and sets isMoving until the tween completes, so overlapping clicks are ignored. When the
 * cube flagged last finishes showing, it has the button refresh black boxes and the feature
 * managers. Editor methods place the cube directly, without tweens.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DarkTonic.MasterAudio;
using DG.Tweening;

[Serializable]
public class InnerCube : MonoBehaviour {

	[SerializeField]
	public bool isOpened;

	/// <summary>
	/// Set from an accepted click until the tween's completion callback; while set, OnClick returns
	/// early.
	/// </summary>
	private bool isMoving;

	/// <summary>
	/// Local position captured in Awake; the target of the return tween for opened cubes clicked
	/// without the entangled flag.
	/// </summary>
	private Vector3 originalPosition;
	/// <summary>
	/// Distance along transform.up for editor moves; when zero, the completion callbacks skip
	/// snapping the position.
	/// </summary>
	public float moveUnits = 1f;

	private List<Guzik> guziki;
	private Rotator[] rotatory;

	/// <summary>
	/// For cubes shown at level start, OpenInnerCube inverts the hide flag, so a show click hides
	/// them.
	/// </summary>
	public bool isInitVisible;
	private GuzikInnerCubePress guzikWyciskacz;

	[SerializeField]
	public Vector3 positionWhenVisible;

	[SerializeField]
	public Vector3 positionWhenHidden;

	[SerializeField]
	public Vector3 localPositionWhenVisible;

	[SerializeField]
	public Vector3 localPositionWhenHidden;

	/// <summary>
	/// -1 means no level; otherwise the press button derives delays from it in 0.15 s steps.
	/// </summary>
	public int inceptionLevel = -1;

	/// <summary>
	/// Wait before the first click's move; hideDelay is the wait when an opened cube gets an
	/// entangled click.
	/// </summary>
	public float moveDelay;
	public float hideDelay;

	/// <summary>
	/// Uniform scale kept while hidden and used as the starting scale of the show pop.
	/// </summary>
	public float hiddenScale = 0.9f;

	public bool detachAfterStartLevel;
	public Transform parentToDetachTo;

	private Transform originalParentToDetachOnLevelFinish;

	public int GetInceptionLevel () {
		return inceptionLevel;
	}

	private static Ease moveEasing = Ease.Linear;

	/// <summary>
	/// The local position is assigned last, so it decides the final placement.
	/// </summary>
	public void RevertToVisiblePosition () {
		transform.position = positionWhenVisible;
		transform.localPosition = localPositionWhenVisible;
	}

	public void RevertToHiddenPosition () {
		transform.position = positionWhenHidden;
		transform.localPosition = localPositionWhenHidden;
	}

	public void StorePositionWhenVisible () {
		positionWhenVisible = transform.position;
		localPositionWhenVisible = transform.localPosition;
	}

	public void StorePositionWhenHidden () {
		positionWhenHidden = transform.position;
		localPositionWhenHidden = transform.localPosition;
	}

	public bool IsOnPositionWhenVisible () {
		return VectorKeeper.IsSameRoundedVector (localPositionWhenVisible, transform.localPosition);
	}

	public void OnClickInEditor (float delay, bool hide = false, bool isEntangledClick = false) {
		Debug.Log (transform.up);
		if (!isOpened) {

			int direction = 1;
			if (hide) {
				direction = -1;
			}

			Vector3 newPosition = transform.position + (transform.up * moveUnits * direction);
			transform.position = newPosition;
		} else {
			if (isEntangledClick) {

				int direction = 1;
				if (hide) {
					direction = -1;
				}

				Vector3 newPosition = transform.position + (transform.up * moveUnits * direction);
				transform.position = newPosition;
			} else {
				transform.DOLocalMove (originalPosition, 0.2f).SetEase (moveEasing).OnComplete (() => {
					OnMoveComplete (hide, false);
				});
			}
		}

		isOpened = !isOpened;
	}

	public void MoveToSecondStatePositionInEditor () {
		// The second state is the opposite of the start state; all Guziks below the cube are
		// toggled, not only direct children.
		if (isInitVisible) {
			transform.localPosition = localPositionWhenHidden;

			Guzik[] guziki = GetComponentsInChildren<Guzik> ();

			for (int i = 0; i < guziki.Length; i++) {
				guziki [i].DeactivateInInnerCubeInEditor ();
			}
		} else {
			transform.localPosition = localPositionWhenVisible;

			Guzik[] guziki = GetComponentsInChildren<Guzik> ();

			for (int i = 0; i < guziki.Length; i++) {
				guziki [i].ActivateInInnerCubeInEditor ();
			}
		}
	}

	public void MoveToDefaultStatePositionInEditor () {
		if (isInitVisible) {
			transform.localPosition = localPositionWhenVisible;

			Guzik[] guziki = GetComponentsInChildren<Guzik> ();

			for (int i = 0; i < guziki.Length; i++) {
				guziki [i].ActivateInInnerCubeInEditor ();
			}

		} else {
			transform.localPosition = localPositionWhenHidden;

			Guzik[] guziki = GetComponentsInChildren<Guzik> ();

			for (int i = 0; i < guziki.Length; i++) {
				guziki [i].DeactivateInInnerCubeInEditor ();
			}
		}
	}

	/// <summary>
	/// Not yet opened: delayed move after moveDelay. Opened with the entangled flag: the same path
	/// after hideDelay. Opened otherwise: 0.2 s tween back to originalPosition.
	/// </summary>
	public void OnClick (bool hide = false, bool isEntangledClick = false, bool isLast = false) {
		if (isMoving) {
			return;
		}

		isMoving = true;
		if (!isOpened) {
			StartCoroutine (OpenInnerCubeCO (moveDelay, hide, isEntangledClick, isLast));
		} else {
			if (isEntangledClick) {
				StartCoroutine (OpenInnerCubeCO (hideDelay, hide, isEntangledClick, isLast));
			} else {
				transform.DOLocalMove (originalPosition, 0.2f).SetEase (moveEasing).OnComplete (() => {
					OnMoveComplete (hide, isLast);
				});
			}
		}

		isOpened = !isOpened;
	}

	private void OnMoveCompleteNew (bool hide, bool isLast) {
		isMoving = false;

		// Snaps to the stored local position so the cube ends exactly on it.
		if (moveUnits != 0) {
			if (hide) {
				transform.localPosition = localPositionWhenHidden;
			} else {
				transform.localPosition = localPositionWhenVisible;
			}
		}

		if (hide) {
			transform.localScale = Vector3.one * hiddenScale;
			transform.localScale = Vector3.one * hiddenScale;
		} else {
			// Only the last cube of a chain triggers the refresh, so it runs once per press.
			if (isLast) {
				CheckBlackBoxes ();
			}
		}
	}

	/// <summary>
	/// hide arrives as the caller requested and is inverted below for cubes visible at start.
	/// </summary>
	private void OpenInnerCube (bool hide, bool isEntangledClick, bool isLast) {
		transform.localScale = Vector3.one * hiddenScale;

		if (isInitVisible) {
			hide = !hide;
		}

		MasterAudio.PlaySound(AudioConfig.WYCISKANIE, 0.6f, 1f, 0f, null, false, false);

		if (!hide) {
			transform.DOLocalMove (localPositionWhenVisible, 0.2f).SetEase (moveEasing).OnComplete (() => {
				OnMoveCompleteNew (hide, isLast);
			});
		} else {
			transform.DOLocalMove (localPositionWhenHidden, 0.2f).SetEase (moveEasing).OnComplete (() => {
				OnMoveCompleteNew (hide, isLast);
			});
		}

		// Showing pops the scale from hiddenScale to 1 over 0.08 s after a 0.1 s delay; hiding
		// shrinks to hiddenScale over 0.08 s.
		if (!hide) {
			transform.DOScale (Vector3.one * hiddenScale, 0f);

			Sequence sequence = DOTween.Sequence ();
			sequence.Append (transform.DOScale (Vector3.one, 0.08f));
			sequence.SetDelay (0.1f);
		} else {
			transform.DOScale (Vector3.one * hiddenScale, 0.08f);
		}

		// Guziks and Rotators switch right away, without waiting for the 0.2 s move.
		if (!hide) {
			for (int i = 0; i < guziki.Count; i++) {
				guziki [i].ActivateInInnerCube ();
			}

			for (int i = 0; i < rotatory.Length; i++) {
				rotatory [i].ActivateInInnerCube ();
			}

		} else {
			for (int i = 0; i < guziki.Count; i++) {
				guziki [i].DeactivateInInnerCube ();
			}

			for (int i = 0; i < rotatory.Length; i++) {
				rotatory [i].DeactivateInInnerCube ();
			}
		}
	}

	public void ToggleActiveButtonInEditor () {
	}

	private void OpenInnerCubeInEditor (bool hide, bool isEntangledClick) {
		int direction = 1;
		if (hide) {
			direction = -1;
		}

		Vector3 newPosition = transform.position + (transform.up * moveUnits * direction);
		transform.position = newPosition;
	}
		
	private IEnumerator OpenInnerCubeInEditorCO (float delay, bool hide, bool isEntangledClick) {
		yield return new WaitForSeconds (delay);

		OpenInnerCubeInEditor (hide, isEntangledClick);
	}

	private IEnumerator OpenInnerCubeCO (float delay, bool hide, bool isEntangledClick, bool isLast) {
		yield return new WaitForSeconds (delay);

		OpenInnerCube (hide, isEntangledClick, isLast);
	}

	void Awake () {
		if (detachAfterStartLevel) {
			originalParentToDetachOnLevelFinish = transform.parent;
		}

		originalPosition = transform.localPosition;

		Guzik[] guziki = GetComponentsInChildren<Guzik> ();

		this.guziki = new List<Guzik> ();
		for (int i = 0; i < guziki.Length; i++) {
			// Keeps only Guziks whose parent is this cube; Guziks deeper in the hierarchy are left
			// out.
			if (guziki [i].transform.parent.GetInstanceID().Equals(transform.GetInstanceID())) {
				this.guziki.Add (guziki [i]);
			}
		}

		// Rotators are gathered from the whole subtree, this object included, skipping inactive
		// ones.
		rotatory = GetComponentsInChildren<Rotator> ();
	}

	/// <summary>
	/// Reparents only when detaching is enabled and a target is set; AttachToOriginalParent
	/// restores the parent recorded in Awake.
	/// </summary>
	public void DetachFromParent () {
		if (detachAfterStartLevel) {
			if (parentToDetachTo != null) {
				transform.parent = parentToDetachTo;
			}
		}
	}

	public void AttachToOriginalParent () {
		if (detachAfterStartLevel) {
			if (originalParentToDetachOnLevelFinish != null) {
				transform.parent = originalParentToDetachOnLevelFinish;
			}
		}
	}

	public float GetDelay () {
		return moveDelay;
	}

	public void SetHideDelay (float delay) {
		hideDelay = delay;
	}

	public void SetDelay (float delay) {
		moveDelay = delay;
	}

	public bool IsMoving () {
		return isMoving;
	}

	public bool IsInitVisible () {
		return isInitVisible;
	}
	public void SetButton (GuzikInnerCubePress button) {
		guzikWyciskacz = button;
	}

	/// <summary>
	/// The button's cubes update their Guziks' black boxes before the managers recompute
	/// black-and-white state and edge nodes.
	/// </summary>
	public void CheckBlackBoxes () {

		guzikWyciskacz.CheckBlackBoxes ();

		FeatureShapeManager.Get ().UpdateIsBlackAndWhite ();
		FratureOrderManager.Get ().UpdateIsBlackAndWhite ();
		FeatureArrowManager.Get ().UpdateIsBlackAndWhite ();
		SolutionManager.Get ().UpdateEdgeDetectionNodes ();
	}

	public void CheckBlackBoxesInGuziki () {

		for (int i = 0; i < guziki.Count; i++) {
			guziki [i].DetectAndSetBlackBox ();
		}

	}

	/// <summary>
	/// Completes the return tween; each axis snaps to the nearest 0.5, so x 1.26 becomes 1.5 and
	/// 1.24 becomes 1.0.
	/// </summary>
	private void OnMoveComplete (bool hide, bool isLast) {
		isMoving = false;

		if (moveUnits != 0) {
			transform.localPosition = new Vector3 (MathHelper.RoundToPointFive (transform.localPosition.x, 1), MathHelper.RoundToPointFive (transform.localPosition.y, 1), MathHelper.RoundToPointFive (transform.localPosition.z, 1));
		}

		if (hide) {
			transform.localScale = Vector3.one * hiddenScale;
			if (isLast) {
				Debug.Log ("********************************************* OnMoveComplete ISLAST AAAAAAAAAA");
			}
		} else {
			if (isLast) {
				Debug.Log ("********************************************* OnMoveComplete ISLAST");
				CheckBlackBoxes ();
			}
		}
	}

	/// <summary>
	/// Runs after Awake, so guziki and rotatory are already filled.
	/// </summary>
	void Start () {
		if (!isInitVisible) {
			transform.localScale = Vector3.one * hiddenScale;

			for (int i = 0; i < guziki.Count; i++) {
				guziki [i].DeactivateInInnerCube ();
			}

			for (int i = 0; i < rotatory.Length; i++) {
				rotatory [i].DeactivateInInnerCube ();
			}
		}
	}

	void Update () {
	}
}
