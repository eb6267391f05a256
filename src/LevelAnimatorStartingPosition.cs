/*
 * Empty marker component; LevelAnimator reads its world position in Awake as the start position.
 */
using UnityEngine;

using DG.Tweening;

public class LevelAnimatorStartingPosition : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}
}
