using UnityEngine;

/// <summary>
/// Attaching this adds no behaviour, since both Unity callbacks are empty.
/// </summary>
public class ArrowSpriteScript : MonoBehaviour {

    // Use this for initialization
    void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
