/*
 * Sends the quest shown in QuestPopup to the server, accepting it for a PICKUP view or completing
 * it for a DROPOFF view, then handles the JSON reply. On code 0 it shows at most one reward, hands
 * off to QuestManager to remove the pin point and reload quests, and closes the popup. Other
 * replies that carry success, or lack it, close the popup as well.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using MiniJSON;

public class QuestButtonScript : MonoBehaviour {

	public QuestPopupScript QuestPopup;

	// Use this for initialization
	void Start () {
	
	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Clicked()
	{
		// Any other view type leaves the path empty, so the post goes to the bare API_URL.
		string apiPath = string.Empty;

		if (QuestPopup.QuestViewType.Equals ("PICKUP"))
		{
			apiPath = "accept_quest.php";
		}
		else if (QuestPopup.QuestViewType.Equals ("DROPOFF"))
		{
			apiPath = "complete_quest.php";
		}
		
		Dictionary<string, string> parameter = new Dictionary<string, string> ();
		parameter.Add ("q", QuestPopup.QuestId + string.Empty);
		WwwManager.DoPost(WwwManager.API_URL + apiPath, parameter, delegate(string results) {
			if (results != null) {
				var baseObject = Json.Deserialize (results) as System.Collections.IDictionary;
				if (baseObject.Contains ("success")) {

					int code = -1;
					// A missing or non-numeric code becomes -1, which counts as failure.
					if (!int.TryParse (baseObject ["code"] + string.Empty, out code)) code = -1;

					int receivedItemId = 0;
					int.TryParse (baseObject ["received_item_id"] + string.Empty, out receivedItemId);

					int receivedCoins = 0;
					int.TryParse (baseObject ["received_coins"] + string.Empty, out receivedCoins);

					int receivedTickets = 0;
					int.TryParse (baseObject ["received_tickets"] + string.Empty, out receivedTickets);

					if (code == 0) {						
						// Only the first positive reward is shown, checked in the order item,
						// coins, tickets.
						if (receivedItemId > 0) {
							ReceivedItemScript.ReceivedItem (receivedItemId, ReceivedItemType.ITEM, false, null);
						} else if (receivedCoins > 0) {
							ReceivedItemScript.ReceivedItem (receivedCoins, ReceivedItemType.COINS, false, null);
						} else if (receivedTickets > 0) {
							ReceivedItemScript.ReceivedItem (receivedTickets, ReceivedItemType.TICKETS, false, null);
						}

						QuestManager.Instance.HidePinPointAndRefresh ();
						PopupsManager.Instance.ClosePopup (QuestPopup.gameObject);
					} else {	
						PopupsManager.Instance.ClosePopup (QuestPopup.gameObject);
					}				
				} else {
					PopupsManager.Instance.ClosePopup (QuestPopup.gameObject);
				}
			}
		});
	}
}
