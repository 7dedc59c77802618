/*
 * Shows one route as a list row and reflects whether it is the player's active ticket.
 * SetTravelWay fills the labels and marks the row purchased when the route equals the manager's
 * active route. When any route is active, it hides the purchase button, shows the priority upgrade
 * on the matching row, and marks every other row as canceled in red. While the row is purchased,
 * Update shows the live departure countdown until the active route is ready, then offers travel
 * now.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class TravelCenterItemScript : MonoBehaviour {
	public TravelCenter TravelCenter;
	public TravelWay TravelWay;
	public AsyncImageScript FlagImage;
	public TextMeshPro DestinationAirportName;
	public TextMeshPro DestinationName;
	public TextMeshPro DepartureTime;
	public TextMeshPro Cost;
	public GameObject PurchaseButton;
	public GameObject PurchasePrioButton;
	public GameObject TravelNowButton;
	public GameObject UnlockIcon;
	public GameObject CoinsSymbol;
	public GameObject TicketSymbol;
	bool purchased = false;

	public void Refresh() {
		SetTravelWay(TravelWay, false);
	}

	public void SetTravelWay(TravelWay t, bool loadFlag = true) {
		TravelWay = t;
		// purchased requires both a manager and an active route, and it drives the per-frame
		// updates in Update.
		purchased = TravelTicketsManager.Instance != null && TravelTicketsManager.Instance.ActiveTravelWay != null && TravelWay.Equals(TravelTicketsManager.Instance.ActiveTravelWay);
		if (loadFlag) {
			StartCoroutine(slowLoadFlag());
		}
		DestinationName.text = t.DestinationCityName;
		if (DestinationAirportName != null) {
			DestinationAirportName.text = t.DestinationAirportCode;
		}
		// A positive unlock price means the city is locked: the cost shows with the ticket symbol
		// and the departure label reads Boarding.
		if (t.UnlockPrice > 0) {
			CoinsSymbol.SetActive(false);
			TicketSymbol.SetActive(true);
			UnlockIcon.SetActive(true);
			Cost.text = t.UnlockPrice + string.Empty;
			DepartureTime.text = "Boarding";
		} else {
			Cost.text = t.DiscountedPrice + string.Empty;
			DepartureTime.text = t.getWaitTimeTextLong(":");
		}

		if (TravelTicketsManager.Instance != null && TravelTicketsManager.Instance.ActiveTravelWay != null) {
			PurchaseButton.SetActive(false);
			if (purchased) {
				// Copy the active ticket id so that Upgrade and the travel now button can use it.
				TravelWay.TicketId = TravelTicketsManager.Instance.ActiveTravelWay.TicketId;
				PurchasePrioButton.SetActive(true);
			} else {
				DepartureTime.text = "Canceled";
				DepartureTime.color = new Color(190f / 255f, 38f / 255f, 46f / 255f);
				Cost.text = "N/A";
				Cost.color = new Color(190f / 255f, 38f / 255f, 46f / 255f);
			}
		}
	}

	/// <summary>
	/// Waits half a second before starting the flag image load.
	/// </summary>
	IEnumerator slowLoadFlag() {
		yield return Yielders.Get(0.5f);
		FlagImage.LoadImage(TravelWay.FlagImageUrl);
	}

	/// <summary>
	/// Locked cities go to the unlock popup instead of a purchase.
	/// </summary>
	public void Buy() {
		if (TravelWay.UnlockPrice > 0) {
			UnlockCityPopup.ShowUnlockPopup(TravelWay.DestinationId, TravelWay.DestinationCityName, TravelWay.UnlockPrice);
		} else {
			TravelCenter.Buy(TravelWay);
		}
	}

	public void Upgrade() {
		ParameterPassing.PutParameter("ticket_id", TravelWay.TicketId + string.Empty);
		PopupsManager.Instance.ShowPopup("DeparturePurchasePrioPopup", true, true);
	}

	public void Update() {
		if (purchased) {
			// Once the route is ready, the row swaps the priority button for travel now.
			if (TravelTicketsManager.Instance.ActiveTravelWay.IsReady()) {
				DepartureTime.text = "Go to gate";
				PurchasePrioButton.SetActive(false);
				TravelNowButton.SetActive(true);
			}
			else {
				DepartureTime.text = TravelTicketsManager.Instance.ActiveTravelWay.getDepartureTimeTextLong(":");
			}
		}
	}
}
