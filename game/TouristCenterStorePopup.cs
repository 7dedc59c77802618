/*
 * Shows the tourist center store and the player's coin count. Start caches the coins, posts the
 * player's weather to get_store.php, and either renders the returned items or destroys the popup.
 * Update redraws the coin label only when the balance changes. RefreshPopup reads the purchase
 * result bundle and removes the bought item's object, using the id-to-object map that render
 * fills.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Globalization;
using MiniJSON;
using System.Linq;
using ExtensionMethods;
using System.Timers;

public class TouristCenterStorePopup : MonoBehaviour {
	public Vector3[] Positions;
	public GameObject ItemTemplate;
	public GameObject ItemsContainer;
	public GameObject ShopContainer;
	public Dictionary<long,GameObject> ItemObjects;
	public TMPro.TextMeshPro Coins;
	public long SeenCoins;
	void Start() {
		Coins.text = ""+CurrencyManager.Coins;
		// Caching the shown balance lets Update skip rewriting the text on every frame.
		SeenCoins = CurrencyManager.Coins;
		this.ItemObjects = new Dictionary<long, GameObject>();
		var wwwForm = new Dictionary<string,string>();
		wwwForm.Add("wt",(int)Player.weather+"");
		WwwManager.DoPost(WwwManager.API_URL+"get_store.php", wwwForm, delegate(string results) {
			if (results != null)
			{
				var dict_src = Json.Deserialize (results) as IDictionary;
				// The "success" key must be present, but its value is not read; only a code that
				// parses to 0 renders. A missing key, a failed parse (code -1) or a null reply
				// destroys the popup.
				if (dict_src.Contains("success")) {
					var code = -1;
					if (!int.TryParse(dict_src["code"]+"",out code)) code = -1;
					if (code == 0) {
					
						var tmpProduct =  dict_src["data"] as IList;
						StartCoroutine(render(tmpProduct));
					} else {
						Destroy(this.gameObject);
					}

				} else {
					Destroy(this.gameObject);
				}
			} else {
				Destroy(gameObject);
			}
				
		}, false);
	}
	public void Update() {
		if (SeenCoins != CurrencyManager.Coins) {
			Coins.text = ""+CurrencyManager.Coins;
			SeenCoins = CurrencyManager.Coins;
		}
	}
	public void RefreshPopup() {

		var parameterBundle = ParameterPassing.GetResultBundle ();
		if (parameterBundle != null) {
			if (parameterBundle.ContainsKey ("item_bought")) {
				if (parameterBundle ["item_bought"].Equals ("1")) {
					// The item_id must be one that render added: a bad number makes long.Parse
					// throw, and an unknown id makes the dictionary indexer throw.
					var itemId = long.Parse (parameterBundle ["item_id"]);
					if (this.ItemObjects [itemId] != null) {
                        Destroy (this.ItemObjects [itemId]);
					}
					// Resetting the flag to "0" stops a later refresh from handling the same
					// purchase again.
					ParameterPassing.PutResult ("item_bought", "0");
				}
			}
		}

	}
	IEnumerator render(IList items) {
		yield return null;
		this.ShopContainer.SetActive (true);
		for (var i = 0; i < items.Count; i++) {
			var item = items[i] as IDictionary;
			GameObject newsItem = Instantiate(ItemTemplate);
			newsItem.transform.parent = ItemsContainer.transform;
			newsItem.transform.localScale = ItemTemplate.transform.localScale;
			// Item i is placed at Positions[i], so Positions needs at least as many entries as the
			// server sends items.
			newsItem.transform.localPosition = this.Positions[i];
			var id = long.Parse(item["id"]+"");
			var image =  item["image_url"]+"";
			var isMulti = false;
			// Invariant culture makes "0.5" parse the same on locales that use a comma as the
			// decimal mark.
			var pivotX = float.Parse(item["pivot_x"]+"",NumberStyles.Any, CultureInfo.InvariantCulture);
			var pivotY = float.Parse(item["pivot_y"]+"",NumberStyles.Any, CultureInfo.InvariantCulture);

            newsItem.GetComponent<TouristCenterStoreItem>().SetData(id,image,isMulti,pivotX,pivotY);
			newsItem.SetActive(true);
			// Add throws on a repeated id, which ends the loop and leaves any later items
			// unrendered.
			this.ItemObjects.Add(id,newsItem);

		}
	}
}
