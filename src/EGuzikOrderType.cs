/*
 * Plain enum of four order kinds, valued 0 to 3 in order.
 */
using UnityEngine;

public enum EGuzikOrderType
{
    BAR, CIRCLE, PUSH, PUSH_BACK
}
