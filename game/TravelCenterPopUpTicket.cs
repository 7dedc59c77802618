/*
 * Displays one route as a ticket card inside a tab and opens the confirmation popup when clicked.
 * SetTravelWay picks the destination image, fills the labels, and blocks clicks while any ticket
 * is active. The card for the active route also shows a purchased marker, and Update keeps its
 * departure countdown live.
 */
using UnityEngine;
using TMPro;

public class TravelCenterPopUpTicket : MonoBehaviour
{
	public TravelCenterScript TravelCenter;

	public TravelWay TravelWay;

	public GameObject ticketPurchased;

	public TextMeshPro DestinationText;
	public SpriteRenderer DestinationImage;
	public TextMeshPro CoinsText;
	public TextMeshPro EnergyText;
	public TextMeshPro DepartureText;

	bool purchased = false;
	bool isClickable = true;

	public void SetTravelWay(TravelWay t) {
		TravelWay = t;
		purchased = TravelTicketsManager.Instance != null && TravelTicketsManager.Instance.ActiveTravelWay != null && TravelWay.Equals(TravelTicketsManager.Instance.ActiveTravelWay);
		Sprite defaultSprite = null;
		// Ends with the sprite named for the destination city if one exists, otherwise the Rome
		// sprite, or null when neither is found. The break stops at a city match even if the Rome
		// sprite comes later.
		foreach (Sprite sprite in Resources.LoadAll<Sprite>("GlobalResources/TravelCenterPopUp/")) {
			if (sprite.name == "Ticket_City_Rome") {
				defaultSprite = sprite;
			} else if (sprite.name == "Ticket_City_" + TravelWay.DestinationCityName) {
				defaultSprite = sprite;
				break;
			}
		}
		DestinationImage.GetComponent<SpriteRenderer>().sprite = defaultSprite;
		DestinationText.text = TravelWay.DestinationCityName + ", " + TravelWay.DestinationCountryName;
		CoinsText.text = TravelWay.Price + string.Empty;
		EnergyText.text = "+" + TravelWay.EnergyGain + "%";
		DepartureText.text = TravelWay.getWaitTimeTextLong(":");

		if (TravelTicketsManager.Instance != null && TravelTicketsManager.Instance.ActiveTravelWay != null) {
			// isClickable is cleared only here and never set back to true.
			isClickable = false;
		}
		if (purchased) {
			ticketPurchased.SetActive(true);
		}
	}

	void Clicked() {
		if (!isClickable) {
			return;
		}
		// Activate the popup before SetTravelWay, because that method starts a coroutine, which
		// Unity cannot run on an inactive object.
		TravelCenter.ConfirmationPopup.SetActive(true);
		TravelCenter.ConfirmationPopup.GetComponent<TravelCenterConfirmationPopupScript>().SetTravelWay(TravelWay);
	}

	public void Update() {
		if (purchased) {
			DepartureText.text = TravelTicketsManager.Instance.ActiveTravelWay.getDepartureTimeTextLong(":");
		}
	}
}
