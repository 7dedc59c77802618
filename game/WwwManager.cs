/*
 * Sends signed POST requests to the game API and passes the reply text to a callback. The static
 * DoPost creates an object that survives scene loads and fills in uid, locale, weather and UTC
 * offset when they are absent. It then calls SetParams, which starts the DoPost coroutine. The
 * coroutine adds a SHA-1 auth value, posts the request, retries once after a request error, then
 * parses the reply as JSON. The callback receives the text on success, or null for unparseable
 * JSON, an "error" entry or an exception. Unless skipDestructionAtEnd is set, the object then
 * destroys itself, and hasReachedEnd marks completion.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Text;
using I2.Loc;
using System.Security.Cryptography;
public class WwwManager : MonoBehaviour
{
	private string privateKey = "YOUR_PRIVATE_KEY";

	public static string UID;
	public static string LOCALE_ID;

	public static string API_URL = "https://game-api.example/";

    public string url;
    public Dictionary<string, string> parameters;
    public Action<string> callback;
    public bool skipDestructionAtEnd;
    public bool hasReachedEnd;

    private bool prevError = false;
	public string jsonString;

    public void Awake()
    {
        DontDestroyOnLoad(gameObject);
    }

    public static WwwManager DoPost(string url, Dictionary<string, string> parameters, Action<string> callback, bool skipDestructionAtEnd = false)
    {
        GameObject go = new GameObject();
        go.name = "WwwManager (" + url + ")";

        WwwManager m = go.AddComponent<WwwManager>();
        // A dictionary passed by the caller is filled in place, so it gains the default keys.
        if (parameters == null) parameters = new Dictionary<string, string>();
        if (!parameters.ContainsKey("uid"))
        {
            // The uid is read from PlayerPrefs once and kept in the static field for later calls.
            // If neither source has one, the request goes out without uid and an error is logged.
            if (UID == null && PlayerPrefs.HasKey("uid"))
            {
                UID = PlayerPrefs.GetString("uid");
                parameters.Add("uid", UID);
            }
            else if (UID != null)
            {
                parameters.Add("uid", UID);
            }
            else
            {
                Debug.LogError("Missing PlayerPref with name uid.");
            }
        }
        if (!parameters.ContainsKey("l"))
        {
            if (LOCALE_ID == null)
            {
                LOCALE_ID = ScriptLocalization.Get("LOCALE_ID");
            }
            parameters.Add("l", LOCALE_ID);
        }
        // add the weather
        if (!parameters.ContainsKey("w"))
        {
            parameters.Add("w", Player.WeatherEnergyFactor + string.Empty);
        }
        // add time zone
        if (!parameters.ContainsKey("utc"))
        {
            DateTime utc = System.DateTime.UtcNow;
            // Only the whole-hour part of the offset is sent, so an offset of +05:30 gives "5".
            parameters.Add("utc", TimeZoneInfo.Local.GetUtcOffset(utc).Hours + string.Empty);
        }

        m.SetParams(url, parameters, callback, skipDestructionAtEnd);

        return m;
    }

    public void SetParams(string url, Dictionary<string, string> parameters, Action<string> callback, bool skipDestructionAtEnd = false)
    {
        this.url = url;
        this.parameters = parameters;
        this.callback = callback;
        this.skipDestructionAtEnd = skipDestructionAtEnd;
        StartCoroutine(DoPost());
    }

	public IEnumerator DoPost()
	{
		// The callback is copied into a local variable and cleared after each call, so every
		// outcome invokes it at most once.
		Action<string> thisCallback = callback;

		string parametersStr = string.Empty;
		// Only the values are joined, in key order and without separators. For example, keys l,
		// uid, utc and w contribute their values in that order.
		foreach( var p in parameters.OrderBy(x => x.Key))
		{
			parametersStr += p.Value;
		}

		// The hash covers the private key, then the joined values, then the key again, and is sent
		// as lowercase hex.
		string auth = CalculateSHA1(privateKey + parametersStr + privateKey, Encoding.UTF8).ToLower();
		if(url.Contains("?"))
		{
			url += "&auth="+auth;
		}
		else
		{
			url += "?auth="+auth;
		}

		using (UnityWebRequest postRequest = UnityWebRequest.Post (url, parameters))
		{
			// Send yields until the request finishes, and the loop is an additional wait on
			// isDone.
			yield return  postRequest.Send ();
			while (! postRequest.isDone) {
				yield return null;
			}
			if (postRequest.error != null) {
				int lastIndex = url.LastIndexOf ("/");
				string methodName = url.Substring (lastIndex + 1);

				// On the first error, the coroutine restarts on the same component. The yield
				// break leaves before the try/finally below, so the object is not destroyed. On a
				// second error, a popup is shown, the error is logged and parsing still runs on
				// the failed reply.
				if (!prevError) {
					prevError = true;
					StartCoroutine (DoPost ());
					yield break;
				} else {
					SimplePopupHandler.ShowSimplePopup ("Error", "An error ocurred while calling " + methodName + ". " + postRequest.error, "Okay");
				}
			
				Debug.LogError ("An error ocurred while calling " + methodName + ". " + postRequest.error);
			}
			//Parsing
			try {
				IDictionary json = (IDictionary) MiniJSON.Json.Deserialize (postRequest.downloadHandler.text);
				if (json == null) {
					int lastIndex = url.LastIndexOf ("/");
					string methodName = url.Substring (lastIndex + 1);
					SimplePopupHandler.ShowSimplePopup("Error", "The script " + methodName + " returned unparceable json.\n\nResults: " + postRequest.downloadHandler.text, "Okay");

					Debug.LogError("The script " + methodName + " returned unparceable json.\n\nResults: " + postRequest.downloadHandler.text);

					if (thisCallback != null) {
						thisCallback (null);
						thisCallback = null;
					}
				} else {
					// Any non-null "error" entry in the parsed object is treated as a failure, and
					// the callback receives null.
					if (json ["error"] != null) {
						int lastIndex = url.LastIndexOf ("/");
						string methodName = url.Substring (lastIndex + 1);
						SimplePopupHandler.ShowSimplePopup("Error", "The script " + methodName + " returned an error.\n\nError: " + json["error"], "Okay");

						Debug.LogError("The script " + methodName + " returned an error.\n\nError: " + json["error"]);

						Debug.LogError(postRequest.downloadHandler.text);
						if (thisCallback != null) {
							thisCallback (null);
							thisCallback = null;
						}
					} else {
						if (thisCallback != null) {
							thisCallback (postRequest.downloadHandler.text);
							thisCallback = null;
						}
					}
				}
				// The raw reply stays on the component. With skipDestructionAtEnd set, the object
				// remains, so this text and hasReachedEnd can be read after the callback.
				jsonString = postRequest.downloadHandler.text;
			} catch (Exception e) {
				Debug.LogError ("Parameters: " + parameters);
				Debug.LogError (e.Message);
				Debug.LogError (e.StackTrace);
				if (thisCallback != null) {
					thisCallback (null);
					thisCallback = null;
				}
			} finally {
				// The finally block runs after success, after each reported failure and after
				// caught exceptions, so hasReachedEnd is set on every path that reaches parsing.
				if (!skipDestructionAtEnd) {
					Destroy (gameObject);
				}
				hasReachedEnd = true;
			}
		}
	}

	public static string CalculateSHA1(string text, Encoding enc)
	{
		byte[] buffer = enc.GetBytes(text);
		SHA1CryptoServiceProvider cryptoTransformSHA1 = new SHA1CryptoServiceProvider();
		// BitConverter gives uppercase hex pairs joined by dashes. Removing the dashes leaves 40
		// characters for a 20-byte SHA-1 hash.
		string hash = BitConverter.ToString(cryptoTransformSHA1.ComputeHash(buffer)).Replace("-", "");
		return hash;
	}

    public static string APIRequestURI(string methodName)
    {
        // Builds the base URL, then "api/", then the method name, so "login" ends the address with
        // "api/login".
        string uri = API_URL + "api/";
        uri += methodName;
        return uri;
    }

	/// <summary>
	/// Quotes each key and value and joins them inside braces, so {a:1, b:2} becomes {"a": "1","b":
	/// "2"}, with every value written as a string.
	/// </summary>
	private string MyDictionaryToJson(Dictionary<string, string> dict)
	{
		var entries = dict.Select(d => string.Format("\"{0}\": \"{1}\"", d.Key, d.Value.ToString()));
		return "{" + string.Join(",", entries.ToArray()) + "}";
	}

	private string MyStringDictionaryToJson(Dictionary<string, string> dict)
	{
		var entries = dict.Select(d => string.Format("\"{0}\": \"{1}\"", d.Key, d.Value.ToString()));
		return "{" + string.Join(",", entries.ToArray()) + "}";
	}
}
