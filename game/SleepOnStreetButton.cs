/*
 * Forwards a click to the street-sleep popup's Sleep request.
 */
using UnityEngine;
using TMPro;

public class SleepOnStreetButton : MonoBehaviour
{
	public SleepOnStreetController Controller;
	
	
	public void Clicked ()
	{
		Controller.Sleep ();
	}
}
