/*
 * Opens the shop popup for one item from inside the ticket confirmation popup. When the shop popup
 * finishes, this reopens the confirmation popup and tells it when that item was bought.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class BuyTicketItemButton : MonoBehaviour {
	public TravelCenterConfirmationPopupScript Popup;
	public long ItemId;

	public void Clicked() {
		if(ItemId > 0) {
			Popup.ClosePopup();

			BuyItemPopup.Callback = () => {
				Popup.ShowPopup();
				Dictionary<string, string> bundle = ParameterPassing.GetResultBundle();
				// This counts as a purchase only if the result bundle has an item_bought key and
				// its item_id equals this button's id.
				if(bundle != null && bundle.ContainsKey("item_bought") && bundle.ContainsKey("item_id") && bundle["item_id"].Equals(ItemId + string.Empty)) {
					Popup.BoughtCard();
				}
				ParameterPassing.ClearResults();
			};

			StartCoroutine(slowShowBuyItem());
		}
	}
	
	private IEnumerator slowShowBuyItem() {
		yield return Yielders.Get(0.2f);		
		BuyItemPopup.ShowBuyItemPopup(ItemId, false, false, false);
	}
}
