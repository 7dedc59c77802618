/*
 * Shows a waiting ticket's destination and a top sprite for its transport type, and passes the
 * travel way on to the countdown.
 */
using UnityEngine;

public class DepartureTicketWaitingScript : MonoBehaviour {

	public DepartureSystemScript DepartureSystem;

	public TMPro.TextMeshPro DestinationName;
	public DepartureTicketCountdownScript Countdown;
	public DepartureTicketUpgradeScript Upgrade;

	public TravelWay TravelWay;

	public Sprite flightTicketSprite;
	public Sprite trainTicketSprite;
	public Sprite boatTicketSprite;
	public Sprite busTicketSprite;

	public SpriteRenderer TicketTopSprite;

	public void SetTravelWay(TravelWay travelWay) {
		this.TravelWay = travelWay;
		DestinationName.text = TravelWay.DestinationCityName + ", " + TravelWay.DestinationCountryName;
		// The countdown keeps its own reference and reads it every frame.
		Countdown.SetTravelWay(travelWay);
		// Any other transport type leaves the top sprite unchanged.
		if (travelWay.TransportationType == TransportationTypes.FLIGHT) {
			TicketTopSprite.sprite = this.flightTicketSprite;
		}
		else if (travelWay.TransportationType == TransportationTypes.TRAIN) {
			TicketTopSprite.sprite = this.trainTicketSprite;
		}
		else if (travelWay.TransportationType == TransportationTypes.BOAT) {
			TicketTopSprite.sprite = this.boatTicketSprite;
		}
		else if (travelWay.TransportationType == TransportationTypes.BUS) {
			TicketTopSprite.sprite = this.busTicketSprite;
		}
	}


}
