/*
 * Drives a button that slides a list of inner cubes in or out. It can be paired with an entangled
 * partner button whose cubes hide when this one's show. Awake links every cube back to this button
 * and precomputes each cube's show and hide delay from list order and inception level, so the
 * cubes move in a staggered wave. A click presses the Guzik, waits briefly, then clicks every
 * cube, flagging only the last so the black-box refresh runs when its move ends. Calls that mirror
 * to the partner pass false so the pair never call each other back.
 */
using DarkTonic.MasterAudio;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

[Serializable]
public class GuzikInnerCubePress : MonoBehaviour, IGuzikFeature {

	private Guzik guzik;
	public List<InnerCube> innerCubes;

	[SerializeField]
	public int activeColor = 1;

	/// <summary>
	/// Partner button; when set, a press shows this button's cubes and hides the partner's, and the
	/// editor helpers mirror to it.
	/// </summary>
	public GuzikInnerCubePress entangledButton;
	private bool isTouchLock;
	public Transform buttonElementsHead;

	public List<ShapeAnimator> shapeAnimators;
	private bool isShapeAnimator;

	/// <summary>
	/// Step in seconds between consecutive cubes' start times.
	/// </summary>
	private float moveDelayDelta = 0.15f;

	void Awake () {
		guzik = GetComponent<Guzik> ();

		// Show delays: cubes hidden at start are chained forward in list order, cubes visible at
		// start are chained backward, and a non-negative inception level overrides either with
		// level * 0.15. Index 0 in the forward pass and the last index in the backward pass keep
		// their serialized delay.
		if (innerCubes.Count > 0) {

			int maxLevel = -1;

			for (int i = 0; i < innerCubes.Count; i++) {
				innerCubes [i].SetButton (this);
			}

			for (int i = 0; i < innerCubes.Count; i++) {
				if (innerCubes [i].GetInceptionLevel () > maxLevel) {
					maxLevel = innerCubes [i].GetInceptionLevel ();
				}

				if (i > 0) {
					if (!innerCubes [i].IsInitVisible ()) {
						if (innerCubes [i].GetInceptionLevel () == -1) {
							// Example: three hidden level -1 cubes with cube 0 at 0 s get 0, 0.15
							// and 0.30 s.
							innerCubes [i].SetDelay (innerCubes [i - 1].GetDelay () + moveDelayDelta);
						} else {
							innerCubes [i].SetDelay (innerCubes [i].GetInceptionLevel () * moveDelayDelta);
						}
					}
				}
			}

			for (int i = innerCubes.Count-1; i >= 0; i--) {

				if (i < innerCubes.Count - 1) {
					if (innerCubes [i].IsInitVisible ()) {
						if (innerCubes [i].GetInceptionLevel () == -1) {
							innerCubes [i].SetDelay (innerCubes [i + 1].GetDelay () + moveDelayDelta);
						}
					}
				}
			}

			for (int i = innerCubes.Count-1; i >= 0; i--) {
				if (innerCubes [i].IsInitVisible ()) {
					
					if (innerCubes [i].GetInceptionLevel () == -1) {
						continue;
					}

					innerCubes [i].SetDelay (innerCubes [i].GetInceptionLevel () * moveDelayDelta);
				}
			}

			// The k-th level -1 cube takes the move delay of index Count-1-k, so show delays 0,
			// 0.15 and 0.30 become hide delays 0.30, 0.15 and 0, reversing the wave; k counts only
			// level -1 cubes while the index counts down the whole list.
			int maxInitInvisibleDelayNumber = innerCubes.Count-1;

			for (int i = 0; i < innerCubes.Count; i++) {
				
				if (innerCubes [i].GetInceptionLevel () == -1) {

					innerCubes [i].SetHideDelay (innerCubes [maxInitInvisibleDelayNumber].GetDelay ());
					maxInitInvisibleDelayNumber--;
				}
			}

			// Leveled cubes hide deepest-first: with maxLevel 2, levels 0, 1 and 2 get 0.30, 0.15
			// and 0 s.
			for (int i = 0; i < innerCubes.Count; i++) {
				if (innerCubes [i].GetInceptionLevel () != -1) {
					innerCubes [i].SetHideDelay ((maxLevel-innerCubes [i].GetInceptionLevel ()) * moveDelayDelta);
				}
			}
		}
		if (shapeAnimators.Count > 0) {
			isShapeAnimator = true;
		}
	}

	public void CheckBlackBoxes () {
		for (int i = 0; i < innerCubes.Count; i++) {
			innerCubes [i].CheckBlackBoxesInGuziki ();
		}
	}

	public void CallSwitchColorInEditor () {
	}

	public void CallToggleEntangledButtonsInEditor (bool toggleEntangled = true) {
		if(entangledButton != null)
		{
			for (int i = 0; i < innerCubes.Count; i++) {
				innerCubes [i].ToggleActiveButtonInEditor ();
			}

			if (toggleEntangled) {
				entangledButton.CallToggleEntangledButtonsInEditor (false);
			}
		}
	}

	public List<InnerCube> GetAllInnerCubes () {
		return innerCubes;
	}

	/// <summary>
	/// Records the current placement as the visible position of every cube hidden at start, on both
	/// buttons; does nothing without a partner.
	/// </summary>
	public void CallStorePositionWhenVisibleInEditor () {
		if (entangledButton != null) {

			List<InnerCube> allInnerCubes = new List<InnerCube> ();
			allInnerCubes.AddRange (GetAllInnerCubes ());
			allInnerCubes.AddRange (entangledButton.GetAllInnerCubes ());

			for (int i = 0; i < allInnerCubes.Count; i++) {
				if (allInnerCubes [i].IsInitVisible ()) {
					continue;
				}
				allInnerCubes [i].StorePositionWhenVisible ();
			}
		}
	}

	/// <summary>
	/// Stops at the first moving cube. The partner is asked only when none of ours moves, and with
	/// false so it does not ask back.
	/// </summary>
	public bool IsAnyInnerCubeMoving (bool checkEntangledButton = true) {
		bool toRetValue = false;

		for (int i = 0; i < innerCubes.Count; i++) {
			if (innerCubes [i].IsMoving ()) {
				toRetValue = true;
				break;
			}
		}

		if (entangledButton != null && checkEntangledButton && !toRetValue) {
			toRetValue = entangledButton.IsAnyInnerCubeMoving (false);
		}

		return toRetValue;
	}

	public void OnClick () {
		if (SolutionManager.Get ().IsLevelComplete ()) {
			return;
		}

		// With shape animators, a button without cubes presses and, unless paired, unpresses after
		// the delay PressForever returns; execution then continues to the regular press below.
		if (isShapeAnimator) {
			for (int i = 0; i < shapeAnimators.Count; i++) {
				shapeAnimators [i].HandleOnClick ();
			}

			// start touch lock
			isTouchLock = true;

			if (innerCubes.Count == 0) {
				float guzikPressForeverDelay = guzik.PressForever ();

				if (entangledButton == null) {
					StartCoroutine (UnPressWithDelayCO (guzikPressForeverDelay));
				} else {
					isTouchLock = false;
				}
			}


		}

		// Blocks a press while any cube here or on the partner is still moving, since moving cubes
		// return early from their OnClick.
		if (IsAnyInnerCubeMoving ()) {
			return;
		}

		isTouchLock = true;

		// The cubes start 0.05 s after the Guzik press.
		float delay = 0.05f;

		StartCoroutine (HandleGuzikChainPress (delay));

		guzik.PressForever ();

		MasterAudio.PlaySound(AudioConfig.CLICK_KLOCKI_2, 0.6f, 1f, 0f, null, false, false);
	}

	public void SwitchToDefaultStateInEditor (bool includeEntangledButton = true) {
		for (int i = 0; i < innerCubes.Count; i++) {
			innerCubes [i].MoveToDefaultStatePositionInEditor ();
		}
		if (includeEntangledButton && entangledButton != null) {
			entangledButton.SwitchToDefaultStateInEditor (false);
		}
	}

	public void SwitchToSecondStateInEditor (bool includeEntangledButton = true) {
		for (int i = 0; i < innerCubes.Count; i++) {
			innerCubes [i].MoveToSecondStatePositionInEditor ();
		}
		if (includeEntangledButton && entangledButton != null) {
			entangledButton.SwitchToSecondStateInEditor (false);
		}
	}

	private IEnumerator UnPressWithDelayCO (float delay) {
		yield return new WaitForSeconds (delay);

		guzik.UnPressForever ();

		isTouchLock = false;
	}

	/// <summary>
	/// Only the last cube gets isLast, so the refresh runs once per press. With a partner, our
	/// cubes get the entangled flag, the partner's cubes are hidden with it, and the partner's
	/// Guzik is released.
	/// </summary>
	private IEnumerator HandleGuzikChainPress (float delay) {
		yield return new WaitForSeconds (delay);

		isTouchLock = false;

		if (entangledButton != null) {
			for (int i = 0; i < innerCubes.Count; i++) {
				innerCubes [i].OnClick (false, true, i == innerCubes.Count - 1);
			}
			entangledButton.OnClickHide ();
			entangledButton.GetGuzik ().UnPressForever ();
		} else {
			for (int i = 0; i < innerCubes.Count; i++) {
				innerCubes [i].OnClick (false, false, i == innerCubes.Count - 1);
			}
		}

	}

	public void OnClickHideInEditor () {

		// Each cube gets a factor 0.11 larger than the previous one: 0, 0.11, 0.22.
		float currentFactor = 0f;

		for (int i = 0; i < innerCubes.Count; i++) {	
			innerCubes [i].OnClickInEditor (currentFactor, true, true);
			currentFactor += 0.11f;
		}
	}

	/// <summary>
	/// Called by the partner; hides every cube with the entangled flag so opened cubes wait their
	/// hide delay.
	/// </summary>
	public void OnClickHide () {
		for (int i = 0; i < innerCubes.Count; i++) {	
			innerCubes [i].OnClick (true, true, i == innerCubes.Count - 1);
		}
	}

	public EFeatureType GetFeatureType () {
		return EFeatureType.INNER_CUBE_OPENER;
	}

	public Guzik GetGuzik () {
		return guzik;
	}

}
