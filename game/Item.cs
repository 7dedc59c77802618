using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;

// A backpack or store item, and the server calls that buy, sell, consume and grant items.
public class Item
{
	public int Id { get; set; }
	public string ImageUrl { get; set; }
	public string Name { get; set; }
	public string LocalName { get; set; }
	public string LocalDescription { get; set; }
	public string SceneName { get; set; }
	public string ItemTypeString { get; set; }
	public int CoinsPrice { get; set; }
	public int SellPrice { get; set; }
	public int Amount { get; set; }
	public int ConsumableEnergy { get; set; }
	public bool IsConsumable { get; set; }

	// The downloaded image, kept so later views reuse it
	public Sprite ImageSprite { get; set; }

	// Icon of the item's type, e.g. GlobalResources/All/ItemTypes/OTHER
	public Sprite GetItemTypeSprite()
	{
		return Resources.Load<Sprite>("GlobalResources/All/ItemTypes/" + ItemTypeString);
	}

	public void Sell(Action<bool, int> callback)
	{
		post("sell_item.php", Id, null, callback);
	}

	public void Consume(Action<bool, int> callback)
	{
		post("consume_item.php", Id, null, callback);
	}

	// Code 0 = bought, 1 = backpack full, 2 = not enough coins
	public static void Buy(long itemId, Action<bool, int> callback, bool autoConsume = false)
	{
		post("buy_item.php", itemId, autoConsume ? "1" : "0", callback);
	}

	// Gives the item for free (a reward)
	public static void Grant(long itemId, Action<bool> callback)
	{
		post("grant_item.php", itemId, null, (success, code) => {
			if (callback != null)
			{
				callback(success);
			}
		});
	}

	// Posts {i, ac} and answers the reply's success and code; a failed request gives (false, -1)
	static void post(string script, long itemId, string autoConsume, Action<bool, int> callback)
	{
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("i", itemId + string.Empty);
		if (autoConsume != null)
		{
			parameters.Add("ac", autoConsume);
		}
		WwwManager.DoPost(WwwManager.API_URL + script, parameters, (string results) => {
			bool success = false;
			int code = -1;
			IDictionary response = results != null ? Json.Deserialize(results) as IDictionary : null;
			if (response != null)
			{
				success = response.Contains("success") && true.Equals(response["success"]);
				if (response.Contains("code"))
				{
					if (!int.TryParse(response["code"] + string.Empty, out code)) code = -1;
				}
			}
			if (callback != null)
			{
				callback(success, code);
			}
		});
	}
}
