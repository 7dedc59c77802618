/*
 * Shows one item's details and sends sell or use requests for it. ShowBackpackItemPopup passes the
 * item id through ParameterPassing before showing the popup. Awake reads the id back and destroys
 * the popup if it is missing or not a number. Start then posts to get_item_info.php and fills the
 * texts, buttons and item image, destroying the popup on any failed reply. Sell and Consume post
 * the id, store item_bought as 1 on success, close the popup and refresh the currency.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using UnityEngine.Purchasing;
using UnityEngine.UI;

using MiniJSON;
using TMPro;

public class BackpackItemPopUp : MonoBehaviour {

	public long ItemId;
	public bool Consumable;
	public Item item;

	public TextMeshPro ItemNameText;
	public TextMeshPro ItemDescriptionText;
	public GameObject UseButton;
	public GameObject SellButton;
	public GameObject LoadingContainer;

	public TextMeshPro ItemPriceText;
	public TextMeshPro UseText;
	public TextMeshPro EnergyAmountText;
	public GameObject EnergyAmountContainer;

	public StreetItemButton ItemContainer;

	/// <summary>
	/// Popup to open after a successful use; a missing scene_name becomes an empty string, which
	/// opens nothing.
	/// </summary>
	public string SceneName;

	/// <summary>
	/// Filled by loadItem; a zero or unparseable price does not activate the sell button.
	/// </summary>
	int sellPrice;

	public static void ShowBackpackItemPopup(long itemId) 
	{
		// The id must be stored before ShowPopup, because the new popup's Awake reads it from the
		// parameter bundle.
		ParameterPassing.PutParameter ("item_id", "" + itemId);
		PopupsManager.Instance.ShowPopup ("BackpackItemPopup", true, true);
	}

	void Awake()
	{
		Dictionary<string, string> parameters = ParameterPassing.GetParameterBundle ();
		if (parameters != null && parameters.ContainsKey ("item_id")) {
			if (!long.TryParse (parameters ["item_id"], out ItemId)) {
				Destroy (gameObject);
			}
		} else {
			Destroy (gameObject);
		}
	}

	// Use this for initialization
	void Start () {
		loadItem ();
	}

	void loadItem() {
		ShowLoading ();
		Dictionary<string, string> post_stuff = new Dictionary<string, string> ();
		post_stuff.Add ("i", "" + ItemId);
		string PHPFile = "get_item_info.php";
		WwwManager.DoPost (WwwManager.API_URL + PHPFile, post_stuff, (string results) => {

			if (results != null) {
				IDictionary resultResponse = (IDictionary)Json.Deserialize (results);
				if (resultResponse.Contains ("success")) {
					bool success = (bool)resultResponse ["success"];
					if (success) {
						IDictionary data = (IDictionary)resultResponse ["data"];

						string itemImageUrl = "" + data ["image_url"];
						string itemName = "" + data ["name"];
						string itemDescription = "" + data ["description"];

						SceneName = "" + data ["scene_name"];

						int itemAmount = 0;
						int.TryParse ("" + data ["user_amount"], out itemAmount);

						int.TryParse ("" + data ["sell_price"], out sellPrice);

						//Check if it's a consumable 
						Consumable = int.Parse ("" + data ["consumable"]) == 1;

						ItemNameText.text = itemName;
						ItemDescriptionText.text = itemDescription;
						ItemPriceText.text = "" + sellPrice;

						if (Consumable) {
							UseButton.SetActive (true);

							// Get energy amount
							int energyAmount = int.Parse ("" + data ["consumable_energy"]);
							// With no energy value, the energy container is hidden and the use
							// label is moved to x 0.
							if (energyAmount > 0) {
								EnergyAmountText.text = "" + energyAmount;
							} else {
								EnergyAmountContainer.SetActive(false);
								UseText.transform.localPosition = new Vector3(0.0f, UseText.transform.localPosition.y, UseText.transform.localPosition.z);
							}
							UseButton.SetActive (true);

						} else {
							UseButton.SetActive (false);
							// For items that cannot be used, the sell button is moved to where the
							// hidden use button was.
							SellButton.transform.localPosition = UseButton.transform.localPosition;
						}
						if (sellPrice > 0) {	// Only show sell option if you can actually sell it, some items cannot be sold
							SellButton.SetActive (true);
						}

						// Load item image
						ItemContainer.SetItem(itemImageUrl, ItemId, itemAmount, Consumable);

						HideLoading ();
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

	public void HideLoading()
	{
		LoadingContainer.SetActive (false);
	}

	public void ShowLoading()
	{
		LoadingContainer.SetActive (true);
	}

	public void Sell() {

		Dictionary<string, string> post_stuff = new Dictionary<string, string> ();
		post_stuff.Add ("i",  "" + ItemId);
		WwwManager.DoPost (WwwManager.API_URL + "sell_item.php", post_stuff, (string results) => {

			if (results != null) {
				IDictionary response = (IDictionary)Json.Deserialize (results);
				int code = -1;
				if(response.Contains("code")) {
					if (!int.TryParse("" + response["code"], out code)) code = -1;
				}
				// The popup closes in every case; only a success also records item_bought for the
				// backpack to reload.
				if (response.Contains ("success") && (bool)response ["success"] == true) {
					ParameterPassing.PutResult ("item_bought", "1");
					this.GetComponent<Popup> ().Close ();
				}
				else {
					this.GetComponent<Popup> ().Close ();
				}
			} else {
				this.GetComponent<Popup> ().Close ();
			}

			// refresh the coins on the map
			if (CurrencyManager.Instance != null) {
				CurrencyManager.Instance.Refresh (true);
			}
		});
	}

	public void Consume() {

		Dictionary<string, string> post_stuff = new Dictionary<string, string> ();
		post_stuff.Add ("i",  "" + ItemId);

		WwwManager.DoPost (WwwManager.API_URL + "consume_item.php", post_stuff, (string results) => {
			if (results != null) {
				IDictionary response = (IDictionary)Json.Deserialize (results);
				int code = -1;
				if(response.Contains("code")) {
					if (!int.TryParse("" + response["code"], out code)) code = -1;
				}

				if (response.Contains ("success") && (bool)response ["success"] == true) {
					ParameterPassing.PutResult ("item_bought", "1");

					// Open the corresponding popup if there is any
					if (!string.IsNullOrEmpty(SceneName)) {
						PopupsManager.Instance.ShowPopup(SceneName, true, true);
						StartCoroutine(slowDestroy());
					} else {
						this.GetComponent<Popup> ().Close ();
					}
				}
				else {
					this.GetComponent<Popup> ().Close ();
				}
			} else {
				this.GetComponent<Popup> ().Close ();
			}

			// refresh the coins on the map
			if (CurrencyManager.Instance != null) {
				CurrencyManager.Instance.Refresh (true);
			}
		});
	}

	IEnumerator slowDestroy()
	{
		yield return Yielders.Get(2.0f);
		Destroy (gameObject);
	}
}
