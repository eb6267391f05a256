/*
 * Snaps this object's local position between two fixed heights: an upright one and one 0.08 lower.
 */
using UnityEngine;

public class SphereOutScript : MonoBehaviour
{
    private Vector3 normalPosition;
    private Vector3 downPosition;

    public void SetNormalPosition()
    {
        transform.localPosition = normalPosition;
    }

    public void SetDownPosition()
    {
        transform.localPosition = downPosition;
    }

    void Awake()
    {
        // Set in Awake, so calling either setter before Awake puts the object at the local origin.
        normalPosition = new Vector3(0, 0.5f, 0);
        downPosition = new Vector3(0f, 0.42f, 0f);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
