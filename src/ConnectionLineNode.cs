/*
 * An end point of a ConnectionLine that finds its partner by overlap. CheckIsConnected searches
 * the connection-node layer for another node with the same tag, keeps the first visible one and
 * locks the parent line when none is found. A hidden node drops its partner and never reports as
 * connected. wasChecked is the visit mark used by the parent lines' graph walks.
 */
using UnityEngine;

public class ConnectionLineNode : MonoBehaviour {

    BoxCollider collider;

    public LayerMask connectionNodeLayer;
    public ConnectionLineNode connectedNode;
    ConnectionLine connectionLineParent;

    public bool isTerminator = true;

    bool wasChecked;

    public bool isVisible = true;

    public bool WasChecked()
    {
        return wasChecked;
    }

    // remove the connecion if the line is not vissible
    public void SetVisibility(bool state)
    {
        isVisible = state;

        if (!isVisible)
        {
            connectedNode = null;
        }
    }

    public bool IsVisible()
    {
        return isVisible;
    }

    public bool IsConnected()
    {
        if (!isVisible)
        {
            return false;
        }

        return connectedNode != null;
    }

    public void SetWasChecked(bool state)
    {
        wasChecked = state;
    }

	void Awake () {
        collider = GetComponent<BoxCollider>();
    }
	
	// Use this for initialization
	void Start () {
        // The parent line is three levels up, so the node must sit at exactly that depth under its
        // ConnectionLine.
        connectionLineParent = transform.parent.parent.parent.GetComponent<ConnectionLine>();

        // Builds a one-layer mask: layer 9 gives 1 << 9 = 512. This replaces any mask set in the
        // inspector.
        connectionNodeLayer =  1 << LayerMask.NameToLayer(LayersAndTags.Layer.CONNECTION_LINE_NODE);

        CheckIsConnected();
    }
	
	// Update is called once per frame
	void Update () {
    }

    public ConnectionLineNode GetConnectedNode()
    {
        return connectedNode;
    }

    public ConnectionLine GetConnectionLineParent()
    {
        return connectionLineParent;
    }

    /// <summary>
    /// Clears and recomputes the partner on each call. A hidden node returns early, keeping the
    /// null that SetVisibility already set.
    /// </summary>
    public void CheckIsConnected()
    {
        if (!isVisible)
        {
            return;
        }

        connectedNode = null;

        Collider[] hitColliders = Physics.OverlapBox(transform.position, collider.size, transform.rotation, connectionNodeLayer.value);
         
        for (int i = 0; i < hitColliders.Length; i++)
        {
            if (hitColliders[i].transform.CompareTag(LayersAndTags.Tag.CONNECTION_LINE_NODE))
            {
                if (!hitColliders[i].transform.GetInstanceID().Equals(transform.GetInstanceID()))
                {
                    connectedNode = hitColliders[i].transform.GetComponent<ConnectionLineNode>();

                    // A hidden candidate is dropped and the search moves on to the next hit; a
                    // visible one ends the loop.
                    if (!connectedNode.IsVisible())
                    {
                        connectedNode = null;
                    }
                    else
                    {
                        break;
                    }
                }
            }
        }

        // With no partner found, the parent line is locked and its glows fade out.
        if (!IsConnected())
        {
            GetConnectionLineParent().LockGuzik();
        }
    }
}
