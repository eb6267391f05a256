/*
 * Plain enum of two arrow kinds, valued 0 and 1 in order.
 */
using UnityEngine;

public enum EGuzikArrowType
{
    CIRCLE_ONE, CIRCLE_TWO
}
