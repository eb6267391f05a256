using UnityEngine;

public class BoxBlock : MonoBehaviour {

    public bool hideMe;

	// Use this for initialization
	void Awake () {
		// Only the MeshRenderer is switched off, so the object and its other components stay
		// active.
		if(hideMe)
        {
            transform.GetComponent<MeshRenderer>().enabled = false;
        }
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
