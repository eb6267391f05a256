/*
 * Holds fields for a normal and a down position and scale. Awake, SetNormalPosition and
 * SetDownPosition have empty bodies, so calls to them leave the object unchanged.
 */
using UnityEngine;

public class CylinderScript : MonoBehaviour {

    Vector3 normalPosition;
    Vector3 downPosition;

    Vector3 normalScale;
    Vector3 downScale;

    // Use this for initialization
    void Awake()
    {
        
    }

    public void SetNormalPosition()
    {

    }

    public void SetDownPosition()
    {

    }
}
