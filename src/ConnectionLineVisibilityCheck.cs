/*
 * Trigger on a child of a ConnectionLine. It hides the line through HandleVisibilityChange while a
 * box-tagged collider enters and shows it again when the box exits. OnMouseDownZ forwards to
 * CallOnMouseClick.
 */
using UnityEngine;

public class ConnectionLineVisibilityCheck : MonoBehaviour {

    ConnectionLine connectionLineParent;
    
    // Use this for initialization
    void Awake () {

        // Reads the line from the direct parent, so this object must be an immediate child of the
        // ConnectionLine.
        connectionLineParent = transform.parent.GetComponent<ConnectionLine>();
    }

    private void OnTriggerEnter(Collider collider)
    {
        if (collider.transform.CompareTag(LayersAndTags.Tag.BOX))
        {
            connectionLineParent.HandleVisibilityChange(false);
        }
    }

    private void OnTriggerExit(Collider collider)
    {
        if (collider.transform.CompareTag(LayersAndTags.Tag.BOX))
        {
            connectionLineParent.HandleVisibilityChange(true);
        }
    }

    void OnMouseDownZ()
    {
        connectionLineParent.CallOnMouseClick();
    }

    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
