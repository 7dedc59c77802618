/*
 * Connects the game to its own web API and to the Facebook SDK, and each public method reports
 * through a callback instead of a return value. Server calls post a string dictionary with
 * WwwManager.DoPost to API_URL plus a script name, then parse the JSON reply; a null reply, a
 * missing key or a false flag counts as failure. The Facebook friend helpers first check the login
 * state and, when logged out, run ConnectToFacebook and call themselves again on success. State is
 * shared through PlayerPrefs keys and the static friend-ID cache, so a callback may fire at once
 * from a cache or later from a network reply.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Facebook.MiniJSON;
using Facebook.Unity;
using Prime31;
using UnityEngine;

public class Backpacker
{
    /// <summary>
    /// Filled by the first successful GetFacebookFriends call, after which later calls return it
    /// without a request. It stays null after a failed lookup, so the next call tries again, and
    /// nothing in this class clears it.
    /// </summary>
    public static string[] facebookFriends;

    /// <summary>
    /// Returns the server-issued id kept under the "uid" PlayerPrefs key and only posts when that
    /// key is absent. With the key present the callback fires at once; otherwise it fires after the
    /// post. A failure stores nothing, so a later call posts again.
    /// </summary>
    public static void GetUniqueIdentifier(Action<bool, string> callback)
    {
        if (!PlayerPrefs.HasKey("uid"))
        {
            Dictionary<string, string> postData = new Dictionary<string, string>();

            postData.Add("uid", SystemInfo.deviceUniqueIdentifier);

            WwwManager.DoPost(WwwManager.API_URL + "get_unique_identifier.php", postData, response =>
            {
                if (response != null)
                {
                    IDictionary dict = (IDictionary) Json.Deserialize(response);

                    if (dict != null)
                    {
                        if (dict.Contains("data"))
                        {
                            // Concatenating with string.Empty turns the data value into a string
                            // whatever its type, so a number 42 becomes "42".
                            string uniqueId = dict["data"] + string.Empty;
                            PlayerPrefs.SetString("uid", uniqueId);
                            // Save writes the key to disk right away, so the next launch takes the
                            // cached branch instead of posting again.
                            PlayerPrefs.Save();
                            callback(true, uniqueId);
                        }
                        else
                        {
                            callback(false, null);
                        }
                    }
                    else
                    {
                        callback(false, null);
                    }
                }
                else
                {
                    callback(false, null);
                }
            });
        }
        else
        {
            callback(true, PlayerPrefs.GetString("uid"));
        }
    }

    /// <summary>
    /// Posts the platform tag, device model, system language and app version. It reports true only
    /// when the reply has a "registered" key whose value is true, and a null reply gives false.
    /// </summary>
    public static void CheckRegistration(Action<bool> callback)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();

        // Any build run outside the editor is tagged "ANDROID"; there is no other platform branch.
        if (Application.isEditor)
        {
            postData.Add("d", "EDITOR");
        }
        else
        {
            postData.Add("d", "ANDROID");
        }

        postData.Add("dt", SystemInfo.deviceModel);
        postData.Add("dl", Application.systemLanguage.ToString());
        postData.Add("av", Application.version + string.Empty);

        WwwManager.DoPost(WwwManager.API_URL + "check_registration.php", postData, response =>
        {
            if (response != null)
            {
                IDictionary dict = (IDictionary) Json.Deserialize(response);

                // The && short-circuits, so a missing key gives false without trying the cast.
                bool registered = dict.Contains("registered") && (bool) dict["registered"];

                callback(registered);
            }
            else
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Posts an empty form and reads is_night, scene_name and locale_code from the reply's data
    /// object. The player language and the day/night state are set before the callback gets the
    /// scene name, so the callback already sees them updated. The callback runs only for a non-null
    /// reply.
    /// </summary>
    public static void GetCurrentScene(Action<string> callback)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();

        WwwManager.DoPost(WwwManager.API_URL + "get_current_scene.php", postData, response =>
        {
            if (response != null)
            {
                IDictionary dict = (IDictionary) MiniJSON.Json.Deserialize(response);
                IDictionary sceneData = (IDictionary) dict["data"];

                string isNight = sceneData["is_night"] + string.Empty;
                string sceneName = sceneData["scene_name"] + string.Empty;

                Player.setLanguage(sceneData["locale_code"] + string.Empty);
                // "1" selects night; any other string, including an empty one, selects day.
                Player.timeStatus = isNight.Equals("1") ? DayTime.Night : DayTime.Day;

                callback(sceneName);
            }
        });
    }

    /// <summary>
    /// Yields the logged-in user's friend IDs as strings. The first call asks the Graph API for up
    /// to 1000, and later calls are served from facebookFriends. An error gives null and leaves the
    /// cache empty.
    /// </summary>
    public static void GetFacebookFriends(Action<string[]> callback)
    {
        if (FB.IsLoggedIn)
        {
            if (facebookFriends == null)
            {
                FB.API("me/friends?fields=id&limit=1000", HttpMethod.GET,
                    delegate(IGraphResult apiResult)
                    {
                        if (string.IsNullOrEmpty(apiResult.Error))
                        {
                            IList<object> data_arr = (IList<object>) apiResult.ResultDictionary["data"];

                            string[] friendIds = new string[data_arr.Count];

                            for (int i = 0; i < data_arr.Count; i++)
                            {
                                IDictionary d = (IDictionary) data_arr[i];

                                // Each entry is a dictionary, and only its "id" field is kept.
                                friendIds[i] = d["id"] + string.Empty;
                            }

                            facebookFriends = friendIds;

                            callback(friendIds);
                        }
                        else
                        {
                            callback(null);
                        }
                    });
            }
            else
            {
                callback(facebookFriends);
            }
        }
        else
        {
            // ConnectToFacebook runs with its default connect type, so a code 0 reply calls back
            // instead of reloading the splash scene. On success this method calls itself and now
            // takes the logged-in branch; on failure the caller gets null.
            ConnectToFacebook(success =>
            {
                if (success)
                {
                    GetFacebookFriends(callback);
                }
                else
                {
                    callback(null);
                }
            });
        }
    }


    /// <summary>
    /// Builds a new FacebookFriend list on every call, with at most 20 entries of name, invitable
    /// ID and a 150×150 picture, and caches nothing. A Graph error or a result without "data" gives
    /// null, while an empty data array gives an empty list.
    /// </summary>
    public static void GetInvitableFriends(Action<IList<FacebookFriend>> callback)
    {
        if (FB.IsLoggedIn)
        {
            FB.API("me/invitable_friends?fields=id,name,picture.width(150).height(150)&limit=20", HttpMethod.GET,
                delegate(IGraphResult apiResult)
                {
                    IList<FacebookFriend> result = new List<FacebookFriend>();

                    if (string.IsNullOrEmpty(apiResult.Error) && apiResult.ResultDictionary != null &&
                        apiResult.ResultDictionary.ContainsKey("data"))
                    {
                        IList<object> data_arr = (IList<object>) apiResult.ResultDictionary["data"];

                        for (int i = 0; i < data_arr.Count; i++)
                        {
                            IDictionary d = (IDictionary) data_arr[i];

                            FacebookFriend fbFriend = new FacebookFriend();

                            fbFriend.Name = d["name"] + string.Empty;
                            fbFriend.InviteableId = d["id"] + string.Empty;
                            // Defaults to silhouette, so an entry without picture data counts as
                            // having no real photo and its ImageUrl stays unset.
                            fbFriend.ImageIsSilhouette = true;

                            if (d.Contains("picture"))
                            {
                                IDictionary picture = (IDictionary) d["picture"];

                                if (picture.Contains("data"))
                                {
                                    IDictionary data = (IDictionary) picture["data"];

                                    // Both values come from picture.data, and the cast expects
                                    // is_silhouette to be present as a boolean.
                                    fbFriend.ImageIsSilhouette = (bool) data["is_silhouette"];
                                    fbFriend.ImageUrl = data["url"] + string.Empty;
                                }
                            }

                            result.Add(fbFriend);
                        }

                        callback(result);
                    }
                    else
                    {
                        callback(null);
                    }
                });
        }
        else
        {
            ConnectToFacebook(success =>
            {
                if (success)
                {
                    GetInvitableFriends(callback);
                }
                else
                {
                    callback(null);
                }
            });
        }
    }

    /// <summary>
    /// Works in four stages: the SDK login, a Graph "me" request for id, names, email and gender, a
    /// post of those fields to save_facebook_user, and handling of the server's success flag and
    /// code. A failure in any of the first three stages reports false. The connect type is sent as
    /// its integer value and also decides whether a code 0 reply reloads the splash scene or calls
    /// back.
    /// </summary>
    public static void ConnectToFacebook(Action<bool> callback, FbConnectType connectType = FbConnectType.Unknown)
    {
        FacebookMethods.LoginFacebook(connected =>
        {
            if (connected)
            {
                FB.API("me?fields=id,first_name,last_name,email,gender", HttpMethod.GET,
                    delegate(IGraphResult apiResult)
                    {
                        if (string.IsNullOrEmpty(apiResult.Error))
                        {
                            IDictionary<string, object> dictionary = apiResult.ResultDictionary;
                            Dictionary<string, string> postData = new Dictionary<string, string>();

                            // The id is read without a key check, unlike the optional fields
                            // below, which are posted only when present.
                            postData.Add("fbid", dictionary["id"] + string.Empty);

                            if (dictionary.ContainsKey("first_name"))
                            {
                                postData.Add("fn", dictionary["first_name"] + string.Empty);
                                // The first name also becomes the in-game player name.
                                Player.Name = dictionary["first_name"] + string.Empty;
                            }

                            if (dictionary.ContainsKey("last_name"))
                            {
                                postData.Add("ln", dictionary["last_name"] + string.Empty);
                            }

                            if (dictionary.ContainsKey("email"))
                            {
                                postData.Add("e", dictionary["email"] + string.Empty);
                            }

                            if (dictionary.ContainsKey("gender"))
                            {
                                postData.Add("g", dictionary["gender"] + string.Empty);
                            }

                            // Cast to int and stringified, so the server gets the enum's
                            // underlying number.
                            postData.Add("fb_device", (int) connectType + string.Empty);

                            WwwManager.DoPost(WwwManager.API_URL + "save_facebook_user.php", postData,
                                response =>
                                {
                                    if (response != null)
                                    {
                                        IDictionary results = (IDictionary) Json.Deserialize(response);

                                        bool success = results.Contains("success") && (bool) results["success"];

                                        if (success)
                                        {
                                            // -1 is only the starting value, and TryParse
                                            // overwrites it. A missing code concatenates to an
                                            // empty string and fails to parse.
                                            int responseCode = -1;

                                            if (int.TryParse(results["code"] + string.Empty, out responseCode))
                                            {
                                                if (responseCode == 0)
                                                {
                                                    // The analytics event is logged only while the flag
                                                    // is still 0, which means on the first successful
                                                    // connect on this device; the flag is set right
                                                    // after.
                                                    if (PlayerPrefs.GetInt("FBConnected", 0) == 0)
                                                    {
                                                        //Fist time user is connecting to Facebook
                                                        FlurryAnalytics.logEvent("Connected to Facebook");
                                                    }

                                                    PlayerPrefs.SetInt("FBConnected", 1);
                                                    // Raises the stored part to at least 2 without
                                                    // lowering it: a stored 0 becomes 2, and a stored 5
                                                    // stays 5.
                                                    int prevPart = PlayerPrefs.GetInt(
                                                        "ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART",
                                                        0);
                                                    PlayerPrefs.SetInt(
                                                        "ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART",
                                                        prevPart > 2 ? prevPart: 2);

                                                    // For Server connects, JUST_LOGGED_IN is set and
                                                    // SplashScene is loaded, and the caller's callback
                                                    // is not invoked on this path.
                                                    if (connectType == FbConnectType.Server)
                                                    {
                                                        PlayerPrefs.SetInt("JUST_LOGGED_IN", 1);
                                                        SceneLoadingScript.Load("SplashScene", false);
                                                    }
                                                    else
                                                    {
                                                        callback(true);
                                                    }
                                                }
                                                else if (responseCode == 1)
                                                {
                                                    // Code 1 passes the reply's data and the caller's
                                                    // callback to FacebookSelectSession.Show, and this
                                                    // method does not call the callback itself here.
                                                    IDictionary data = (IDictionary) results["data"];

                                                    FacebookSelectSession.Show(callback, data);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            // A reply with success false clears FBConnected, so
                                            // the next successful connect counts as the first
                                            // again for the analytics event.
                                            PlayerPrefs.SetInt("FBConnected", 0);
                                            callback(false);
                                        }
                                    }
                                    else
                                    {
                                        callback(false);
                                    }
                                });
                        }
                        else
                        {
                            callback(false);
                        }
                    });
            }
            else
            {
                callback(false);
            }
        });
    }

    /// <summary>
    /// Sends an ask-for app request to one friend. It reports whether any recipient was addressed,
    /// the request ID, and the recipient IDs joined with commas. Without login it fails at once
    /// with nulls and does not try to connect.
    /// </summary>
    public static void AskForCoinsFromFriend(string message, string objectId, string friendId,
        Action<bool, string, string> callback)
    {
        if (FB.IsLoggedIn)
        {
            FB.AppRequest(
                message,
                OGActionType.ASKFOR,
                objectId,
                new[] {friendId},
                string.Empty,
                string.Empty,
                delegate(IAppRequestResult appRequestResult)
                {
                    Debug.Log(appRequestResult.RawResult);
                    if (string.IsNullOrEmpty(appRequestResult.Error))
                    {
                        int toCount = 0;

                        IList<string> toArr = new List<string>();

                        // Recipients come back either as flat keys "to[0]", "to[1]" and so on, or
                        // as the To list. The flat keys are used whenever "to[0]" exists.
                        if (appRequestResult.ResultDictionary.ContainsKey("to[0]"))
                        {
                            // Reads indices from 0 up to the first missing one, so a gap ends the
                            // scan, while empty IDs are skipped without stopping it. With
                            // to[0]="A" and to[1]="B", the list becomes A, B and toCount is 2.
                            for (int i = 0; appRequestResult.ResultDictionary.ContainsKey("to[" + i + "]"); i++)
                            {
                                string toId =
                                    appRequestResult.ResultDictionary["to[" + i + "]"] + string.Empty;

                                if (!string.IsNullOrEmpty(toId))
                                {
                                    toArr.Add(toId);
                                    toCount++;
                                }
                            }
                        }
                        else if (appRequestResult.To != null)
                        {
                            foreach (string to in appRequestResult.To)
                            {
                                toCount++;
                                toArr.Add(to);
                            }
                        }

                        // Copies the list into an array for String.Join. toCount equals the array
                        // length, since both grow together in each branch.
                        string[] arr = new string[toArr.Count];

                        for (int i = 0; i < toArr.Count; i++)
                        {
                            arr[i] = toArr[i];
                        }

                        // With A and B the callback gets true, the request ID and "A,B". With no
                        // recipients it gets false, the request ID and an empty string.
                        callback(
                            toCount > 0,
                            appRequestResult.RequestID,
                            toCount > 0 ? String.Join(",", arr) : string.Empty);
                    }
                    else
                    {
                        callback(false, null, null);
                    }
                });
        }
        else
        {
            callback(false, null, null);
        }
    }

    /// <summary>
    /// Follows the same flow as AskForCoinsFromFriend with the send action type, but only the
    /// success flag reaches the caller. It is true when the same two lookups find at least one
    /// non-empty recipient.
    /// </summary>
    public static void SendCoinsToFriend(string message, string objectId, string friendId, Action<bool> callback)
    {
        if (FB.IsLoggedIn)
        {
            FB.AppRequest(
                message,
                OGActionType.SEND,
                objectId,
                new[] {friendId},
                string.Empty,
                string.Empty,
                delegate(IAppRequestResult appRequestResult)
                {
                    if (string.IsNullOrEmpty(appRequestResult.Error))
                    {
                        int toCount = 0;

                        if (appRequestResult.ResultDictionary.ContainsKey("to[0]"))
                        {
                            for (int i = 0; appRequestResult.ResultDictionary.ContainsKey("to[" + i + "]"); i++)
                            {
                                string toId =
                                    appRequestResult.ResultDictionary["to[" + i + "]"] + string.Empty;

                                if (!string.IsNullOrEmpty(toId))
                                {
                                    toCount++;
                                }
                            }
                        }
                        else if (appRequestResult.To != null)
                        {
                            foreach (string to in appRequestResult.To)
                            {
                                toCount++;
                            }
                        }

                        callback(toCount > 0);
                    }
                    else
                    {
                        callback(false);
                    }
                });
        }
        else
        {
            callback(false);
        }
    }

    /// <summary>
    /// Posts the request ID, the recipient string and the amount as a decimal string, then reports
    /// the reply's success flag; a null reply gives false. The to argument is posted unchanged, so
    /// a comma-joined list like the one AskForCoinsFromFriend yields goes up as one field.
    /// </summary>
    public static void StoreRequests(string requestId, string to, long amount, Action<bool> callback)
    {
        Dictionary<string, string> postData = new Dictionary<string, string>();

        postData.Add("r", requestId);
        postData.Add("t", to);
        postData.Add("a", amount + string.Empty);

        WwwManager.DoPost(WwwManager.API_URL + "sent_requests.php", postData, response =>
        {
            Debug.Log(response);
            if (response != null)
            {
                IDictionary dict = (IDictionary) Json.Deserialize(response);

                bool success = dict.Contains("success") && (bool) dict["success"];

                if (success)
                {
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

    /// <summary>
    /// Posts the token under "gcm" and reports the success flag; the concatenation sends an empty
    /// string when the token is null. The three push-token methods below handle the reply the same
    /// way.
    /// </summary>
    public static void RegisterGcm(string gcmToken, Action<bool> callback)
    {
        var postData = new Dictionary<string, string>();

        postData.Add("gcm", gcmToken + string.Empty);

        WwwManager.DoPost(WwwManager.API_URL + "register_gcm.php", postData, response =>
        {
            if (response != null)
            {
                IDictionary dict = (IDictionary) Json.Deserialize(response);

                bool success = dict.Contains("success") && (bool) dict["success"];

                if (success)
                {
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

    /// <summary>
    /// Posts an empty form, so the request carries no token.
    /// </summary>
    public static void UnregisterGcm(Action<bool> callback)
    {
        var postData = new Dictionary<string, string>();

        WwwManager.DoPost(WwwManager.API_URL + "unregister_gcm.php", postData, response =>
        {
            if (response != null)
            {
                IDictionary dict = (IDictionary) Json.Deserialize(response);

                bool success = dict.Contains("success") && (bool) dict["success"];

                if (success)
                {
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

    /// <summary>
    /// Works like RegisterGcm, with the token sent under "apns".
    /// </summary>
    public static void RegisterApns(string apnsToken, Action<bool> callback)
    {
        var postData = new Dictionary<string, string>();

        postData.Add("apns", apnsToken + string.Empty);

        WwwManager.DoPost(WwwManager.API_URL + "register_apns.php", postData, response =>
        {
            if (response != null)
            {
                IDictionary dict = (IDictionary) Json.Deserialize(response);

                bool success = dict.Contains("success") && (bool) dict["success"];

                if (success)
                {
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

    /// <summary>
    /// Empty-form counterpart of RegisterApns, like UnregisterGcm.
    /// </summary>
    public static void UnregisterApns(Action<bool> callback)
    {
        var postData = new Dictionary<string, string>();

        WwwManager.DoPost(WwwManager.API_URL + "unregister_apns.php", postData, response =>
        {
            if (response != null)
            {
                IDictionary dict = (IDictionary) Json.Deserialize(response);

                bool success = dict.Contains("success") && (bool) dict["success"];

                if (success)
                {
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
