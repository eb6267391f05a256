/*
 * Finds whether a node is free: free means its box overlaps no other collider tagged as an edge
 * detector node. The check runs once at Start and again whenever CheckIsFree is called. IsFree
 * returns the stored result.
 */
using UnityEngine;

public class EdgeDetectorNode : MonoBehaviour
{
    BoxCollider collider;
    public bool isFree;
    public LayerMask edgeLayer;

    void Awake()
    {
        collider = GetComponent<BoxCollider>();
    }

    void Start ()
    {
        // Overwrites any mask set in the Inspector with the single named layer before the first
        // check runs.
        edgeLayer = 1 << LayerMask.NameToLayer(LayersAndTags.Layer.EDGE_DETECTOR_NODE);
        CheckIsFree();
    }
	
	void Update ()
    {

    }

    public void CheckIsFree()
    {
        bool freeState = true;
        // Half of the collider size gives the half-extents, so a size of 2,2,2 tests 1 unit each
        // way from the transform position.
        Collider[] hitColliders = Physics.OverlapBox(transform.position, collider.size / 2, transform.rotation,edgeLayer.value);
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].transform.CompareTag(LayersAndTags.Tag.EDGE_DETECTOR_NODE))
            {
                // The node's own collider also falls inside the box, so a match with its own
                // instance ID is skipped.
                if (!hitColliders[i].transform.GetInstanceID().Equals(transform.GetInstanceID()))
                {
                    freeState = false;
                    break;
                }
            }
        }
        isFree = freeState;
    }

    public bool IsFree()
    {
        return isFree;
    }
}
