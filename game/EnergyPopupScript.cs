/*
 * Loads the player's energy popup data from the server, then fills the forecast slots, the three
 * weather protection buttons and the max-energy item buttons from the reply. Loading starts in
 * Start. The only work happens in the reply callback, which fills the forecast slots first, then
 * the weather buttons, then the max-energy buttons, and finally reveals the content and progress
 * bar. A null reply, or one whose "success" is missing or false, destroys the popup object
 * instead. RefreshPopup reruns the same load when the result bundle holds an "item_bought" entry.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using UnityEngine;

/// <summary>
/// Energy Popup script.
/// </summary>
public class EnergyPopupScript : MonoBehaviour {
	
	public GameObject Content;
	public GameObject CloudForecast;
	public GameObject SunForecast;
	public GameObject RainForecast;
	public GameObject SnowForecast;
	/// <summary>
	/// Slot i holds the icon for forecast entry i; entries past the array length are skipped.
	/// </summary>
	public GameObject[] WeatherForecasts;
	
	/// <summary>
	/// Buttons are matched to "max_items" by position; items beyond the array length are ignored
	/// and do not count toward either energy total.
	/// </summary>
	public EnergyPopupItemButton[] MaxEnergyItemButtons;

	public EnergyPopupItemButton SunEnergyItemButton;
	public TMPro.TextMeshPro     SunText;

	public EnergyPopupItemButton RainEnergyItemButton;
	public TMPro.TextMeshPro     RainText;

	public EnergyPopupItemButton SnowEnergyItemButton;
	public TMPro.TextMeshPro     SnowText;

	public GameObject ProgressBarContainer;
	public GameObject ProgressBar;
	public TMPro.TextMeshPro ProgressBarText;
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start()
	{
		this.loadPopup();
	}

	/// <summary>
	/// Refreshes the popup.
	/// </summary>
	private void RefreshPopup()
	{
		var result = ParameterPassing.GetResultBundle();
		if (result != null && result.ContainsKey("item_bought"))
		{
			// Results are cleared before reloading so the same "item_bought" entry does not
			// trigger another reload on a later check.
			ParameterPassing.ClearResults();
			this.loadPopup();
		}
	}

	/// <summary>
	/// Loads the popup.
	/// </summary>
	private void loadPopup()
	{
		// No post parameters are sent.
		WwwManager.DoPost(WwwManager.API_URL + "get_energy_popup.php", null, delegate(string results) {
			
			if (results != null)
			{
				var jsonData         = Json.Deserialize(results) as IDictionary;

				// A reply without "success", or with it false, destroys the popup rather than
				// showing partial content.
				if (jsonData.Contains("success") && (bool)jsonData["success"])
				{
					var data     = jsonData["data"]          as IDictionary;
					var forecast = data["weathers"]		     as IList;


					for (int i = 0; i < forecast.Count; i++)
					{
						// Concatenating with string.Empty turns the JSON value into a string; a
						// null entry becomes empty and matches no weather code.
						var weatherCode = forecast[i] + string.Empty;

						GameObject energyPrefab = null;

						if (weatherCode.Equals("cloud"))
						{
							energyPrefab = CloudForecast;
						}
						else if (weatherCode.Equals("sun"))
						{
							energyPrefab = SunForecast;
						}
						else if (weatherCode.Equals("rain"))
						{
							energyPrefab = RainForecast;
						}
						else if (weatherCode.Equals("snow"))
						{
							energyPrefab = SnowForecast;
						}

						// A slot that already has a child is left alone, so reloading the popup
						// does not stack a second icon on the same slot.
						if (energyPrefab != null && WeatherForecasts.Length > i && WeatherForecasts[i].transform.childCount == 0)
						{
							energyPrefab = Instantiate(energyPrefab) as GameObject;
							energyPrefab.transform.parent        = WeatherForecasts[i].transform;
							energyPrefab.transform.localScale    = Vector3.one;
							energyPrefab.transform.localPosition = new Vector3(0, 0, -0.1f);
						}
					}
					
					// Weather items
					var weatherItems 	= data["weather_items"]   as IList;

					for (int i = 0; i < weatherItems.Count; i++)
					{
						var item = weatherItems[i] as IDictionary;

						if (item != null)
						{
							var id 		    = long.Parse(item["id"]              + string.Empty);
							var imageURL	= item["image_url"]			         + string.Empty;
							// Only a value of exactly 1 counts as owned; a non-numeric value makes
							// int.Parse throw.
							var hasItem     = int.Parse(item["has_item"]         + string.Empty) == 1;

							// The item id picks the button: 3 is rain, 17 is sun, 15 is snow, and
							// any other id is ignored.
							if (id == 3)
							{
								RainEnergyItemButton.SetItem(imageURL, id, hasItem);
								RainText.text = I2.Loc.ScriptLocalization.Get(hasItem ? "Energy popup/ENERGY_POPUP_WEATHER_RAIN_PROTECTED" : "Energy popup/ENERGY_POPUP_WEATHER_RAIN");
							} 
							else if(id == 17)
							{
								SunEnergyItemButton.SetItem(imageURL, id, hasItem);
								SunText.text = I2.Loc.ScriptLocalization.Get(hasItem ? "Energy popup/ENERGY_POPUP_WEATHER_SUN_PROTECTED" : "Energy popup/ENERGY_POPUP_WEATHER_SUN");
							}
							else if(id == 15)
							{
								SnowEnergyItemButton.SetItem(imageURL, id, hasItem);
								SnowText.text = I2.Loc.ScriptLocalization.Get(hasItem ? "Energy popup/ENERGY_POPUP_WEATHER_SNOW_PROTECTED" : "Energy popup/ENERGY_POPUP_WEATHER_SNOW");
							}
						}
					}


					var maxItems = data["max_items"] as IList;

					// increment sums the increases of owned items, while maxIncrement sums every
					// item that has a button.
					int increment     = 0;
					int maxIncrement  = 0;

					for (int i = 0; i < maxItems.Count; i++)
					{
						var item = maxItems[i] as IDictionary;
						if (item != null && MaxEnergyItemButtons.Length > i)
						{
							var energyButton = MaxEnergyItemButtons[i];

							var id 		         = long.Parse(item["id"]              + string.Empty);
							var imageURL		 = item["image_url"]			      + string.Empty;
							var hasItem          = int.Parse(item["has_item"]         + string.Empty) == 1;
							var maxEnergyIncrease= int.Parse(item["max_energy_increase"] + string.Empty);

							// For items giving 10, 20 and 30 with the first two owned, increment
							// ends at 30 and maxIncrement at 60.
							maxIncrement += maxEnergyIncrease;
							if (hasItem)
							{
								increment += maxEnergyIncrease;
							}

							energyButton.SetItem(imageURL, id, hasItem);
						}
					}

					// Showing is allowed only after all buttons are filled, so the popup never
					// appears with empty slots.
					GetComponentInParent<Popup>().AllowShow = true;
					Content.SetActive(true);

					// With nothing owned, the bar container stays as it was and no scale tween
					// runs.
					if (increment > 0)
					{
						ProgressBarContainer.SetActive(true);
						// The owned fraction maps onto a Y scale between 0.001 and 13.8, eased
						// over one second; 30 of 60 gives 0.5 and a scale of about 6.9.
						LeanTween.scaleY(this.ProgressBar, Mathf.Lerp(0.001f, 13.8f, (float) increment / (float)maxIncrement), 1f).setEase(LeanTweenType.easeInOutSine);
					}
					
					// The text is set even when nothing is owned: [0] becomes the owned total and
					// [1] the full total.
					ProgressBarText.text = I2.Loc.ScriptLocalization.Get("Energy popup/ENERGY_POPUP_MAX_ENERGY_INCREASE_TEXT").Replace("[0]", increment + string.Empty).Replace("[1]", maxIncrement + string.Empty);

				}
				else
				{
					Destroy(this.gameObject);
				}
			}
			else
			{
				Destroy(this.gameObject);
			}
			
		}, false);	
	}
}
