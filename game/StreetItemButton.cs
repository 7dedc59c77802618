/*
 * Shows one protective item in the street-sleep popup in one of three states: a buy symbol when
 * none is owned, a bought marker for an owned non-consumable, or a count for an owned consumable.
 * SetItem sets the initial state, and SetItemAmount animates the move out of the buy state when an
 * amount goes from zero to positive.
 */
using UnityEngine;
using TMPro;

public class StreetItemButton : MonoBehaviour
{
	
	public AsyncImageScript ImageScript;
	public long ItemId;
	public int Amount;
	public bool Consumable;

	public GameObject BuySymbol;
	public GameObject BoughtSymbol;
	public GameObject AmountSymbol;
	
	public TextMeshPro AmountText;

	public SpriteRenderer OwnedButtonBackground;
	public SpriteRenderer ButtonBackground;
	public SpriteRenderer Button;

	public void SetItem (string imageUrl, long itemId, int amount, bool consumable = true)
	{
		ItemId = itemId;
		Amount = amount;
		Consumable = consumable;

		ImageScript.LoadImage (imageUrl);
		
		if (Amount > 0) {
			if (!Consumable) {
			
				BoughtSymbol.SetActive (true);
				// The background swap happens only when an owned background is assigned.
				if (OwnedButtonBackground != null) {
					ButtonBackground.enabled = false;
					Button.enabled = false;
					OwnedButtonBackground.enabled = true;
				}
				
			} else {
				
				AmountSymbol.SetActive (true);
				AmountText.text = "" + Amount;
				
			}
		} else {
			BuySymbol.SetActive (true);
		}
	}
	
	public void SetItemAmount (int amount)
	{
		int oldAmount = this.Amount;
		this.Amount = amount;
		
		// Going from 0 to 1 closes the buy symbol's animation and shows the marker or the count,
		// depending on the item type.
		if (Amount == 1 && oldAmount == 0) {
			BuySymbol.GetComponent<Animator> ().SetBool ("close", true);
			if (!Consumable) {
				BoughtSymbol.SetActive (true);
				if (OwnedButtonBackground != null) {
					ButtonBackground.enabled = false;
					Button.enabled = false;
					OwnedButtonBackground.enabled = true;
				}
			} else {
				AmountText.text = "" + Amount;
				AmountSymbol.SetActive (true);
			}
		} else if (Amount > 0 && oldAmount == 0) {
			// A jump from 0 to more than 1 shows the count whether or not the item is consumable.
			BuySymbol.GetComponent<Animator> ().SetBool ("close", true);
			AmountText.text = "" + Amount;
			AmountSymbol.SetActive (true);
		} else if (Amount > 0 && oldAmount > 0) {
			AmountText.text = "" + Amount;
		}
	}
	
	private void Clicked ()
	{
		// Owned non-consumables ignore clicks; every other item opens the buy popup.
		if (Amount == 0 || Consumable) {
			BuyItemPopup.ShowBuyItemPopup (this.ItemId, Consumable);
		}
	}
}
