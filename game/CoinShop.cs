using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using MiniJSON;

public class CoinShop
{
    public IList<CoinShopItem> coinShopItems;

    public CoinShop()
    {
        this.coinShopItems = new List<CoinShopItem>();
    }

    public void Load(Action<bool> callback)
    {
        Dictionary<string, string> query = new Dictionary<string, string>();
        WwwManager.DoPost(
            WwwManager.API_URL + "get_coin_shop.php",
            query,
            delegate (string results)
            {

                if (results != null)
                {
                    IDictionary jsonObject = (IDictionary)Json.Deserialize(results);
                    IDictionary dataObject = (IDictionary)jsonObject["data"];                  

                    IList items = (IList)dataObject["items"];

                    foreach (IDictionary o in items)
                    {
                        int id = -1;
                        // Entries whose id does not parse as an int are skipped.
                        if (Int32.TryParse(o["id"] + string.Empty, out id))
                        {
                            int coinsGained = Convert.ToInt32(o["coins_gained"]);
                            int ticketsCost = Convert.ToInt32(o["tickets_cost"]);

                            string name = (string)o["name"];                            
                            string localName = (string)o["local_name"];
                            string localTagName = (string)o["local_tag_name"];
                            string localCoinsText = (string)o["local_coins_text"];

                            CoinShopItem coinShopItem = new CoinShopItem();
                            coinShopItem.Id = id;
                            coinShopItem.Coins = coinsGained;
                            coinShopItem.TicketsCost = ticketsCost;
                            coinShopItem.Name = name;
                            coinShopItem.LocalName = localName;
                            coinShopItem.LocalTagName = localTagName;
                            coinShopItem.LocalCoinsText = localCoinsText;
                            this.addCoinShopItem(coinShopItem);

                        }
                    }

                    // Success 
                    callback(true);
                }
                else
                {
                    // Failed
                    callback(false);
                }
            },
            false);
    }

    private void addCoinShopItem(CoinShopItem coinShopItem)
    {
        this.coinShopItems.Add(coinShopItem);
    }
}
