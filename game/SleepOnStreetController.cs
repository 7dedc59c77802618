/*
 * Runs the sleep-on-the-street popup: loads the city's energy gain, robbery risk and two
 * protective items, then shows the popup, while any failed or malformed response destroys it.
 * RefreshPopup queries the same endpoint again but updates only the two item amounts. Sleep posts
 * a street sleep; when the response reports a robbery, it stores the details as results under the
 * keys RobbedPopupScript reads, then closes the popup. The sleeping flag keeps a second Sleep call
 * from posting while one is pending.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using I2.Loc;
using Prime31;
using MiniJSON;
using TMPro;

public class SleepOnStreetController : MonoBehaviour
{
	public GameObject Content;
	
	public TextMeshPro EnergyText;
	public TextMeshPro RobberyText;
	public StreetItemButton LeftItem;
	public StreetItemButton RightItem;
	private bool sleeping;
	
	void Start ()
	{
		loadSleepOnStreetData ();
	}
	
	public void RefreshPopup ()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		
		parameters.Add ("c", Player.currentCityId + "");
		WwwManager.DoPost (WwwManager.API_URL + "get_sleep_on_street_info.php", parameters, delegate(string results) {
			if (results != null) {
				var dict = (IDictionary)Json.Deserialize (results);
				if (dict.Contains ("success")) {
					bool success = (bool)dict ["success"];
					if (success) {
						// Missing or non-numeric amounts parse to 0, which StreetItemButton treats
						// as not owned.
						var data = (IDictionary)dict ["data"];
						int leftAmount;
						int.TryParse (data ["left_item_amount"] + "", out leftAmount);
						int rightAmount;
						int.TryParse (data ["right_item_amount"] + "", out rightAmount);

						LeftItem.SetItemAmount (leftAmount);
						RightItem.SetItemAmount (rightAmount);
						
					} else {
						Destroy (gameObject);
					}
				} else {
					Destroy (gameObject);
				}
			} else {
				Destroy (gameObject);
			}
		});
	}
	
	private void loadSleepOnStreetData ()
	{
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		
		parameters.Add ("c", Player.currentCityId + "");
		WwwManager.DoPost (WwwManager.API_URL + "get_sleep_on_street_info.php", parameters, delegate(string results) {
			if (results != null) {
				var dict = (IDictionary)Json.Deserialize (results);
				if (dict.Contains ("success")) {
					bool success = (bool)dict ["success"];
					if (success) {
						var data = (IDictionary)dict ["data"];
						
						int energy = 0;
						int.TryParse (data ["energy"] + "", out energy);
						int dangerLevel = 0;
						int.TryParse (data ["danger_level"] + "", out dangerLevel);
						
						EnergyText.text = "+" + energy + "%";
						// The danger level picks the localization key, so level 2 reads
						// Sleep/SLEEP_STREET_RISK_2.
						RobberyText.text = ScriptLocalization.Get ("Sleep/SLEEP_STREET_RISK_" + dangerLevel);

						long leftItemId;
						long.TryParse (data ["left_item_id"] + "", out leftItemId);
						long rightItemId;
						long.TryParse (data ["right_item_id"] + "", out rightItemId);

						int leftItemAmount;
						int.TryParse (data ["left_item_amount"] + "", out leftItemAmount);
						int rightItemAmount;
						int.TryParse (data ["right_item_amount"] + "", out rightItemAmount);

						// Unlike the other fields, these use int.Parse, so a missing or
						// non-numeric consumable flag throws before the popup is shown.
						bool consumableLeft = int.Parse (data ["left_item_consumable"] + "") == 1;
						bool consumableRight = int.Parse (data ["right_item_consumable"] + "") == 1;
						
						// The popup is revealed before the items are filled in; their images load
						// through AsyncImageScript.
						Content.SetActive(true);
						GetComponent<Popup>().AllowShow = true;
						
						LeftItem.SetItem(data["left_item_image_url"] + "", leftItemId, leftItemAmount, consumableLeft);
						RightItem.SetItem(data["right_item_image_url"] + "", rightItemId, rightItemAmount, consumableRight);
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
	
	public void Sleep ()
	{
		// Add overlaying to avoid requiring multiple sleeps
		if (sleeping)
			return;
		sleeping = true;
		
		Dictionary<string, string> parameters = new Dictionary<string, string> ();
		
		// The sleep type is sent as the fixed value 1, where the hotel popup sends its tier
		// number.
		parameters.Add ("s", 1 + "");
		parameters.Add ("c", Player.currentCityId + "");
		WwwManager.DoPost (WwwManager.API_URL + "sleep.php", parameters, delegate(string results) {
			if (results != null) {
				var dict = (IDictionary)Json.Deserialize (results);
				// Unlike the hotel request, a response without success counts as a failure instead
				// of being read directly.
				bool success = dict.Contains("success") && (bool)dict ["success"];
				if (success) {
					ParameterPassing.PutResult ("refresh_achievements", "1");

					if (WeatherScript.Instance != null) {
						WeatherScript.Instance.ResetWeatherItem ();
					}
					
					FlurryAnalytics.logEvent ("Sleep");

					// robbed must be present and numeric here, or int.Parse throws.
					bool robbed = int.Parse (dict ["robbed"] + "") == 1;
					if (robbed) {
						var robbedOf = (IDictionary)dict ["robbed_of"];
						string robbed_type = robbedOf ["type"] + "";

						ParameterPassing.PutResult ("robbed", "1");
						ParameterPassing.PutResult ("robbed_type", robbed_type);
						// Each outcome stores the fields its popup text needs: an amount for
						// coins, or a name and image URL for a lost or saved item. Other types
						// store only robbed and the type.
						if (robbed_type.Equals ("COINS")) {
							ParameterPassing.PutResult ("robbed_amount", robbedOf ["amount"] + "");
						} else if (robbed_type.Equals ("ITEM")) {
							ParameterPassing.PutResult ("robbed_item_name", robbedOf ["item_name"] + "");
							ParameterPassing.PutResult ("robbed_item_image_url", robbedOf ["item_image_url"] + "");
						} else if (robbed_type.Equals ("SAVED")) {
							ParameterPassing.PutResult ("robbed_item_name", robbedOf ["item_name"] + "");
							ParameterPassing.PutResult ("robbed_item_image_url", robbedOf ["item_image_url"] + "");
						}
					} else {
						// Currency is refreshed here only when there was no robbery; after a
						// robbery, RobbedPopupScript refreshes it once its music ends.
						CurrencyManager.Instance.Refresh (true);
					}

					// sleeping stays set after success because the popup closes.
					PopupsManager.Instance.ClosePopup (this.gameObject);

				} else {
					sleeping = false;
				}

			} else {
				sleeping = false;
			}
		});
	}
}
