/*
 * Passes mouse clicks on its box collider to the object returned by GetGuzik on the GuzikArrow
 * found in a parent. Callers can turn that collider off to stop clicks.
 */
using UnityEngine;

public class EdgeDetectorRaycastPoint : MonoBehaviour
{
    GuzikArrow guzik;
    BoxCollider boxCollider;

    void Awake()
    {
        guzik = GetComponentInParent<GuzikArrow>();
        boxCollider = GetComponent<BoxCollider>();
    }

    public void ChangeBoxColliderState(bool state)
    {
        boxCollider.enabled = state;
    }

    void OnMouseDown()
    {
        guzik.GetGuzik().OnClickExternalCall();
    }
}
