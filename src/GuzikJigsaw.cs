/*
 * Jigsaw puzzle button that forwards clicks with its type number to FeatureJigsawManager until
 * that type is completed.
 */
using UnityEngine;

public class GuzikJigsaw : MonoBehaviour, IGuzikFeature {

	private Guzik guzik;
	public int type = 0; 

	void Awake () {
		guzik = GetComponent<Guzik> ();
	}

	public EFeatureType GetFeatureType () {
		return EFeatureType.JIGSAW;
	}

	public void OnClick () {
		if (!FeatureJigsawManager.Get ().IsGuzikTypeCompleted (type)) {
			FeatureJigsawManager.Get ().HandleGuzikClick (type, this);
		}
	}

	public int GetGuzikType () {
		return type;
	}

	public Guzik GetGuzik () {
		return guzik;
	}

}
