/*
 * Shape kinds valued 0 to 4; EMPTY and NONE are separate members.
 */
using UnityEngine;

public enum EGuzikShapeType {
	TRIANGLE,SQUARE,CIRCLE,EMPTY,NONE
}
