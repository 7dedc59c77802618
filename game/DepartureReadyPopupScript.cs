/*
 * Shows the "ready to depart" popup for one ticket. Start takes the ticket id from the shared
 * parameter bundle, and loadTicket fetches the ticket to choose a transport sprite and fill in the
 * destination text. StartTravelling, called through TravelNowButton, passes the stored ids and
 * transport type to GlobeScript.Travel. A missing id or any failed or non-zero reply destroys the
 * popup.
 */
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;
using System.Collections;

public class DepartureReadyPopupScript : MonoBehaviour {

	public GameObject Content;
	public TMPro.TextMeshPro DescriptionText;
	public SpriteRenderer TravelTypeImage;
	public Sprite flightSprite;
	public Sprite trainSprite;
	public Sprite boatSprite;
	public Sprite busSprite;

	private long userTicketId;
	private TransportationTypes transportationType;
	private long originId;
	private long destinationId;
	
	void Start() {
		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
		// DepartureSystemScript.ShowTravelPopup puts ticket_id in the bundle before opening this
		// popup; without it the popup removes itself.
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
		// Content becomes visible only after a code 0 reply, so the popup shows nothing while the
		// request is pending.
		WwwManager.DoPost(WwwManager.API_URL + "get_ticket.php", parameters, (results) => {
			if (results != null) {
				var jsonResults = (IDictionary) Json.Deserialize(results);
				if (jsonResults.Contains("success")) {
					int code = -1;
					if (int.TryParse(jsonResults["code"] + string.Empty, out code)) {
						if (code == 0) {
							var ticketObj = (IDictionary) jsonResults["data"];
							
							// Determine travel type
							int travelTypeId = 1;
							// TryParse writes 0 on failure, so the initial 1 is never used; a
							// parse failure or an id matching none of the four types leaves both
							// the sprite and transportationType unchanged.
							if (int.TryParse(ticketObj["travel_type_id"] + string.Empty, out travelTypeId)) {
								if (travelTypeId == (int) TransportationTypes.FLIGHT) {
									transportationType = TransportationTypes.FLIGHT;
									TravelTypeImage.sprite = flightSprite;
								}
								else if (travelTypeId == (int) TransportationTypes.TRAIN) {
									transportationType = TransportationTypes.TRAIN;
									TravelTypeImage.sprite = trainSprite;
								}
								else if (travelTypeId == (int) TransportationTypes.BOAT) {
									transportationType = TransportationTypes.BOAT;
									TravelTypeImage.sprite = boatSprite;
								}
								else if (travelTypeId == (int) TransportationTypes.BUS) {
									transportationType = TransportationTypes.BUS;
									TravelTypeImage.sprite = busSprite;
								}
							}
							
							// Determine cities
							string localCityName = ticketObj["local_city_name"] + string.Empty;
							string localCountryName = ticketObj["local_country_name"] + string.Empty;
							string cityName = ticketObj["city_name"] + string.Empty;
							string countryName = ticketObj["country_name"] + string.Empty;
							
							// Replaces the requested id with the server's id; a failed parse sets
							// it to 0.
							long.TryParse(ticketObj["id"] + string.Empty, out userTicketId);
							
							long.TryParse(ticketObj["from_location_id"] + string.Empty, out originId);
							long.TryParse(ticketObj["to_location_id"] + string.Empty, out destinationId);
							
							Content.SetActive(true);
							// Substitutes [0] and [1] in the template text, using the localized
							// city and country names when they are non-empty and the plain names
							// otherwise.
							DescriptionText.text = DescriptionText.text
								.Replace("[0]", string.IsNullOrEmpty(localCityName) ? cityName : localCityName)
								.Replace("[1]", string.IsNullOrEmpty(localCountryName) ? countryName : localCountryName);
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
	
	/// <summary>
	/// Uses the ids and type stored by loadTicket; repeat clicks are filtered by TravelNowButton.
	/// </summary>
	public void StartTravelling() {
		GlobeScript.Travel(userTicketId, originId, destinationId, (int) transportationType);
	}

}
