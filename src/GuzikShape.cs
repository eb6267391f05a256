/*
 * Shape puzzle button; clicks pass its shape type and its Guzik, not this component, to
 * FeatureShapeManager until that type is completed.
 */
using UnityEngine;

public class GuzikShape : MonoBehaviour, IGuzikFeature {

	public EGuzikShapeType type;
	private Guzik guzik;

	public EFeatureType GetFeatureType () {
		return EFeatureType.SHAPE;
	}

	public EGuzikShapeType GetShapeType () {
		return type;
	}

	public void OnClick () {
		if (!FeatureShapeManager.Get ().IsGuzikTypeCompleted (type)) {
			FeatureShapeManager.Get ().HandleGuzikClick (type, guzik);
		} 
	}

	void Awake () {
		guzik = GetComponent<Guzik> ();
	}

	public Guzik GetGuzik () {
		return guzik;
	}

}
