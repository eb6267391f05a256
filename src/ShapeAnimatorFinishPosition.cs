using UnityEngine;

/// <summary>
/// Marker only; ShapeAnimator uses its world position as the move target.
/// </summary>
public class ShapeAnimatorFinishPosition : MonoBehaviour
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
