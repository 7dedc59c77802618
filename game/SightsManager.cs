/*
 * Manages a city's sight pinpoints. Init builds a manager object under "SceneContainer", loads its
 * three pin sprites and publishes it as the static Instance, so the most recent Init wins.
 * RefreshSights posts the city id to the server and passes the returned list to RenderSights.
 * RenderSights asks PinPointManager for one pinpoint per sight and sets its sprite, status and
 * clickability from the sight before it. Each rendered pinpoint is kept in a list that
 * ShowPinpoints shows again and makes clickable.
 */
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using MiniJSON;
using UnityEngine;

public class SightsManager : MonoBehaviour
{
	private long cityId;

	public static SightsManager Instance;

	public Sprite lockedSprite;

	public Sprite unlockedSprite;

	public Sprite completedSprite;

	/// <summary>
	/// Appended to on every render, and read only by ShowPinpoints.
	/// </summary>
	private IList<PinPointScript> pinPoints = new List<PinPointScript>();

	public static SightsManager Init(long cityId)
	{
		GameObject gameObject = new GameObject();
		gameObject.name = "SightsManager (cityId: " + cityId + ", uid: " + PlayerPrefs.GetString("uid") + ")";
		gameObject.transform.parent = GameObject.Find("SceneContainer").transform;
		SightsManager sightsManager = gameObject.AddComponent<SightsManager>();
		sightsManager.setCityId(cityId);
		// The loop stops as soon as all three sprites are found; any name not matched leaves its
		// sprite null.
		Sprite[] array = Resources.LoadAll<Sprite>("GlobalResources/All/CityMenu/CityMenuAndPinpoints");
		Sprite[] array2 = array;
		foreach (Sprite sprite in array2)
		{
			if (sprite.name.Equals("PinPointSpecialPlaceLocked"))
			{
				sightsManager.lockedSprite = sprite;
			}
			else if (sprite.name.Equals("PinPointSpecialPlaceFinished"))
			{
				sightsManager.completedSprite = sprite;
			}
			else if (sprite.name.Equals("PinPointSpecialPlace"))
			{
				sightsManager.unlockedSprite = sprite;
			}
			if (sightsManager.unlockedSprite != null && sightsManager.completedSprite != null && sightsManager.lockedSprite != null)
			{
				break;
			}
		}
		// Unloads unused assets right after the sprite search, so sprites this manager does not
		// keep can be freed.
		Resources.UnloadUnusedAssets();
		Instance = sightsManager;
		return sightsManager;
	}

	private void setCityId(long cityId)
	{
		this.cityId = cityId;
	}

	public void ShowPinpoints()
	{
		if (pinPoints == null)
		{
			return;
		}
		foreach (PinPointScript pinPoint in pinPoints)
		{
			bool mayClick = true;
			pinPoint.Show();
			pinPoint.mayClick = mayClick;
		}
	}

	public void RefreshSights()
	{
		Dictionary<string, string> dictionary = new Dictionary<string, string>();
		dictionary.Add("c", string.Empty + cityId);
		// A null response is ignored silently; a missing or false "success" flag is logged and
		// nothing is rendered.
		WwwManager.DoPost(WwwManager.API_URL + "get_sights.php", dictionary, delegate(string results)
		{
			if (results != null)
			{
				IDictionary dictionary2 = (IDictionary)Json.Deserialize(results);
				if (dictionary2["success"] == null || !(bool)dictionary2["success"])
				{
					Debug.LogError("Failure in getUserJobs: " + results);
				}
				else
				{
					IList sightList = (IList)dictionary2["data"];
					RenderSights(sightList);
				}
			}
		}, false);
	}

	public void RenderSights(IList sightList)
	{
		// Carries the previous sight's completed flag, so a sight is clickable only if the one
		// before it is completed; the first sight always starts clickable. For sights marked
		// completed, not completed, not completed, the statuses come out Completed, Unlocked,
		// Locked.
		bool mayClick = true;
		foreach (IDictionary sight in sightList)
		{
			bool flag = int.Parse(string.Concat(sight["completed"], string.Empty)) == 1;
			long result;
			int result2;
			// An entry whose order number does not parse is skipped without changing the carried
			// flag.
			if (!int.TryParse(string.Concat(sight["order_number"], string.Empty), out result2))
			{
				continue;
			}
			// An unparsable id or a missing pinpoint still passes this sight's completed flag on
			// to the next one.
			if (!long.TryParse(string.Concat(sight["id"], string.Empty), out result))
			{
				mayClick = flag;
				continue;
			}
			PinPointScript pinPointScript = PinPointManager.Instance.ShowPinpoint(PinPointTypes.SIGHT, result, result2);
			if (!(pinPointScript != null))
			{
				mayClick = flag;
				continue;
			}
			// Added before the branches below, which read it back to set Status.
			pinPointScript.gameObject.AddComponent<SightSeeingPinPoint>();
			if (mayClick && !flag)
			{
				pinPointScript.GetComponentInChildren<SpriteRenderer>().sprite = unlockedSprite;
				pinPointScript.GetComponent<SightSeeingPinPoint>().Status = SightPinPointStatus.Unlocked;
				// The camera flash animation is created only when the pinpoint has none yet.
				if (!pinPointScript.AttentionAnimation)
				{
					GameObject prefab = Resources.Load<GameObject>("GlobalResources/All/PinPoints/PinPointSightSeeingCameraFlash");
					SightSeeingAnimations.InitPinpointAnimation(prefab, pinPointScript);
				}
				pinPointScript.ShouldShowAttentionAnimation = true;
				pinPointScript.mayClick = true;
			}
			else if (mayClick && flag)
			{
				pinPointScript.GetComponentInChildren<SpriteRenderer>().sprite = completedSprite;
				pinPointScript.mayClick = true;
				pinPointScript.ShouldShowAttentionAnimation = false;
				pinPointScript.GetComponent<SightSeeingPinPoint>().Status = SightPinPointStatus.Completed;
			}
			else
			{
				pinPointScript.GetComponentInChildren<SpriteRenderer>().sprite = lockedSprite;
				pinPointScript.mayClick = false;
				pinPointScript.ShouldShowAttentionAnimation = false;
				pinPointScript.GetComponent<SightSeeingPinPoint>().Status = SightPinPointStatus.Locked;
			}
			if (pinPointScript != null)
			{
				pinPoints.Add(pinPointScript);
			}
			// By day the pinpoint is shown directly, otherwise it pops in.
			if (Player.timeStatus == DayTime.Day)
			{
				pinPointScript.Show();
			}
			else
			{
				pinPointScript.PopIn();
			}
			pinPointScript.mayClick = mayClick;
			mayClick = flag;
		}
	}
}
