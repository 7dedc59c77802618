/*
 * Forwards a click to its ticket item, which either opens a city unlock popup or buys the route.
 */
using UnityEngine;

public class TravelCenterItemBuyButtonScript : MonoBehaviour
{
	public TravelCenterItemScript TravelCenterItem;

	void Clicked()
	{
		TravelCenterItem.Buy();
	}
}
