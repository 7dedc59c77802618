/*
 * Fetches the hotel room offers for the player's current city, fills the price and energy labels
 * of three room tiers, and only then reveals the popup. Any failed or malformed response destroys
 * the popup instead. SleepInHotelButton instances call Sleep with their tier, which posts the
 * choice and then either closes the popup or shows the not-enough-coins popup. The sleeping flag
 * is shared between calls so that only one sleep request is pending at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Prime31;
using MiniJSON;
using TMPro;

public class HotelPopUpController : MonoBehaviour
{
	public GameObject Content;
	public TextMeshPro Room1StarPrice;
	public TextMeshPro Room1StarEnergy;
	public TextMeshPro Room3StarsPrice;
	public TextMeshPro Room3StarsEnergy;
	public TextMeshPro Room5StarsPrice;
	public TextMeshPro Room5StarsEnergy;
	/// <summary>
	/// Set while a sleep request is in flight; cleared on a failed response or on code 1 so the
	/// player can try again.
	/// </summary>
	private bool sleeping;

	void Start ()
	{
		loadHotelData ();
	}
	
	private void loadHotelData ()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		
		parameters.Add ("c", Player.currentCityId + "");
		WwwManager.DoPost (WwwManager.API_URL + "get_hotel_info.php", parameters, delegate(string results) {
			if (results != null) {
				var dict = (IDictionary)Json.Deserialize (results);
				if (dict.Contains ("success")) {
					bool success = (bool)dict ["success"];
					if (success) {
						var data = (IList)dict ["data"];
						for (int i = 0; i < data.Count; i ++) {
							var room = (IDictionary)data[i];
							int id;
							// Rooms whose id is not a number are skipped; ids matching none of the
							// three tiers are parsed but change no label.
							if (int.TryParse(room["id"] + "", out id)) {
								SleepTypes type = (SleepTypes)id;
								int energy = int.Parse (room ["energy"] + "");
								int price = int.Parse (room ["price"] + "");

								if (type == SleepTypes.Hotel1Star) {
									// Energy is shown as a percentage, so 40 becomes "40%".
									Room1StarEnergy.text = energy + "%";
									Room1StarPrice.text = price + "";
								} else if (type == SleepTypes.Hotel3Star) {
									Room3StarsEnergy.text = energy + "%";
									Room3StarsPrice.text = price + "";
								} else if (type == SleepTypes.Hotel5Star) {
									Room5StarsEnergy.text = energy + "%";
									Room5StarsPrice.text = price + "";
								}

							}
						}
						// Revealed only after the loop, so the player never sees the labels'
						// default values.
						Content.SetActive(true);
						GetComponent<Popup>().AllowShow = true;
					} else {
						Destroy(gameObject);
					}
				} else {
					Destroy(gameObject);
				}
			} else {
				Destroy(gameObject);
			}
		});
	}
	
	public void Sleep (SleepTypes type)
	{
		// Add overlaying to avoid requiring multiple sleeps
		if (sleeping)
			return;
		sleeping = true;

		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		
		parameters.Add ("s", (int) type + "");
		parameters.Add ("c", Player.currentCityId + "");
		WwwManager.DoPost (WwwManager.API_URL + "sleep.php", parameters, delegate(string results) {
			if (results != null) {
				var dict = (IDictionary)Json.Deserialize (results);
				bool success = (bool)dict ["success"];
				if (success) {
					int code = -1;
					if (!int.TryParse (dict ["code"] + "", out code)) code = -1;

					// Code 0 means the sleep went through: achievements are flagged for refresh,
					// the weather item is reset, currency is reloaded and the popup is closed,
					// which is why sleeping is left set.
					if (code == 0) {
						ParameterPassing.PutResult ("refresh_achievements", "1");

						if (WeatherScript.Instance != null) {
							WeatherScript.Instance.ResetWeatherItem ();
						}
						
						FlurryAnalytics.logEvent ("Sleep");
						CurrencyManager.Instance.Refresh (true);
						PopupsManager.Instance.ClosePopup (this.gameObject);
					} else if (code == 1) {
						sleeping = false;

						int amount = 0;
						// If amount does not parse it stays 0, and the popup is shown with 0.
						int.TryParse (dict ["amount"] + "", out amount);
						CurrencyManager.ShowInsufficientCoinsPopUp (amount);
					}

				} else {
					sleeping = false;
				}

			}
		});
	}
}
