using UnityEngine;

/// <summary>
/// Marker only; ShapeAnimator uses its world position as the reversed move target.
/// </summary>
public class ShapeAnimatorStartPosition : MonoBehaviour
{
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
