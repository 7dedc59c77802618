/*
 * Holds a Transportation reference, a travel type string and two city ids for a click handler.
 */
using UnityEngine;

public class StartTransportation : MonoBehaviour {

	public Transportation transportation;
	public string travelType;
	public int city1_id;
	public int city2_id;

	public void Clicked()
	{
	}
	
}
