/*
 * Loads the ticket shop catalogue from get_ticket_shop.php into ticketShopItems. Load posts an
 * empty form and expects a JSON reply with a true success flag and a data array. It adds one
 * TicketShopItem for each entry whose id parses as an integer and skips the rest. The callback
 * gets false when there is no reply or it is unsuccessful, and true otherwise. Repeated calls
 * append to the existing list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class TicketShop
{
    public List<TicketShopItem> ticketShopItems;

    public TicketShop()
    {
        this.ticketShopItems = new List<TicketShopItem>();
    }

    public void addTicketShopItem(TicketShopItem ticketShopItem)
    {
        this.ticketShopItems.Add(ticketShopItem);
    }

    public void Load(System.Action<bool> callback)
    {

        var postData = new Dictionary<string, string>();
        WwwManager.DoPost(WwwManager.API_URL + "get_ticket_shop.php", postData, results =>
        {
            if (results != null)
            {
                var dictionaryResult = (IDictionary)MiniJSON.Json.Deserialize(results);

                // success must be present and be a JSON boolean that is true; data is then read as
                // an array of item objects.
                if (dictionaryResult.Contains("success") && (bool)dictionaryResult["success"])
                {
                    IList items = (IList)dictionaryResult["data"];
                    for (int i = 0; i < items.Count; i++)
                    {
                        var itemObject = (IDictionary)items[i];

                        int itemId = -1;
                        if (int.TryParse(itemObject["id"] + string.Empty, out itemId))
                        {
                            TicketShopItem ticketShopItem = new TicketShopItem();

                            ticketShopItem.Id = itemId;
                            // A missing or non-numeric tickets value leaves Tickets at 0, because
                            // TryParse writes 0 when it fails.
                            int.TryParse((itemObject["tickets"] + string.Empty), out ticketShopItem.Tickets);
                            // Concatenating with string.Empty turns a missing or null value into
                            // an empty string instead of null.
                            ticketShopItem.Name = (itemObject["name"] + string.Empty);
                            ticketShopItem.LocalName = (itemObject["local_name"] + string.Empty);
                            ticketShopItem.LocalTagName = (itemObject["local_tag_name"] + string.Empty);
                            ticketShopItem.LocalTicketsText = (itemObject["local_tickets_text"] + string.Empty);


                            // In the editor, the Facebook URL and IAP type come from the reply. On
                            // a device only AndroidSku is set, to the constant
                            // android.test.purchased, and FacebookUrl and IAPType are left unset.
                            if (Application.isEditor)
                            {
                                ticketShopItem.FacebookUrl = (itemObject["facebook_url"] + string.Empty);
                                ticketShopItem.IAPType = IAPManager.GetIAPType(itemObject["android_sku"] + string.Empty);

                            }
                            else
                            {
                                ticketShopItem.AndroidSku = "android.test.purchased";
                            }

                            this.addTicketShopItem(ticketShopItem);
                        }
                    }

                    callback(true);
                }
                else
                {
                    callback(false);
                }
            }
            else
            {
                callback(false);
            }
        });
    }
}
