/*
 * Three Guzik kinds, valued 0 to 2 in declaration order.
 */
using UnityEngine;

public enum EGuzikType {

	SHAPE,INNER_CUBE_OPENER, ROTATOR

}
