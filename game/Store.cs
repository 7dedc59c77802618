/*
 * Holds the store catalogue in four lists (recommended, popular, premium and all items), which
 * Load fills. Load posts the player's weather to get_store.php, and also an it flag when
 * MENU_BACKPACK is unset. It then parses the JSON reply with MiniJSON and turns each entry into an
 * Item through getStoreItem. The callback gets true once all four lists are filled, or false when
 * no reply arrives. A second Load appends to the existing lists instead of replacing them.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Store
{
    public List<Item> itemsRecommended;
    public List<Item> itemsPopular;
    public List<Item> itemsPremium;
    public List<Item> items;

    public Store()
    {
        this.itemsRecommended = new List<Item>();
        this.itemsPopular = new List<Item>();
        this.itemsPremium = new List<Item>();
        this.items = new List<Item>();
    }

    public void addRecommendedItem(Item item)
    {
        this.itemsRecommended.Add(item);
    }

    public void addPopularItem(Item item)
    {
        this.itemsPopular.Add(item);
    }

    public void addPremiumItem(Item item)
    {
        this.itemsPremium.Add(item);
    }

    public void addItem(Item item)
    {
        this.items.Add(item);
    }

    public void Load(System.Action<bool> callback)
    {
        var postData = new Dictionary<string, string>();

        // The weather enum is sent as its integer value, written as a string.
        postData.Add("weather", ((int)Player.weather) + string.Empty);

        // The it flag is sent only while the MENU_BACKPACK preference is 0 or missing.
        if (PlayerPrefs.GetInt("MENU_BACKPACK", 0) == 0)
        {
            postData.Add("it", "1");
        }

        WwwManager.DoPost(WwwManager.API_URL + "get_store.php", postData, results =>
        {
            if (results != null)
            {
                // The reply is expected to be a JSON object whose data object holds the arrays
                // items_recommended, items_popular, items_premium and items.
                var dictionaryResult = (IDictionary)MiniJSON.Json.Deserialize(results);

                var dataObject = (IDictionary)dictionaryResult["data"];
                var itemsRecommendedArray = (IList)dataObject["items_recommended"];
                foreach (IDictionary itemObject in itemsRecommendedArray)
                {
                    // getStoreItem returns null for an entry without a numeric id, and that null
                    // is added to the list like any other result.
                    Item storeItem = this.getStoreItem(itemObject);
                    this.addRecommendedItem(storeItem);
                }
                var itemsPopularArray = (IList)dataObject["items_popular"];
                foreach (IDictionary itemObject in itemsPopularArray)
                {
                    Item storeItem = this.getStoreItem(itemObject);
                    this.addPopularItem(storeItem);
                }
                var itemsPremiumArray = (IList)dataObject["items_premium"];
                foreach (IDictionary itemObject in itemsPremiumArray)
                {
                    Item storeItem = this.getStoreItem(itemObject);
                    this.addPremiumItem(storeItem);
                }
                var itemsArray = (IList)dataObject["items"];
                foreach (IDictionary itemObject in itemsArray)
                {
                    Item storeItem = this.getStoreItem(itemObject);
                    this.addItem(storeItem);
                }

                // The callback runs only after all four arrays have been processed.
                callback(true);
            }
            else
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Builds an Item from one JSON entry, or returns null when id does not parse as an integer.
    /// Because the value is concatenated to a string first, both "12" and 12 parse.
    /// </summary>
    private Item getStoreItem(IDictionary itemObject)
    {
        int itemId = 0;
        if (int.TryParse(itemObject["id"] + string.Empty, out itemId))
        {
            string image_url = (string)itemObject["image_url"];
            string name = (string)itemObject["name"];
            string local_name = (string)itemObject["local_name"];
            string local_description = (string)itemObject["local_description"];
            // The prices go through Convert.ToInt32, which accepts either a JSON number or a
            // numeric string.
            int coins_price = System.Convert.ToInt32(itemObject["coins_price"]);
            int sell_price = System.Convert.ToInt32(itemObject["sell_price"]);
            int amount = 1;
            // Amount stays 1 when the key is absent or null.
            if (itemObject["amount"] != null)
            {
                amount = System.Convert.ToInt32(itemObject["amount"]);
            }
            bool isConsumable = false;
            // An item is consumable only when consumable is the string "1"; any other value, or a
            // missing key, leaves it false.
            if (itemObject["consumable"] != null && (string)itemObject["consumable"] == "1")
            {
                isConsumable = true;
            }
            string sceneName = null;
            if (itemObject["scene_name"] != null)
            {
                sceneName = (string)itemObject["scene_name"];
            }
            int consumableEnergy = 0;
            if (itemObject["consumable_energy"] != null)
            {
                consumableEnergy = System.Convert.ToInt32(itemObject["consumable_energy"]);
            }
            // Item type falls back to OTHER when the reply omits it.
            string itemTypeString = "OTHER";
            if (itemObject["item_type"] != null)
            {
                itemTypeString = (string)itemObject["item_type"];
            }

            Item item = new Item()
            {
                Id = itemId,
                ImageUrl = image_url,
                Name = name,
                LocalName = local_name,
                LocalDescription = local_description,
                CoinsPrice = coins_price,
                SellPrice = sell_price,
                Amount = amount,
                IsConsumable = isConsumable,
                SceneName = sceneName,
                ConsumableEnergy = consumableEnergy,
                ItemTypeString = itemTypeString
            };

            return item;
        }
        return null;
    }


}
