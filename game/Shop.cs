/*
 * Fetches the shop catalogue by posting to get_shop.php and turns the JSON reply into coin and
 * ticket item objects, which it adds to two public lists. Load reports success or failure through
 * its callback, so callers should read the lists only after a true result. Each list keeps the
 * order the server sent, and later code uses that order to place rows and pick sprites.
 */
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shop
{
	public IList<CoinShopItem> CoinShopItems;
	public IList<TicketShopItem> TicketShopItems;

	public Shop()
	{
		CoinShopItems = new List<CoinShopItem>();
		TicketShopItems = new List<TicketShopItem>();
	}

	public void Load(Action<bool> callback)
	{
		Dictionary<string, string> arguments = new Dictionary<string, string>();
		WwwManager.DoPost(WwwManager.API_URL + "get_shop.php", arguments, (string results) =>
		{
			// A null reply means the request failed; the lists stay untouched and the callback
			// gets false.
			if (results != null)
			{
				IDictionary d = Json.Deserialize(results) as IDictionary;
				IDictionary data = d["data"] as IDictionary;
				IList coinItems = data["coin_items"] as IList;
				foreach (IDictionary ci in coinItems)
				{
					long id = -1;
					// Each value is concatenated with string.Empty, so a missing or null field
					// becomes an empty string. An entry whose id does not parse as a number is
					// skipped.
					if (long.TryParse(ci["id"] + string.Empty, out id))
					{
						CoinShopItem csi = new CoinShopItem();
						csi.Id = id;
						// A coin count that fails to parse leaves Coins at zero.
						int.TryParse(ci["coins"] + string.Empty, out csi.Coins);
						csi.Name = ci["name"] + string.Empty;
						csi.LocalName = ci["local_name"] + string.Empty;
						csi.LocalTagName = ci["local_tag_name"] + string.Empty;
						csi.LocalCoinsText = ci["local_coins_text"] + string.Empty;
						csi.TagColor = ci["tag_color"] + string.Empty;
						if (Application.isEditor)
						{
							csi.FacebookUrl = ci["facebook_url"] + string.Empty;
							csi.IAPType = IAPManager.GetIAPType(ci["android_sku"] + string.Empty);
						}
						else
						{
							csi.AndroidSku = ci["android_sku"] + string.Empty;
						}
						CoinShopItems.Add(csi);
					}
				}

				IList ticketItems = data["ticket_items"] as IList;
				foreach (IDictionary ti in ticketItems)
				{
					long id = -1;
					if (long.TryParse(ti["id"] + string.Empty, out id))
					{
						TicketShopItem tsi = new TicketShopItem();
						tsi.Id = id;
						int.TryParse(ti["tickets"] + string.Empty, out tsi.Tickets);
						tsi.Name = ti["name"] + string.Empty;
						tsi.LocalName = ti["local_name"] + string.Empty;
						tsi.LocalTagName = ti["local_tag_name"] + string.Empty;
						tsi.LocalTicketsText = ti["local_tickets_text"] + string.Empty;
						tsi.TagColor = ti["tag_color"] + string.Empty;
						if (Application.isEditor)
						{
							tsi.FacebookUrl = ti["facebook_url"] + string.Empty;
							tsi.IAPType = IAPManager.GetIAPType(ti["android_sku"] + string.Empty);
						}
						else
						{
							tsi.AndroidSku = ti["android_sku"] + string.Empty;
						}

						TicketShopItems.Add(tsi);
					}
				}

				callback(true);
			}
			else
			{
				callback(false);
			}
		}, false);
	}
}
