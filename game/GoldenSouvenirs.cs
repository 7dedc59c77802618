/*
 * Holds an inspector-assigned sprite array; the class has no behavior of its own.
 */
using UnityEngine;

public class GoldenSouvenirs : MonoBehaviour {
	public Sprite[] GoldenSprites;
}
