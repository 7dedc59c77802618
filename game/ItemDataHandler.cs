/*
 * Loads the item catalogue from the server into a static dictionary keyed by item id and answers
 * lookups from it. initiate posts an empty request and rebuilds the dictionary in the callback
 * from the JSON "items" list. getData returns null until that callback has run, so lookups only
 * work once the load has finished. doForce reloads even when data is already present.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;
using I2.Loc;
using Security;

public static class ItemDataHandler{
	
	public static Dictionary<string, ItemData> itemData = null;
	
	public static void initiate(bool doForce = false){
		if(itemData == null || doForce){
			Dictionary<string, string> parameters = new Dictionary<string, string> ();
			WwwManager.DoPost (WwwManager.API_URL + "get_item_data.php", parameters, (string results) => {
				// The dictionary is replaced before the error check, so an error response leaves
				// an empty, non-null table, and later lookups log a missing item rather than an
				// unloaded table.
				itemData = new Dictionary<string, ItemData>();
				string SET = results;
				IDictionary dict = (IDictionary)Json.Deserialize(SET);
				if((IDictionary)dict["error"] != null){
					Debug.Log("ERROR: In ItemDataHandler.initiate, error was casted: " + (IDictionary)dict["error"]);
					return;
				}
				IList items = (IList)dict["items"];
			
				foreach(IDictionary item in items){
					string itemId = (string)item["id"];
					ItemData data = new ItemData();
					// Dictionary.Add throws on a repeated id, which ends the loop and leaves the
					// rest of the list unloaded.
					itemData.Add(itemId, data);
					data.id = (string)item["id"];
					data.itemType = (string)item["item_type"];
					// Flags arrive as strings; only "1" counts as true, and anything else, null
					// included, gives false.
					if((string)item["consumable"] == "1"){
						data.isConsumable = true;
					}else{
						data.isConsumable = false;
					}
					data.sceneName = (string)item["scene_name"];
					if((string)item["is_enabled"] == "1"){
						data.isEnabled = true;
					}else{
						data.isEnabled = false;
					}
					data.name = (string)item["name"];
					data.imageUrl = (string)item["image_url"];
					// Convert.ToInt32 accepts numeric strings or JSON numbers and turns a null
					// field into 0, while non-numeric text throws.
					data.backpackSize = Convert.ToInt32(item["backpack_size"]);
					data.coinsPrice = Convert.ToInt32(item["coins_price"]);
					data.sellPrice = Convert.ToInt32(item["sell_price"]);
					data.consumableEnergy = Convert.ToInt32(item["consumable_energy"]);
					data.maxEnergyIncrease = Convert.ToInt32(item["max_energy_increase"]);
					data.sunChange = Convert.ToInt32(item["sun_change"]);
					data.cloudChange = Convert.ToInt32(item["cloud_change"]);
					data.rainChange = Convert.ToInt32(item["rain_change"]);
					data.snowChange = Convert.ToInt32(item["snow_change"]);
					data.robberyFactor = Convert.ToInt32(item["robbery_factor"]);
					data.travelDiscountFlight = Convert.ToInt32(item["travel_discount_flight"]);
					data.travelDiscountTrain = Convert.ToInt32(item["travel_discount_train"]);
					data.travelDiscountBoat = Convert.ToInt32(item["travel_discount_boat"]);
					data.travelDiscountBus = Convert.ToInt32(item["travel_discount_bus"]);
					data.earningsFactor = Convert.ToInt32(item["earnings_factor"]);
					data.luckFactor = Convert.ToInt32(item["luck_factor"]);
				}
			}, false);
		}
	}
	public static ItemData getData(string dataName){
		if(itemData == null){
			Debug.Log("Error: Have not loaded item data into game when getData was called");
			return null;
		}
		ItemData data;
		// For a missing id, TryGetValue leaves data null, so the method logs and returns null.
		if(!itemData.TryGetValue(dataName, out data) || data == null){
			Debug.Log("Error: No item data with name: "+dataName);
		}
		return data;
	}
}
