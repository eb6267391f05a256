/*
 * Holds a letter string that defaults to "X"; its Start and Update do nothing.
 */
using UnityEngine;

public class GuzikLetterOtherScript : MonoBehaviour {
    public string letter = "X";

	void Start () {
		
	}

	void Update () {
		
	}
}
