/*
 * Ordering puzzle button exposing an order type and a position number; clicks go to
 * FratureOrderManager until its solution is ready.
 */
using UnityEngine;

public class GuzikOrder : MonoBehaviour, IGuzikFeature {

	private Guzik guzik;

	public EGuzikOrderType orderType; 
	public int order;


	public EFeatureType GetFeatureType () {
		return EFeatureType.ORDER;
	}

	public EGuzikOrderType GetOrderType () {
		return orderType;
	}

	public void OnClick () {
		if (!FratureOrderManager.Get ().IsSolutionReady ()) {
			FratureOrderManager.Get ().HandleGuzikClick (this);
		}
	}

	public int GetOrder () {
		return order;
	}

	void Awake () {

		guzik = GetComponent<Guzik> ();

	}

	public Guzik GetGuzik () {
		return guzik;
	}

}
