/*
 * Holds one math-puzzle token: a sign type and, for sign None, a number.
 */
using UnityEngine;
using System;

public class MathObject : MonoBehaviour {
	public enum MathObjectType
	{
		Plus,
		Minus,
		Equals,
		Number,
		None
	}

	private MathObjectType signType;
	private int number;

	/// <summary>
	/// The number is stored only when the sign is None; for any other sign it stays 0.
	/// </summary>
	public MathObject (int numberIn, MathObjectType signIn) {
		if (signIn.Equals (MathObjectType.None)) {
			number = numberIn;
			signType = signIn;
		} else {
			signType = signIn;
		}
	}

	public MathObjectType GetSign () {
		return signType;
	}

	public int GetNumber () {
		return number;
	}
}
