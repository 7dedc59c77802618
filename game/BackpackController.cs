/*
 * Fetches the player's backpack from the server and lays it out as a grid of item buttons. Start
 * or ReloadItems calls Load, which posts to get_user_backpack.php and fills the bags and items
 * lists. Load then passes the current bag's fill and next-bag id to the upgrade controller and
 * runs the callback that starts render. Render clones the BackpackItem template once per item and,
 * when there are more than six items, later sets up list scrolling once the popup's x position is
 * 0. The isClosing flag, set by Closing, stops both coroutines from changing the layout.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System;
using MiniJSON;

public class BackpackController : MonoBehaviour {

	public GameObject Content;
	public GameObject Tutorial;
	public GameObject ItemsContainer;
	/// <summary>
	/// Inactive template cloned for every item; ReloadItems skips it when it clears the children of
	/// ItemsContainer.
	/// </summary>
	public GameObject BackpackItem;

	public BackpackUpgradeController UpgradeBackpackObject;

	public List<Item> items;
	/// <summary>
	/// Bag ids in server order; the current bag's sort_order is read as an index into this list to
	/// pick the next bag.
	/// </summary>
	public List<long> bags;
	/// <summary>
	/// Last button placed by render; enableScrollScript derives the scroll range from its y
	/// position.
	/// </summary>
	Transform lastGameObject;
	float MaxScroll = 0f;
	bool isClosing = false;

	// Use this for initialization
	void Start () {
		PlayerPrefs.SetInt ("BACKPACK_OPENED", 1);
		bags = new List<long> ();
		items = new List<Item> ();
		GetComponent<Popup> ().AllowShow = true;
		Content.SetActive (true);
		// Rendering needs the server reply, so it is started from Load's callback and not here.
		Load (() => {StartCoroutine (render());});
		StartCoroutine (loadTutorial ());
	}

	/// <summary>
	/// Destroys every cloned button except the template, then reloads from the server and renders
	/// the grid again from scratch.
	/// </summary>
	public void ReloadItems()
	{
		// Clear old items
		for (int i = 0; i < this.ItemsContainer.transform.childCount; i++) {
			var child = this.ItemsContainer.transform.GetChild (i);
			if (child.gameObject != this.BackpackItem) {
				Destroy (child.gameObject);
			}
		}
		bags = new List<long> ();
		items = new List<Item> ();
		Load (() => {StartCoroutine (render());});
	}
		
	IEnumerator loadTutorial()
	{
		yield return Yielders.Get(1.0f);
		Tutorial.SetActive (true);
	}

	IEnumerator render()
	{
		IEnumerator itemsEnumerator = items.GetEnumerator ();

		int index = 0;
		while(itemsEnumerator.MoveNext()) {
			// If the controller is gone or closing, the remaining items are skipped, but the
			// enumerator still runs to the end.
			if (this!=null && !isClosing) {
				int xIndex = index % 4;	// position in the horizontal list
				int yIndex = index / 4; // position vertically while scrolling. +1 row after every 4 items

				Item item = (Item) itemsEnumerator.Current;
				GameObject itemButton = (GameObject)Instantiate (BackpackItem);

				// Parent it and reset position
				itemButton.transform.SetParent (this.ItemsContainer.transform, false);
				// Index 5 gives xIndex 1 and yIndex 1, so it goes to x = -5.4 + 3.6 = -1.8 and y =
				// 1.7 - 3 = -1.3.
				itemButton.transform.localPosition = new Vector3(-5.4f + 3.6f * xIndex, 1.7f - 3 * yIndex, itemButton.transform.localPosition.z);

				BackpackItem itemScript = itemButton.GetComponent<BackpackItem> ();
				itemButton.SetActive(true);

				// Set the item
				itemScript.item = item;
				// The index delays each button's image load by a further 0.1 s.
				StartCoroutine (itemScript.SetItem (index));

				lastGameObject = itemButton.transform;
				index++;
			}
		}
		// Scrolling is set up only when more than six buttons were placed.
		if(index > 6)
		{
			// Scale in the scrollview
			yield return new WaitForSeconds(0.4f);
			StartCoroutine(enableScrollScript());
		}
		yield return null;
	}

	public void Load (System.Action callback)
	{
		Dictionary<string, string> post_stuff = new Dictionary<string, string> ();

		WwwManager.DoPost (WwwManager.API_URL + "get_user_backpack.php", post_stuff, (string results) => {

			// The reply can arrive after this object was destroyed; Unity's null check then skips
			// all parsing and the callback.
			if (this != null) {

				IDictionary response = (IDictionary)Json.Deserialize (results);
				// An unparseable reply never calls the callback, so nothing is rendered.
				if (response == null) {
					return;
				}

				IDictionary dataResponse = (IDictionary)response ["data"];

				// Current Backpack
				IDictionary currentBackpack = (IDictionary)dataResponse ["backpack"];
				long bagTypeId;
				// Fields are turned into text before TryParse, so both numbers and numeric strings
				// parse; a failed parse leaves 0.
				long.TryParse("" + currentBackpack ["id"], out bagTypeId);

				int currentBackpackIndex;
				int.TryParse("" + currentBackpack ["sort_order"], out currentBackpackIndex);

				int currentBackpackOwnedSize;
				int.TryParse("" + currentBackpack ["owned_items_size"], out currentBackpackOwnedSize);

				int currentBackpackMaxSize;
				int.TryParse("" + currentBackpack ["size"], out currentBackpackMaxSize);

				string imageUrl = (string)currentBackpack ["image_url"];

				// List of bags in order
				IList bagList = (IList)dataResponse ["bags"];
				IEnumerator bagList_enumer = bagList.GetEnumerator ();
				bags.Clear ();
				while (bagList_enumer.MoveNext ()) {
					IDictionary bag = (IDictionary)bagList_enumer.Current;
					int bagId;
					int.TryParse ("" + bag ["id"], out bagId);

					bags.Add (bagId);
				}
				bool hasNextBag = false;
				long nextBagId = bagTypeId;
				// With sort_order 2 and three bags, the id at index 2 becomes the next bag; with
				// sort_order 3 there is no next bag, and nextBagId stays the current id.
				if (currentBackpackIndex < bags.Count) {
					hasNextBag = true;
					nextBagId = bags [currentBackpackIndex];
				}

				UpgradeBackpackObject.SetCurrentBackpack (imageUrl, hasNextBag, nextBagId, currentBackpackOwnedSize, currentBackpackMaxSize);

				IList itemsList = (IList)dataResponse ["items"];
				IEnumerator itemsList_enumer = itemsList.GetEnumerator ();

				items.Clear ();
				while (itemsList_enumer.MoveNext ()) {

					IDictionary itemInfo = (IDictionary)itemsList_enumer.Current;

					// Parse Values
					int itemId = 0;
					// Entries whose id does not parse are skipped entirely.
					if (int.TryParse ("" + itemInfo ["id"], out itemId)) {

						// Get the image url
						string item_url = (string)itemInfo ["image_url"];
						string item_name = (string)itemInfo ["name"];
						string item_localName = (string)itemInfo ["local_name"];
						string item_localDescription = (string)itemInfo ["local_description"];
						int item_price = System.Convert.ToInt32 (itemInfo ["sell_price"]);
						int item_amount = System.Convert.ToInt32 (itemInfo ["amount"]);

						//Item type
						bool item_isConsumable = false;
						if (itemInfo ["consumable"] != null) {
							// Only the string "1" marks an item as consumable; a missing field or
							// any other value leaves it false.
							if ((string)itemInfo ["consumable"] == "1") {
								item_isConsumable = true;
							}
						}
						string item_sceneName = null;
						if (itemInfo ["scene_name"] != null) {
							item_sceneName = (string)itemInfo ["scene_name"];
						}
						int item_energy = 0;
						int.TryParse ("" + itemInfo ["consumable_energy"], out item_energy);

						string item_type = "OTHER";
						if (itemInfo ["item_type"] != null) {
							item_type = (string)itemInfo ["item_type"];
						}

						// create a new item
						Item newItem = new Item ();
						newItem.Id = itemId;
						newItem.ImageUrl = item_url;
						newItem.Name = item_name;
						newItem.LocalName = item_localName;
						newItem.LocalDescription = item_localDescription;
						newItem.SellPrice = item_price;
						newItem.Amount = item_amount;
						newItem.IsConsumable = item_isConsumable;
						newItem.SceneName = item_sceneName;
						newItem.ConsumableEnergy = item_energy;
						newItem.ItemTypeString = item_type;

						items.Add (newItem);
					}
				}

				callback ();
			}
		});
	}

	IEnumerator enableScrollScript()
	{
		yield return Yielders.Get(0.8f);	// wait, then start sliding
		// Checks every half second until the popup's world x is exactly 0.
		while(gameObject.transform.position.x != 0f)
		{
			yield return Yielders.Get(0.5f);
		} 
		if (!isClosing) {
			// If the last button sits at y -4.3 (index 8, row 2), then -4.3 + 1.5 = -2.8, so
			// MaxScroll is 2.8 times the container's world y scale.
			MaxScroll = -((lastGameObject.localPosition.y + 1.5f) * ItemsContainer.transform.lossyScale.y);
			ListScrollScript listScrollScript = this.ItemsContainer.GetComponent<ListScrollScript> ();
			listScrollScript.MaxScroll = MaxScroll;
			listScrollScript.enabled = true;
		}
	}

	public void RefreshPopup() {
		Dictionary<string, string> resultBundle = ParameterPassing.GetResultBundle ();
		int itemBought = 0;
		if (resultBundle != null) {
			// BackpackItemPopUp sets item_bought to "1" after a successful sell or use; any other
			// value leaves the grid unchanged.
			int.TryParse (resultBundle ["item_bought"], out itemBought);
			if (itemBought == 1) {
				// Reload backpack
				ReloadItems();
			}
		}
	}

	public void SellItem(Item item)
	{
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator ();
		// The grid reloads whether or not the sale succeeded.
		item.Sell( (bool success, int code) => {
			Handheld.StopActivityIndicator();
			ReloadItems();
		});
	}

	public void ConsumeItem(Item item)
	{
		Handheld.SetActivityIndicatorStyle (AndroidActivityIndicatorStyle.Small);
		Handheld.StartActivityIndicator ();
		item.Consume ((bool success, int code) => {
			Handheld.StopActivityIndicator();
			ReloadItems();
		});
	}

	public void Closing() {
		// From here on, render places no more buttons and enableScrollScript does not enable
		// scrolling.
		isClosing = true;
		if (ItemsContainer.GetComponent<ListScrollScript> ().springJoint != null) {
			// Destroy spring otherwise it will be empty while closing
			ItemsContainer.GetComponent<ListScrollScript> ().enabled = false;
			Destroy (ItemsContainer.GetComponent<ListScrollScript> ().springJoint);
		}
	}
}
