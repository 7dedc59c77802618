/*
 * Drives the energy item slot. It shows the item image and either the owned count or a plus icon.
 * On upgrade it opens the buy popup when none are owned, and otherwise posts a consume request.
 * After the request, the currency data is refreshed and the parent object is told to refresh its
 * popup.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;

public class EnergyUpgradeController : MonoBehaviour 
{
	public GameObject ParentController;

	public AsyncImageScript EnergyItemImage;
	public GameObject PlusIcon;
	public GameObject AmountObject;
	public TextMeshPro AmountText;

	public long EnergyItemId;

	/// <summary>
	/// Copies the id from CurrencyManager, so it must run before UpgradeEnergy or Consume send a
	/// meaningful EnergyItemId.
	/// </summary>
	public void SetCurrentEnergyItem ()
	{
		EnergyItemImage.LoadImage(CurrencyManager.EnergyItemImageUrl);
		EnergyItemId = CurrencyManager.EnergyItemId;
		if(CurrencyManager.EnergyItems > 0)
		{
			PlusIcon.SetActive(false);
			AmountObject.SetActive(true);
			AmountText.text = CurrencyManager.EnergyItems + string.Empty;
		}
		else
		{
			AmountObject.SetActive(false);
			PlusIcon.SetActive(true);
		}

	}

	public void UpgradeEnergy ()
	{
		print (CurrencyManager.EnergyItems);
		// Counts below one, including zero, open the purchase popup for this item instead of
		// consuming.
		if(CurrencyManager.EnergyItems < 1)
		{
			BuyItemPopup.ShowBuyItemPopup(EnergyItemId, false, true);
		}
		else
		{
			Consume();
		}
	}
	
	public void Consume ()
	{
		// ARGUMENTEN
		// i : ID of the item
		Dictionary<string,string> parameters = new Dictionary<string,string> ();
		parameters.Add ("i", string.Empty + EnergyItemId);
		
		WwwManager.DoPost(WwwManager.API_URL + "consume_item.php", parameters,
		                  (string results) =>{
			
			// item_consumed is recorded only when the reply carries success set to true. The
			// refresh below runs even for a failed or missing reply, as long as a CurrencyManager
			// instance exists.
			if(results != null)
			{
				IDictionary dic = (IDictionary)MiniJSON.Json.Deserialize (results);

				int tempCode = -1;
				
				if (dic.Contains ("code"))
				{
					if (!int.TryParse (dic ["code"]+string.Empty, out tempCode)) tempCode = -1;
				}
				
				if (dic.Contains ("success") && (bool)dic ["success"])
				{
					ParameterPassing.PutResult("item_consumed", "1");
				}
            }

			if(CurrencyManager.Instance != null)
			{
				CurrencyManager.Instance.Refresh ();
				ParentController.SendMessage("RefreshPopup");
			}
			
		}, false);
	}
}
