/*
 * Holds the display parts of one coin shop entry and swaps its buy button to the controller's
 * inactive sprite once the ticket balance changes.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class CoinShopItemScript : MonoBehaviour {

	public CoinShopController Controller;
	public CoinShopItem Item;
	public TextMeshPro ItemNameText;
	public TextMeshPro ItemCostGainText;
	public SpriteRenderer ItemImage;
	public GameObject ItemBuyButton;
	public TextMeshPro ItemTicketCostText;
	public GameObject ItemTagImage;
	public TextMeshPro ItemTagText;

	private long lastSeenTickets = 0;

	void Start() {
		lastSeenTickets = CurrencyManager.Tickets;
	}

	void Update() {
		// Compares against the count taken in Start, which is not refreshed, so after any change
		// the inactive sprite is set again every frame.
		if (lastSeenTickets != CurrencyManager.Tickets) {
			ItemBuyButton.GetComponent<SpriteRenderer> ().sprite = Controller.inactiveBuyButtonSprite;
		}
	}
}
