/*
 * Math puzzle button: Start builds a MathObject from the inspector number and sign, and clicks
 * hand it to FeatureMathManager until this button is completed.
 */
using UnityEngine;

public class GuzikMath : MonoBehaviour, IGuzikFeature {

	private Guzik guzik;

	public int number = 0; 
	public MathObject.MathObjectType sign;
	public MathObject mathObject;

	void Awake () {
		guzik = GetComponent<Guzik> ();
	}

	void Start () {
		mathObject = new MathObject (number, sign);
	}

	public EFeatureType GetFeatureType () {
		return EFeatureType.MATH;
	}

	public void OnClick () {
		if (!FeatureMathManager.Get ().IsGuzikTypeCompleted (this)) {
			FeatureMathManager.Get ().HandleGuzikClick (mathObject, this);
		}
	}

	public Guzik GetGuzik () {
		return guzik;
	}

}
