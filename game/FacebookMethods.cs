/*
 * Wraps the Facebook Unity SDK for the game. It initialises and activates the app, logs in with
 * read or publish permissions, shares a link, builds profile picture URLs and turns Graph API JSON
 * responses into dictionaries and lists. ActivateApp and the two login methods share the static
 * flags ReadSessionOpen and PublishSessionOpen. A login call skips the SDK dialog only when FB
 * reports a logged-in user and the matching flag is already set. ShareLink runs LoginFacebook
 * first and shares only after it reports success.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.Unity;
using Facebook.MiniJSON;

public class FacebookMethods : ScriptableObject {

	public static void ActivateApp() {
		// When the SDK is not yet initialised, activation waits for the Init callback, which also
		// marks the read session open if the SDK restored a logged-in user.
		if (FB.IsInitialized) {
			FB.ActivateApp();
		} else {
			//Handle FB.Init
			FB.Init(
				delegate {
					if(FB.IsLoggedIn) {
						ReadSessionOpen = true;
					}
					FB.ActivateApp();
				}
			);
		}
	}

	/******************************************************* READ AUTH *******************************************************/
	public static IList<string> permissions = new List<string>() {"public_profile", "email","user_friends"};
	/// <summary>
	/// LoginPublish requests this list, and LoginFacebook requests the read list above.
	/// </summary>
	public static IList<string> publishPermissions = new List<string>() { "publish_actions" };

	/// <summary>
	/// Set true after a successful read login, or after an Init that finds a logged-in user.
	/// Nothing in this file sets it back to false.
	/// </summary>
	public static bool ReadSessionOpen = false;
	public static bool PublishSessionOpen = false;

	// Log in a user with read permissions
	public static void LoginFacebook(Action<bool>callback) {
		// This shortcut refreshes the token and reports success without a dialog, but only when a
		// callback was given. With a null callback this branch does nothing, including the prefs
		// updates.
		if (FB.IsLoggedIn && ReadSessionOpen){
			if(callback != null) {
				if(FB.IsLoggedIn) {
					FB.Mobile.RefreshCurrentAccessToken();
				}
				callback(true);
				PlayerPrefs.SetInt("FBConnected", 1);
				int currentPart = PlayerPrefs.GetInt("ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART", 0);
				// Raises the stored registration part to at least 2 without lowering it: 0 becomes
				// 2, and 3 stays 3.
				PlayerPrefs.SetInt("ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART", (currentPart > 2 ? currentPart : 2));
			}
		} else {
			FB.LogInWithReadPermissions(permissions, delegate(ILoginResult response) {
				// A cancelled or failed dialog reports false and leaves the flag and the prefs
				// untouched.
				if(response.Cancelled || !string.IsNullOrEmpty(response.Error)) {
					if(callback != null) {
						callback(false);
					}
					return;
				}

				if (FB.IsLoggedIn){
					ReadSessionOpen = true;
					PlayerPrefs.SetInt("FBConnected", 1);
					int currentPart = PlayerPrefs.GetInt("ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART", 0);
					PlayerPrefs.SetInt("ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART", (currentPart > 2 ? currentPart : 2));
				}

				if(callback != null) {
					// Reports the SDK's logged-in state, so a dialog that returns without error
					// but leaves no user still yields false.
					callback(FB.IsLoggedIn);
				}
			});
		}
	}
	/******************************************************* PUBLISH AUTH *******************************************************/

	public static void LoginPublish(Action<bool>callback) {
		// Unlike LoginFacebook, this calls the callback on every path without a null check, so
		// callers must pass one.
		if(FB.IsLoggedIn && PublishSessionOpen) {
			FB.Mobile.RefreshCurrentAccessToken();
			callback(true);
		} else {
			FB.LogInWithPublishPermissions(publishPermissions, delegate(ILoginResult response) {
				if(response.Cancelled || !string.IsNullOrEmpty(response.Error)) {
					callback(false);
					return;
				}

				if (FB.IsLoggedIn){
					PublishSessionOpen = true;
					callback(true);
				} else {
					callback(false);
				}
			});
		}
	}

	public static void ShareLink(string url, Action<bool> callback) {

		// The loading prefab is spawned before login so it covers both the login and the share
		// steps. Every later branch destroys it before showing the cancelled or completed prefab.
		GameObject loadingObject = (GameObject)(GameObject.Instantiate(Resources.Load<GameObject>("GlobalResources/Facebook/FacebookShareLoading")));
		
		LoginFacebook((success) =>
		              {
			if(success) 
			{
				// Only the URL is supplied: the title and description are empty strings and the
				// image is null.
				FB.ShareLink(new Uri(url), string.Empty, string.Empty,  null, delegate (IShareResult result) 
        		{
					GameObject.Destroy(loadingObject);
					if(result.Cancelled || !string.IsNullOrEmpty(result.Error))
					{
						GameObject.Instantiate(Resources.Load<GameObject>("GlobalResources/Facebook/FacebookShareCancelled"));
						callback(false);
					}
					else 
					{
						GameObject.Instantiate(Resources.Load<GameObject>("GlobalResources/Facebook/FacebookShareCompleted"));
						callback(true);
					}
				});
			}
			else
			{
				GameObject.Destroy(loadingObject);
				GameObject.Instantiate(Resources.Load<GameObject>("GlobalResources/Facebook/FacebookShareCancelled"));
				callback(false);
			}
		});
	}
	/********************************************************************************************************************/
	public static string GetPictureURL(string facebookID, int? width = null, int? height = null, string type = null) {
		string url = string.Format("https://graph.facebook.com/{0}/picture", facebookID);
		// Each optional part is added only when given. With width 100 and type "large" the result
		// is .../picture?g&width=100&type=large&redirect=true.
		string query = width != null ? "&width=" + width.ToString() : "";
		query += height != null ? "&height=" + height.ToString() : "";
		query += type != null ? "&type=" + type : "";
		query += "&redirect=true";
		if (query != "") {
			url += ("?g") + query;
		}
		return url;
	}

	/********************************************** JSON METHODS **********************************************************/
	public static Dictionary<string, string> DeserializeJSONProfile(string response) {
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		Dictionary< string, string> fbInfo = new Dictionary< string, string >();
		
		// Every top-level value is cast to string, so the response must hold only string fields.
		foreach (string key in responseObject.Keys) {
			object requestedObject;
			if (responseObject.TryGetValue (key, out requestedObject)) 
			{
				fbInfo [key] = (string) requestedObject;
			}
		}
		return fbInfo;
	}

	public static List<object> DeserializeScores(string response) {
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		
		object scoresh;
		var scores = new List<object>();
		// Returns an empty list when the response has no data entry.
		if (responseObject.TryGetValue("data", out scoresh)) 
		{
			scores = (List<object>) scoresh;
		}
		return scores;
	}

	//retrieving friend fb IDs
	public static List<object> DeserializeJSONFriends(string response) {
		var responseObject = Json.Deserialize(response) as Dictionary<string, object>;
		
		object friendh;
		var friends = new List<object>();
		// Invitable friends come first, then friends, each read from its own nested data array. A
		// response with neither gives an empty list.
		if (responseObject.TryGetValue ("invitable_friends", out friendh)) 
		{
			friends = (List<object>) (((Dictionary<string, object>) friendh)["data"]);
		}
		
		if (responseObject.TryGetValue("friends", out friendh)) 
		{
			friends.AddRange((List<object>) (((Dictionary<string, object>) friendh)["data"]));
		}
		
		return friends;
	}
	
	public static string DeserializePictureURLString(string response) {
		return DeserializePictureURLObject(Json.Deserialize(response));
	}

	public static string DeserializePictureURLObject(object pictureObj) {
		// Expects the shape {"data": {"url": ...}}. Returns null when url is absent.
		var picture = (Dictionary<string, object>)(((Dictionary<string, object>)pictureObj)["data"]);
		
		object urlH;
		if(picture.TryGetValue ("url", out urlH)) {
			return (string)urlH;
		}
		
		return null;
	}
	/********************************************************************************************************************/
}
