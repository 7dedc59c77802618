/*
 * Creates a quest manager for a city under SceneContainer and publishes it as the static Instance.
 * RefreshQuests posts the city id to get_quests.php and passes the parsed reply to RenderQuest. On
 * code 0, RenderQuest spawns a pin point prefab at the quest's position under PinPoints. Whatever
 * the code, it shows or hides the ActiveQuestButton, if present, according to active_quest.
 * HidePinPointAndRefresh runs after a quest is accepted or completed: it animates the current pin
 * point away, destroys it and requests quests again, so a new pin can replace it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Globalization;

public class QuestManager : MonoBehaviour {

	private long cityId;

	public GameObject ActivePinPoint;

	public static QuestManager Instance;

	public static QuestManager Init(long cityId)
	{
		var go = new GameObject("QuestManager (cityId: " + cityId + ", uid: " + PlayerPrefs.GetString("uid") + ")");
		go.transform.parent = GameObject.Find("SceneContainer").transform;
		QuestManager questManager = go.AddComponent<QuestManager>();
		questManager.SetCityId(cityId);

		// Each Init replaces the static Instance, so calls through Instance reach the newest
		// manager.
		Instance = questManager;

		return questManager;
	}

	public void HidePinPointAndRefresh()
	{
		StartCoroutine ("delayedHideAndRefresh");
	}

	IEnumerator delayedHideAndRefresh()
	{
		// There is one pause before the pop-in and another after it, so the pin point is destroyed
		// only once the second pause ends.
		yield return Yielders.Get(1f);
		
		ActivePinPoint.GetComponentInChildren<PinPointScript> ().PopIn (); 
		yield return Yielders.Get(0.5f);
		Destroy (ActivePinPoint.gameObject);
		RefreshQuests ();
	}

	public void RefreshQuests()
	{		
		Dictionary<string, string> parameter = new Dictionary<string, string> ();		
		parameter.Add ("c", cityId + string.Empty);
		WwwManager.DoPost(WwwManager.API_URL + "get_quests.php", parameter, delegate(string results) {
			if (results != null) {
				var baseObject = Json.Deserialize (results) as System.Collections.IDictionary;
				RenderQuest (baseObject);
			}
		});
	}

	public void SetCityId(long cityId)
	{
		this.cityId = cityId;
	}

	public void RenderQuest(System.Collections.IDictionary baseObject)
	{
		int code = 1;
		// A missing or unreadable code defaults to 1, so no pin point is created.
		if (!int.TryParse (baseObject["code"] + string.Empty, out code)) code = 1;

		if (code == 0)
		{
			var data = baseObject["data"] as System.Collections.IDictionary;
						
			var pinPoints = GameObject.Find("PinPoints");
						
			if (pinPoints != null)
			{
				float positionX;
				float positionY;
				float positionZ;
				long questId;
				
				// A bad id leaves questId at 0. The positions are parsed with the invariant
				// culture, so a decimal point reads the same in any device locale, but a missing
				// or non-numeric value throws.
				long.TryParse(data["id"] + string.Empty, out questId);
				
				positionX = float.Parse(data["position_x"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
				positionY = float.Parse(data["position_y"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
				positionZ = float.Parse(data["position_z"] + string.Empty, NumberStyles.Any, CultureInfo.InvariantCulture);
				
				GameObject questPinPointContainer = GameObject.Instantiate(Resources.Load("GlobalResources/Quests/QuestPinPointContainer") as GameObject);
				questPinPointContainer.transform.parent = pinPoints.transform;
				questPinPointContainer.transform.localPosition = new Vector3(positionX, positionY, positionZ);
                
				questPinPointContainer.GetComponent<QuestPinpointScript>().SetCharacterResource(data["character_image_url"] + string.Empty);
                
				// The pin is shown by day and hidden otherwise.
				if ((int)Player.timeStatus == (int)DayTime.Day)
				{
					questPinPointContainer.GetComponentInChildren<PinPointScript>().Show();
				}
				else 
				{
					questPinPointContainer.GetComponentInChildren<PinPointScript>().Hide();
				}
                
				questPinPointContainer.GetComponentInChildren<PinPointScript>().ObjectId = questId;

				ActivePinPoint = questPinPointContainer;
			}
			else
			{
				Debug.LogError("GameObject 'PinPoints' not found.");
			}

			
		}
		
		var activeQuestButton = GameObject.Find("ActiveQuestButton");
		
		if (activeQuestButton != null)
		{
			long activeQuestId;
			// An unreadable or non-positive active_quest hides the button; a positive one shows it
			// and sets its QuestId.
			if (long.TryParse(baseObject ["active_quest"] + string.Empty, out activeQuestId))
			{
				if (activeQuestId > 0)
				{
					activeQuestButton.GetComponent<ActiveQuestButtonScript> ().Show ();
					activeQuestButton.GetComponent<ActiveQuestButtonScript> ().QuestId = activeQuestId;
				}
				else
				{
					activeQuestButton.GetComponent<ActiveQuestButtonScript> ().Hide ();
				}
			}
			else 
			{
				activeQuestButton.GetComponent<ActiveQuestButtonScript> ().Hide ();
			}
		}
	}
}
