/*
 * Holds one souvenir's data and its claimed and tried flags, and wraps the server calls for
 * souvenirs. GetSouvenirImage is a coroutine that looks up a golden sprite by name in an asset
 * bundle prefab. GetSouvenir, StartSouvenir and SaveSouvenirResults each post the souvenir id,
 * parse the JSON response and report through a callback. On every failure path they pass null or
 * false with -1, so callers never see an exception from a missing response.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using MiniJSON;
using UnityEngine;

public class Souvenir
{
	public int id;

	public int jobId;

	public string jobName;

	public string jobSceneName;

	public string name;

	public string spriteName;

	public string localName;

	public string localDescriptionShort;

	public string localDescription;

	public int orderNumber;

	public bool hasClaimed;

	public int questionCorrectsNeeded;

	public int coinsNeeded;

	public bool hasEnteredGame;

	public bool hasTried;

	/// <summary>
	/// hasEnteredGame and hasTried are not set here and start false.
	/// </summary>
	public Souvenir(int id, int jobId, string jobName, string jobSceneName, int orderNumber, string spriteName, string name, string localName, string localDescriptionShort, string localDescription, int questionCorrectsNeeded, int coinsNeeded, bool hasClaimed)
	{
		this.id = id;
		this.jobId = jobId;
		this.jobName = jobName;
		this.jobSceneName = jobSceneName;
		this.orderNumber = orderNumber;
		this.name = name;
		this.spriteName = spriteName;
		this.localName = localName;
		this.localDescriptionShort = localDescriptionShort;
		this.localDescription = localDescription;
		this.questionCorrectsNeeded = questionCorrectsNeeded;
		this.coinsNeeded = coinsNeeded;
		this.hasClaimed = hasClaimed;
	}

	public void claim(int coinsGained)
	{
		// Claiming only sets hasClaimed, and a second call changes nothing.
		if (!hasClaimed)
		{
			hasClaimed = true;
		}
	}

	public void mark(int coinsGained)
	{
		if (!hasTried)
		{
			hasTried = true;
		}
	}

	/// <summary>
	/// Must run as a coroutine, since it waits for the asset bundle load. The callback is called
	/// once, with the first sprite whose name matches, or with null if the prefab or a match is
	/// missing.
	/// </summary>
	public static IEnumerator GetSouvenirImage(string name, Action<Sprite> callback)
	{
		AssetBundleLoadAssetOperation loadAsset = AssetBundleManager.LoadAssetAsync("assets/common-assets", "GoldenSouvenirsPrefab", typeof(GameObject));
		yield return loadAsset;
		GameObject go = loadAsset.GetAsset<GameObject>();
		if (go != null)
		{
			GoldenSouvenirs sprites = go.GetComponent<GoldenSouvenirs>();
			for (int i = 0; i < sprites.GoldenSprites.Length; i++)
			{
				Sprite sprite = sprites.GoldenSprites[i];
				if (sprite.name.Equals(name))
				{
					callback(sprite);
					yield break;
				}
			}
		}
		callback(null);
	}

	/// <summary>
	/// Hands the callback the "data" dictionary only when the response has "success" and "code" is
	/// 0; in every other case the callback gets null.
	/// </summary>
	public static void GetSouvenir(long souvenirId, Action<IDictionary> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("s", string.Empty + souvenirId);
		WwwManager.DoPost(WwwManager.API_URL + "get_souvenir.php", dictionary, delegate(string results)
		{
			if (results != null)
			{
				IDictionary dictionary2 = (IDictionary)Json.Deserialize(results);
				if (dictionary2.Contains("success"))
				{
					int result = -1;
					// A missing or unparsable code counts as -1, which falls into the failure
					// branch.
					if (!int.TryParse(string.Concat(dictionary2["code"], string.Empty), out result)) result = -1;
					if (result == 0)
					{
						callback((IDictionary)dictionary2["data"]);
					}
					else
					{
						callback(null);
					}
				}
				else
				{
					callback(null);
				}
			}
			else
			{
				callback(null);
			}
		}, false);
	}

	public static void StartSouvenir(long souvenirId, Action<bool, int> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("s", string.Empty + souvenirId);
		// The request always asks for tickets to be used.
		dictionary.Add("use_tickets", "1");
		WwwManager.DoPost(WwwManager.API_URL + "apply_to_souvenir.php", dictionary, delegate(string results)
		{
			if (results != null)
			{
				IDictionary dictionary2 = (IDictionary)Json.Deserialize(results);
				if (dictionary2.Contains("success"))
				{
					int result = -1;
					if (!int.TryParse(string.Concat(dictionary2["code"], string.Empty), out result)) result = -1;
					// Code 0 reports success with 0. Code 1 reports failure with the integer from
					// "data", or 0 if it does not parse. Any other code, or a bad response,
					// reports failure with -1.
					if (result == 0)
					{
						callback(true, 0);
					}
					else if (result == 1)
					{
						int result2 = 0;
						int.TryParse(string.Concat(dictionary2["data"], string.Empty), out result2);
						callback(false, result2);
					}
					else
					{
						callback(false, -1);
					}
				}
				else
				{
					callback(false, -1);
				}
			}
			else
			{
				callback(false, -1);
			}
		}, false);
	}

	/// <summary>
	/// Sends id, earnings and correct answers as strings. Any response containing "success" is
	/// passed on whole, whatever that flag's value, and callers read its "data" entry themselves.
	/// </summary>
	public static void SaveSouvenirResults(long souvenirId, long earned, long correctAnswers, Action<IDictionary> callback)
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("s", string.Empty + souvenirId);
		dictionary.Add("e", string.Empty + earned);
		dictionary.Add("c", string.Empty + correctAnswers);
		WwwManager.DoPost(WwwManager.API_URL + "save_souvenir_results.php", dictionary, delegate(string results)
		{
			if (results != null)
			{
				IDictionary dictionary2 = (IDictionary)Json.Deserialize(results);
				if (dictionary2.Contains("success"))
				{
					callback(dictionary2);
				}
				else
				{
					callback(null);
				}
			}
			else
			{
				callback(null);
			}
		}, false);
	}
}
