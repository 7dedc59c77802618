/*
 * Runs the ask-for-coins popup. Once Facebook is initialised, it connects, fetches the player's
 * friend ids and invitable friends, waits for both, then shows the content. loadFriends posts the
 * ids to the game server, which returns the invite object id, the friends who play and the coin
 * requests. render lays out requests and then friends in one row, and renderInvitableFriends fills
 * a second row. Ask and Respond hand a row's data to a follow-up popup through ParameterPassing
 * and fade both rows out; RefreshPopup restores the rows and reloads them. A failed fetch destroys
 * the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AskForCoinsScript : MonoBehaviour
{
	public GameObject Content;
	public GameObject FriendTemplate;
	public GameObject InvitableFriendTemplate;
	public GameObject RequestTemplate;
	public GameObject FriendContainer;
	public GameObject InvitableFriendsContainer;
	public string InviteObjectId;
	public ListScrollScript AskScrollScript;
	public ListScrollScript InviteScrollScript;

	/// <summary>
	/// Replaced on every loadFriends call and filled from the reply before render reads them.
	/// </summary>
	private IList<AskForCoinsFriend> backpackerFriends;
	private IList<AskForCoinsRequest> coinRequests;
	private IList<FacebookFriend> invitableFriends; 
	/// <summary>
	/// Facebook friend ids from GetFacebookFriends, later joined into the server request.
	/// </summary>
	private string[] friends;

	private void Start()
	{
		// Facebook must be initialised before connecting, so the fetch waits for Init's callback
		// when needed.
		if (!Facebook.Unity.FB.IsInitialized) {
			Facebook.Unity.FB.Init(() => {
				StartCoroutine(getFriends());
			});
		} else {
			StartCoroutine(getFriends());
		}
	}

	public void RefreshPopup()
	{
		SpriteMask[] masks = GetComponentsInChildren<SpriteMask>();
		foreach (SpriteMask mask in masks)
		{
			mask.update();
		}

		FriendContainer.GetComponent<AlphaScript>().Refresh();
		InvitableFriendsContainer.GetComponent<AlphaScript>().Refresh();

		// Undoes the fade to zero that slowDeactivate leaves after Ask or Respond.
		FriendContainer.GetComponent<AlphaScript>().alpha = 1;
		InvitableFriendsContainer.GetComponent<AlphaScript>().alpha = 1;

		loadFriends();
	}

	private IEnumerator getFriends()
	{
		// Set by the two fetch callbacks; the loop below polls them.
		bool friendsListReady = false;
		bool invitabelFriendsListReady = false;

		Backpacker.ConnectToFacebook((bool success) => {
			if (success)
			{
				Backpacker.GetFacebookFriends((friends) => {
					Prime31.Utils.logObject(friends);

					if (friends != null) {
						this.friends = friends;
						friendsListReady = true;
					} else {
						// Destroying the popup also stops this coroutine, so a failed fetch never
						// reaches rendering.
						Destroy(this.gameObject);
					}
				});

				Backpacker.GetInvitableFriends((friends) => {
					if (friends != null) {
						invitableFriends = friends;
						invitabelFriendsListReady = true;
					} else {
						Destroy(this.gameObject);
					}
				});
			} else {
				Destroy(this.gameObject);
			}
		}, FbConnectType.Unknown);

		// Both fetches run at once; this polls every 0.1 seconds until both lists have arrived.
		while (!friendsListReady || !invitabelFriendsListReady) {
			yield return Yielders.Get(0.1f);
		}

		StartCoroutine(startRenderFriends());
	}

	private IEnumerator startRenderFriends()
	{
		Content.SetActive(true);
		yield return Yielders.Get(0.5f);

		loadFriends();
		StartCoroutine(renderInvitableFriends());
	}
		


	public void loadFriends()
	{
		Dictionary<string, string> requestData = new Dictionary<string, string>();
		// Ids are sent as one comma-separated string; for example, ids a and b become "a,b".
		requestData.Add("f", string.Join(",", friends));

		// Fresh lists on each call, so a reload does not append to the previous results.
		backpackerFriends = new List<AskForCoinsFriend>();
		coinRequests = new List<AskForCoinsRequest>();


		WwwManager.DoPost(WwwManager.API_URL + "get_call_friends.php", requestData, (results) => {
			print(results);

			if (results != null) {
				var resultJson = (IDictionary)MiniJSON.Json.Deserialize(results);
				var data = (IDictionary)resultJson["data"];

				// Appending an empty string turns each JSON value into text, and a null value
				// becomes an empty string.
				InviteObjectId = data["invite_object_id"] + string.Empty;

				var friendsData = (IList)data["friends"];
				for (int i = 0; i < friendsData.Count; i++)
				{
					var fData = (IDictionary)friendsData[i];
					var f = new AskForCoinsFriend();
					f.FacebookId = fData["facebook_id"] + string.Empty;
					f.Name = fData["name"] + string.Empty;
					f.Location = fData["location"] + string.Empty;
					f.BackpackImageUrl = fData["backpack_image_url"] + string.Empty;
					// A bad coin value leaves 0, but a non-numeric pending value throws from
					// int.Parse; pending is true only for exactly 1.
					Int64.TryParse(fData["coins"] + string.Empty, out f.Coins);
					f.Pending = int.Parse(fData["pending"] + string.Empty) == 1;

					this.backpackerFriends.Add(f);
				}

				var requests = (IList)data["requests"];
				for (int i = 0; i < requests.Count; i++)
				{
					var rData = (IDictionary)requests[i];
					var r = new AskForCoinsRequest();

					Int64.TryParse(rData["id"] + string.Empty, out r.Id);
					Int64.TryParse(rData["coins"] + string.Empty, out r.Coins);

					int.TryParse(rData["requested_coins"] + string.Empty, out r.RequestedCoins);
					r.RequestId = rData["request_id"] + string.Empty;
					r.FromFacebookId = rData["facebook_id"] + string.Empty;
					r.FromName = rData["name"] + string.Empty;

					coinRequests.Add(r);
				}

				StartCoroutine(render());
			} else {
				Destroy(this.gameObject);
			}
		}, false);
	}

	private IEnumerator render()
	{
		yield return Yielders.Get(0.5f);

		// Clears rows from an earlier render but keeps the two templates; Destroy takes effect
		// after the frame, so child indexes stay valid during the loop.
		for (int i = 0; i < FriendContainer.transform.childCount; i++) {
			var f = FriendContainer.transform.GetChild(i).gameObject;
			if (!f.Equals(FriendTemplate) && !f.Equals(RequestTemplate)) { 
				Destroy(f);
			}
		}

		// One index runs through requests and then friends, so friends follow requests. With 2
		// requests, the first friend sits at index 2, which is 8 units right of its template.
		int index = 0;
		foreach (var r in coinRequests) {
			GameObject requestItem = (GameObject)Instantiate(RequestTemplate);
			requestItem.GetComponent<AskForCoinsRequestItem>().SetRequest(r);

			requestItem.transform.parent = FriendContainer.transform;
			requestItem.transform.localScale = RequestTemplate.transform.localScale;
			requestItem.transform.localPosition = new Vector3(RequestTemplate.transform.localPosition.x + (index * 4f), RequestTemplate.transform.localPosition.y, -0.1f);

			requestItem.SetActive(true);

			requestItem.name = "Request (" + r.FromName + ")";

			index++;

			// Recomputed for each row, so the last row sets the limit: the invitable template's
			// world x minus (the row's world x minus 9.2). For example, a template at 0 and a last
			// row at 20 give -11.
			AskScrollScript.MaxScroll = InvitableFriendTemplate.transform.position.x - (requestItem.transform.position.x - 9.2f);

			// Rows appear one every 0.1 seconds.
			yield return Yielders.Get(0.1f);
		}

		foreach (var f in backpackerFriends) {
			GameObject friendItem = (GameObject)Instantiate(FriendTemplate);
			friendItem.GetComponent<AskForCoinsFriendItem>().SetFriend(f);

			friendItem.transform.parent = FriendContainer.transform;
			friendItem.transform.localScale = FriendTemplate.transform.localScale;
			friendItem.transform.localPosition = new Vector3(FriendTemplate.transform.localPosition.x + (index * 4f), FriendTemplate.transform.localPosition.y, -0.1f);

			friendItem.SetActive(true);

			friendItem.name = "Friend (" + f.Name + ")";

			index++;

			AskScrollScript.MaxScroll = InvitableFriendTemplate.transform.position.x - (friendItem.transform.position.x - 9.2f);

			yield return Yielders.Get(0.1f);
		}
			
		// Scrolling turns on only with five or more rows in total.
		if (index >= 5) {
			AskScrollScript.enabled = true;
		}

		yield return null;
	}


		

	private IEnumerator renderInvitableFriends()
	{
		yield return Yielders.Get(0.5f);

		int index = 0;
		foreach (var f in invitableFriends) {
			GameObject invitableFriend = (GameObject)Instantiate(InvitableFriendTemplate);
			invitableFriend.GetComponent<AskForCoinsInvitableFriendItem>().SetFriend(f);

			invitableFriend.transform.parent = InvitableFriendsContainer.transform;
			invitableFriend.transform.localScale = InvitableFriendTemplate.transform.localScale;
			// Rows are 2.85 units apart; for example, index 3 sits 8.55 right of the template.
			invitableFriend.transform.localPosition = new Vector3(InvitableFriendTemplate.transform.localPosition.x + (index * 2.85f), InvitableFriendTemplate.transform.localPosition.y, -0.1f);

			invitableFriend.SetActive(true);

			invitableFriend.name = "InvitableFriend (" + f.Name + ")";

			InviteScrollScript.MaxScroll = InvitableFriendTemplate.transform.position.x - (invitableFriend.transform.position.x - 9.8f);

			yield return Yielders.Get(0.1f);
			index++;
		}

		// index counts every row, so scrolling turns on at six or more invitable friends.
		if (index >= 6) {
			InviteScrollScript.enabled = true;
		}

		yield return null;
	}

	public void Ask(AskForCoinsFriend friend)
	{
		// Friends with a pending ask are skipped, matching the row's own check.
		if (friend.Pending) {
			return;
		}

		// These keys pass the row's data to the popup shown next; AskForCoinsSendScript reads the
		// same keys when it starts.
		ParameterPassing.PutParameter("AskForCoins_ObjectId", InviteObjectId);
		ParameterPassing.PutParameter("AskForCoins_FacebookId", friend.FacebookId);
		ParameterPassing.PutParameter("AskForCoins_Name", friend.Name);
		ParameterPassing.PutParameter("AskForCoins_UserCoins", friend.Coins + string.Empty);
		PopupsManager.Instance.ShowPopup("AskForCoinsConfirm", true, true);

		// Fades both rows out; RefreshPopup brings them back.
		StartCoroutine(slowDeactivate());
	}

	public void Respond(AskForCoinsRequest request)
	{
		ParameterPassing.PutParameter("AskForCoins_ObjectId", InviteObjectId);
		ParameterPassing.PutParameter("AskForCoins_FacebookId", request.FromFacebookId);
		ParameterPassing.PutParameter("AskForCoins_Name", request.FromName);
		ParameterPassing.PutParameter("AskForCoins_RequestedCoins", request.RequestedCoins + string.Empty);
		ParameterPassing.PutParameter("AskForCoins_FBRequestId", request.RequestId);
		ParameterPassing.PutParameter("AskForCoins_RequestId", request.Id + string.Empty);
		ParameterPassing.PutParameter("AskForCoins_UserCoins", request.Coins + string.Empty);

		PopupsManager.Instance.ShowPopup("AskForCoinsSend", true, true);   

		StartCoroutine(slowDeactivate());
	}

	private IEnumerator slowDeactivate()
	{
		// Waits one frame, then refreshes both containers and fades them from alpha 1 to 0 over
		// 0.3 seconds.
		yield return null;

		FriendContainer.GetComponent<AlphaScript>().Refresh();
		InvitableFriendsContainer.GetComponent<AlphaScript>().Refresh();
		FriendContainer.GetComponent<AlphaScript>().Animate(1, 0, 0.3f);
		InvitableFriendsContainer.GetComponent<AlphaScript>().Animate(1, 0, 0.3f);
    }
}
