/*
 * Saves this object's forward direction in Awake as lastForwardPosition; GetForwardPosition
 * returns the current forward and also stores it in newForwardPosition, leaving the Awake value as
 * it was.
 */
using UnityEngine;

public class RotationTesterSide : MonoBehaviour
{
    public Vector3 lastForwardPosition;
    public Vector3 newForwardPosition;

    private void Awake()
    {
        lastForwardPosition = transform.forward;
    }

    public Vector3 GetLastForwardPosition()
    {
        return lastForwardPosition;
    }

    public Vector3 GetForwardPosition()
    {
        newForwardPosition = transform.forward;
        return transform.forward;
    }

    void Update()
    {
        
    }

    public void Print()
    {
        
    }
}
