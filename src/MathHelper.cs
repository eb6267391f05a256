/*
 * Static rounding helpers for floats.
 */
using UnityEngine;

public class MathHelper : MonoBehaviour {

	public static float Round (float value, int digits) {

		float mult = Mathf.Pow (10.0f, digits);

		return Mathf.Round (value * mult) / mult;
	}

	/// <summary>
	/// Rounds to the nearest 0.5: 2.7 doubles to 5.4, rounds to 5, halves to 2.5.
	/// </summary>
	public static float RoundToPointFive (float value, int digits) {
		value = value * 2;
		value = Mathf.Round (value);

		return (value / 2);
	}
}
