/*
 * Shows a ready ticket's destination and picks the ticket and round icon sprites for its transport
 * type; a travel button routes clicks to ShowTravelPopup.
 */
using UnityEngine;

public class DepartureTicketReadyScript : MonoBehaviour {

	public DepartureSystemScript DepartureSystem;

	public TMPro.TextMeshPro DestinationName;

	public Sprite flightSprite;
	public Sprite trainSprite;
	public Sprite boatSprite;
	public Sprite busSprite;

	public Sprite flightTicketSprite;
	public Sprite trainTicketSprite;
	public Sprite boatTicketSprite;
	public Sprite busTicketSprite;

	public SpriteRenderer TicketTypeImage;
	public SpriteRenderer TicketTypeImageRound;

	public TravelWay TravelWay;

	public void SetTravelWay(TravelWay travelWay) {
		this.TravelWay = travelWay;
		DestinationName.text = TravelWay.DestinationCityName + ", " + TravelWay.DestinationCountryName;
		// Types other than these four leave both sprites as they were.
		if (travelWay.TransportationType == TransportationTypes.FLIGHT) {
			TicketTypeImage.sprite = this.flightTicketSprite;
			TicketTypeImageRound.sprite = this.flightSprite;
		}
		else if (travelWay.TransportationType == TransportationTypes.TRAIN) {
			TicketTypeImage.sprite = this.trainTicketSprite;
			TicketTypeImageRound.sprite = this.trainSprite;
		}
		else if (travelWay.TransportationType == TransportationTypes.BOAT) {
			TicketTypeImage.sprite = this.boatTicketSprite;
			TicketTypeImageRound.sprite = this.boatSprite;
		}
		else if (travelWay.TransportationType == TransportationTypes.BUS) {
			TicketTypeImage.sprite = this.busTicketSprite;
			TicketTypeImageRound.sprite = this.busSprite;
		}
	}

	/// <summary>
	/// Passes the click up to DepartureSystemScript, which stores the ticket id and opens the ready
	/// popup.
	/// </summary>
	public void ShowTravelPopup() {
		DepartureSystem.ShowTravelPopup();
	}

}
