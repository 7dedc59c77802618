/*
 * Holds a star number, type label and value.
 */
using UnityEngine;

public class CurrencyLocationStar {
	public int Star;
	public string StarType;
	public int StarValue;
}
