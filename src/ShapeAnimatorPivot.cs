using UnityEngine;

/// <summary>
/// Marker only; ShapeAnimator rotates shapes around its transform.
/// </summary>
public class ShapeAnimatorPivot : MonoBehaviour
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
