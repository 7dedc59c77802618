/*
 * Click handler with an empty body, so clicking does nothing.
 */
using UnityEngine;

public class WeatherButton : MonoBehaviour {
	void Clicked()
	{
	}
}
