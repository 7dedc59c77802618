/*
 * Drives the popup that offers to buy priority departure for a ticket. Start reads the ticket id
 * from the shared parameter bundle and calls loadTicket, which fetches the price and route and
 * fills in the text. PurchasePrio posts the purchase and, on success, startTravelling hands the
 * stored ticket, origin, destination and transport type to GlobeScript.Travel. Any missing id,
 * failed request or unexpected reply destroys the popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

public class DeparturePurchasePrioScript : MonoBehaviour {
	
	public GameObject Content;
	public TMPro.TextMeshPro DescriptionText;
	public TMPro.TextMeshPro TicketsPriceText;
	/// <summary>
	/// DepartureSystemScript.ShowPurchasePrio sets this static before the popup is shown, and Start
	/// resets it so the next popup opened from elsewhere appears at full size.
	/// </summary>
	public static bool OpenFromCityView = false;
	
	public long originId;
	public long destinationId;
	
	private long userTicketId;
	private int ticketsPrice;
	private TransportationTypes transportationType;
	private bool purchasing;
	private bool startedTravel;

	void Start() {
		if (OpenFromCityView) {
			this.gameObject.transform.localScale = new Vector3(0.7f, 0.7f, 1.0f);
			OpenFromCityView = false;
		}

		// The bundle is filled through ParameterPassing.PutParameter by DepartureSystemScript just
		// before it shows this popup.
		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
		if (parameterBundle.ContainsKey("ticket_id")) {
			if (long.TryParse(parameterBundle["ticket_id"], out userTicketId)) {
				loadTicket();
			}
			else {
				Destroy (this.gameObject);
			}
		}
		else {
			Destroy (this.gameObject);
		}
	}

	private void loadTicket() {
		
		// Prepare API request...
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("t", userTicketId + string.Empty);
		// The callback runs later, so Content stays hidden until a reply with code 0 arrives; a
		// null result, a reply without "success", a non-numeric code or any non-zero code destroys
		// the popup instead.
		WwwManager.DoPost(WwwManager.API_URL + "get_ticket_prio_price.php", parameters, (results) => {
			if (results != null) {
				var jsonResults = (IDictionary) Json.Deserialize(results);
				if (jsonResults.Contains("success")) {
					int code = -1;
					if (int.TryParse(jsonResults["code"] + string.Empty, out code)) {
						if (code == 0) {
							var ticketObj = (IDictionary) jsonResults["data"];
							
							string localCityName = ticketObj["local_city_name"] + string.Empty;
							string localCountryName = ticketObj["local_country_name"] + string.Empty;
							string cityName = ticketObj["city_name"] + string.Empty;
							string countryName = ticketObj["country_name"] + string.Empty;

							transportationType = (TransportationTypes) int.Parse(ticketObj["travel_type_id"] + string.Empty);
							// The ids and price below overwrite the fields with the server's
							// values, and a failed TryParse leaves 0 in the field.
							long.TryParse(ticketObj["id"] + string.Empty, out userTicketId);
							
							long.TryParse(ticketObj["from_location_id"] + string.Empty, out originId);
							long.TryParse(ticketObj["to_location_id"] + string.Empty, out destinationId);
							
							int.TryParse(ticketObj["tickets_price"] + string.Empty, out ticketsPrice);

							TicketsPriceText.text = ticketsPrice + string.Empty;
							Content.SetActive(true);
							// Fills the [0], [1] and [2] placeholders of the template once,
							// preferring the localized name when it is non-empty; for example, an
							// empty local_city_name with city_name "Paris" puts "Paris" in [0].
							DescriptionText.text = DescriptionText.text
								.Replace("[0]", string.IsNullOrEmpty(localCityName) ? cityName : localCityName)
								.Replace("[1]", string.IsNullOrEmpty(localCountryName) ? countryName : localCountryName)
								.Replace("[2]", ticketsPrice + string.Empty);
						}
						else {
							Destroy (this.gameObject);
						}
					}
					else {
						Destroy (this.gameObject);
					}
				}
				else {
					Destroy (this.gameObject);
				}
			}
			else {
				Destroy (this.gameObject);
			}
		}, false);
	}
	
	public void PurchasePrio() {
		// The flag ignores repeated clicks while a request is pending; only a code 1 reply clears
		// it, so a reply with any other code leaves later clicks ignored.
		if (purchasing) return;
		purchasing = true;
		
		// Prepare API request...
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("t", userTicketId + string.Empty);
		parameters.Add("p", ticketsPrice + string.Empty);
		WwwManager.DoPost(WwwManager.API_URL + "purchase_prio_ticket.php", parameters, (results) => {
			if (results != null) {
				var jsonResults = (IDictionary) Json.Deserialize(results);
				if (jsonResults.Contains("success")) {
					int code = -1;
					if (int.TryParse(jsonResults["code"] + string.Empty, out code)) {
						if (code == 0) {
							startTravelling();
						}
						else if (code == 1) {
							// User did not have enough tickets
							purchasing = false;
							// Passes the shortfall, for example a price of 50 with 30 tickets held
							// gives 20.
							CurrencyManager.ShowInsufficientTicketsPopUp(ticketsPrice - CurrencyManager.Tickets);
						}
					}
					else {
						Destroy (this.gameObject);
					}
				}
				else {
					Destroy (this.gameObject);
				}
			}
			else {
				Destroy (this.gameObject);
			}
		}, false);
	}
	
	private void startTravelling() {
		// Starts travel at most once per popup, even if a success reply is handled again.
		if (!startedTravel) {
			startedTravel = true;
			GlobeScript.Travel(userTicketId, originId, destinationId, (int) transportationType);
		}
	}

}
