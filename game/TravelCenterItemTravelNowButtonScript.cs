/*
 * Starts travel to the item's destination using its ticket id, the current city and the transport
 * type. The clicked flag allows only one request.
 */
using UnityEngine;

public class TravelCenterItemTravelNowButtonScript : MonoBehaviour {
	public TravelCenterItemScript TravelItem;
	private bool clicked = false;

	public void Clicked() {
		if (!clicked) {
			clicked = true;
			GlobeScript.Travel(TravelItem.TravelWay.TicketId, Player.currentCityId, TravelItem.TravelWay.DestinationId, (int)TravelItem.TravelWay.TransportationType);
		}
	}
}
