/*
 * Carries one incoming coin request and settles it. Accept removes the Facebook request, needs a
 * publish login, sends the coins through Facebook and then records acceptance on the game server.
 * Decline removes the Facebook request and records the refusal. Each outcome reaches the caller
 * through a bool callback, and a successful server step logs an analytics event.
 */
using Facebook.Unity;
using I2.Loc;
using System;
using System.Collections;
using System.Collections.Generic;

public class AskForCoinsRequest {
	public Int64 Id;
	public string RequestId;
	public string FromFacebookId;
	public string FromName;
	public int RequestedCoins;
	public Int64 Coins;

	public static void Accept(string fbRequestId, string fbFromId, Int64 requestId, Int64 amount, string objectId, Action<bool> callback)
	{
		// The Facebook request is deleted before the login and every later step, and its result is
		// ignored, so it is removed even when acceptance later fails.
		FB.API("/" + fbRequestId, HttpMethod.DELETE, (results) => {
		});

		FacebookMethods.LoginPublish((loginSuccess) => {
			if (loginSuccess) {
				Backpacker.SendCoinsToFriend(ScriptLocalization.Get("Ask for coins/SENT_COINS_MESSAGE").Replace("[0]", amount + string.Empty), objectId, fbFromId, (sentSuccess) => {
					// In the editor, a failed send still proceeds to the server step.
					if (UnityEngine.Application.isEditor || sentSuccess) {
						doAcceptRequest(requestId, amount, (success) => {
							if (success)
							{
								Prime31.FlurryAnalytics.logEvent("Sent coins to friend", false);
							}

							callback(success);
						});
					} else {
						callback(false);
					}
				});
			} else {
				callback(false);
			}
		});
	}

	public static void Decline(string fbRequestId, Int64 requestId, Action<bool> callback)
	{
		FB.API("/" + fbRequestId, HttpMethod.DELETE, (results) => {
		});

		// Runs alongside the Facebook deletion without waiting for it; the callback reflects only
		// the server reply.
		doDeclineRequest(requestId, (success) => {
			if (success)
			{
				Prime31.FlurryAnalytics.logEvent("Declined coins to friend", false);
			}

			callback(success);
		});
	}

	private static void doAcceptRequest(Int64 requestId, Int64 amount, Action<bool> callback)
	{
		Dictionary<string, string> reqeustData = new Dictionary<string, string>();
		reqeustData.Add("r", requestId + string.Empty);
		reqeustData.Add("a", amount + string.Empty);

		WwwManager.DoPost(WwwManager.API_URL + "accept_request.php", reqeustData, (results) => {
			if (results != null) {
				var resultJson = (IDictionary)MiniJSON.Json.Deserialize(results);
				// Success needs a "success" key holding true; a missing key or a null reply gives
				// false.
				bool success = resultJson.Contains("success") && (bool)resultJson["success"];

				if (success) {
					callback(true);
				} else {
					callback(false);
				}
			} else {
				callback(false);
			}
		}, false);
	}

	private static void doDeclineRequest(Int64 requestId, Action<bool> callback)
	{
		Dictionary<string, string> reqeustData = new Dictionary<string, string>();
		reqeustData.Add("r", requestId + string.Empty);

		WwwManager.DoPost(WwwManager.API_URL + "decline_request.php", reqeustData, (results) => {

			if (results != null) {
				var resultJson = (IDictionary)MiniJSON.Json.Deserialize(results);
				bool success = resultJson.Contains("success") && (bool)resultJson["success"];

				if (success) {
					callback(true);
				} else {
					callback(false);
				}
			} else {
				callback(false);
			}
		}, false);
	}
}
