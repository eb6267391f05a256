/*
 * Empty component: its Start and Update do nothing.
 */
using UnityEngine;

using DG.Tweening;
using DarkTonic.MasterAudio;

public class InnerImageScript : MonoBehaviour {

	void Start () {
		
	}

	void Update () {
		
	}
}
