using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using TMPro;
using UnityEngine;

// Popup offering to unlock a locked city for its price in tickets.
public class UnlockCityPopup : MonoBehaviour
{
	public long LocationId;
	public string LocationName;
	public int Price;

	public TextMeshPro NameText;
	public TextMeshPro PriceText;

	public static void ShowUnlockPopup(long locationId, string name, int price)
	{
		ParameterPassing.PutParameter("unlock_location_id", locationId + string.Empty);
		ParameterPassing.PutParameter("unlock_location_name", name);
		ParameterPassing.PutParameter("unlock_price", price + string.Empty);

		PopupsManager.Instance.ShowPopup("UnlockCityPopup", true, true);
	}

	void Awake()
	{
		Dictionary<string, string> parameters = ParameterPassing.GetParameterBundle();
		// Without a location there is nothing to unlock
		if (parameters == null || !parameters.ContainsKey("unlock_location_id") || !long.TryParse(parameters["unlock_location_id"], out LocationId))
		{
			Destroy(gameObject);
			return;
		}
		LocationName = parameters["unlock_location_name"];
		int.TryParse(parameters["unlock_price"], out Price);
	}

	void Start()
	{
		NameText.text = LocationName;
		PriceText.text = Price + string.Empty;
	}

	// With too few tickets the ticket shop offers the missing amount; otherwise the server unlocks the city
	// and the city shows it as unlocked once the popups are closed.
	public void Unlock()
	{
		if (Price > CurrencyManager.Tickets)
		{
			CurrencyManager.ShowInsufficientTicketsPopUp(Price - CurrencyManager.Tickets);
			return;
		}

		var data = new Dictionary<string, string>();
		data.Add("c", LocationId + string.Empty);
		WwwManager.DoPost(WwwManager.API_URL + "unlock_location.php", data, (string results) =>
		{
			if (results == null)
			{
				return;
			}
			IDictionary result = (IDictionary)Json.Deserialize(results);
			if (result.Contains("success") && (bool)result["success"] && result["code"] + string.Empty == "0")
			{
				IDictionary location = (IDictionary)result["data"];
				ParameterPassing.PutResult("location_unlocked", "1");
				ParameterPassing.PutResult("location_unlocked_id", LocationId + string.Empty);
				ParameterPassing.PutResult("location_unlocked_name", LocationName);
				ParameterPassing.PutResult("location_unlocked_stars_required", location["stars_required"] + string.Empty);
				ParameterPassing.PutResult("refresh_currency", "1");
				PopupsManager.Instance.ClosePopup(gameObject);
			}
		}, false);
	}
}
