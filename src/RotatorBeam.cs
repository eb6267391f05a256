/*
 * Beam under a Rotator that stretches along its local Y to reach the nearest box below it. Each
 * length update raycasts down the beam and takes the closest hit tagged BOX that is not the beam's
 * grandparent. That box is handed to the Rotator, or its grandparent when the box sits under a
 * GO_UP object. The Y scale becomes the hit distance plus 0.01. UpdateBeam first re-attaches the
 * beam to the rotator and tweens over 0.3 s, while Update applies the length each frame when
 * isUdpateMovingBeam is set.
 */
using UnityEngine;
using DG.Tweening;

public class RotatorBeam : MonoBehaviour {
    Rotator rotatorParent;
    public bool isUdpateMovingBeam = false;
    float originalScaleXY = 0;

    void Start () {
        rotatorParent = transform.parent.GetComponent<Rotator> ();
        // Only X is saved, yet SetNewParent resets both X and Z to it, so X and Z scale are
        // expected to be equal.
        originalScaleXY = transform.localScale.x;
    }

    public void RevertParent () {
        transform.parent = rotatorParent.transform;
    }

    public void SetNewParent () {
        if (rotatorParent.IsRotating ()) {
            transform.parent = rotatorParent.transform.parent;
            Sequence s = DOTween.Sequence ();
            s.Append (transform.DOScale (new Vector3 (transform.localScale.x - 0.1f, transform.localScale.y, transform.localScale.z - 0.1f), 0.15f));
            s.Append (transform.DOScale (new Vector3 (originalScaleXY, transform.localScale.y, originalScaleXY), 0.15f));
            s.Play ();
        }
    }

    public void UpdateBeam () {
        RevertParent ();

        float newDistance = FindClosestBoxDistance ();

        transform.DOScale (new Vector3 (transform.localScale.x, newDistance + 0.01f, transform.localScale.z), 0.3f);
    }

    public void UpdateBeamInUpdate () {
        float newDistance = FindClosestBoxDistance ();
        transform.localScale = new Vector3 (transform.localScale.x, newDistance + 0.01f, transform.localScale.z);

    }

    float FindClosestBoxDistance () {

        RaycastHit[] hitList = Physics.RaycastAll (transform.position, transform.up * -1, 1000);

        Debug.DrawRay (transform.position, transform.up * -1000, Color.green, 5f);

        // If no box is hit, 2000 is returned and the Rotator is given null.
        float distance = 2000;
        Transform newBoxForParent = null;

        for (int i = 0; i < hitList.Length; i++) {
            if (hitList[i].transform.CompareTag (LayersAndTags.Tag.BOX)) {
                if (!transform.parent.parent.transform.GetInstanceID ().Equals (hitList[i].transform.GetInstanceID ())) {
                    if (hitList[i].distance < distance) {
                        distance = hitList[i].distance;

                        if (hitList[i].transform.parent.CompareTag (LayersAndTags.Tag.GO_UP)) {

                            newBoxForParent = hitList[i].transform.parent.parent;

                        } else {
                            newBoxForParent = hitList[i].transform.parent;
                        }
                    }
                }

            }
        }
        rotatorParent.UpdateRotateTransParent (newBoxForParent);

        return distance;

    }

    private void Update () {

        if (isUdpateMovingBeam) {
            UpdateBeamInUpdate ();
        }
    }
}
