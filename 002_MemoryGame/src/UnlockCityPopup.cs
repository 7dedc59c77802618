using System.Collections.Generic;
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
}
