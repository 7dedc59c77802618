using System.Collections;
using System.Linq;
using System;
using UnityEngine;

public class PinPointManager : MonoBehaviour
{
	public DayTime PinPointsTime;									// Used to check if the Pinpoints needs to be updated after a time change
	public GameObject PinPointsContainer;							// Contains all the pinpoint objects, to set them visible
	public static PinPointManager Instance;							// Ref to this script
	public PinPointScript[] pinPoints;

	/// <summary>
	/// Creates the manager object under SceneContainer, publishes it as Instance and then
	/// initialises the other city managers; it needs objects named "PinPoints" and "SceneContainer"
	/// in the scene.
	/// </summary>
	public static PinPointManager Init(long cityId)
	{
		GameObject managerObject = new GameObject { name = "PinPointManager (cityId: " + cityId + ", uid: " + PlayerPrefs.GetString("uid") + ")" };
		var manager = managerObject.AddComponent<PinPointManager>();
		manager.PinPointsContainer = GameObject.Find("PinPoints");
		// Passing true also collects pinpoints that are currently inactive, so hidden ones can be
		// shown later.
		manager.pinPoints = manager.PinPointsContainer.GetComponentsInChildren<PinPointScript>(true);

		// Set the PinpointManager to the SceneContainer, so it is easy to find
		managerObject.transform.parent = GameObject.Find("SceneContainer").transform;
		
		// Set the ref
		Instance = manager;

		// Update the job manager
		JobsManager.Init(cityId);

		// Update the Quest manager
		QuestManager.Init(cityId);

		// Update the Sights manager
		SightsManager.Init(cityId);

		// Update the Travel tickets manager
		TravelTicketsManager.Init(cityId);

		// Update the Encounter manager
		EncountersManager.Init(cityId);

		// Update the Achievements manager
		AchievementsManager.Init(true);

		return manager;
	}
	
	private void Start()
	{
		// Refresh the pinpints
		StartCoroutine(refreshPinpoints());
	}

	/// <summary>
	/// Pops in every pinpoint and frees job requests before the refresh shows the set for the new
	/// time of day.
	/// </summary>
	public void TimeChanged(DayTime dayOrNight)
	{
		foreach (var pin in pinPoints)
		{
			pin.PopIn();

			// Deactivate job requests
			if (pin.PinpointType == PinPointTypes.REQUEST)
			{
				// An ObjectId of 0 marks a request pinpoint as free for ShowPinpoint to reuse.
				pin.ObjectId = 0L;
			}

			// Toggle resting for hotel and sleeping on street pinpoints
			if (pin.PinpointType == PinPointTypes.HOTEL)
			{
				pin.SleepingParticleSystem.SetActive(dayOrNight == DayTime.Night);
			}
			else if (pin.PinpointType == PinPointTypes.SLEEP_ON_STREET)
			{
				pin.SleepingParticleSystem.SetActive(dayOrNight == DayTime.Night);
			}
		}

		// Refresh the pinpoints
		StartCoroutine(refreshPinpoints());
	}
	
	IEnumerator refreshPinpoints()
	{
		var rnd = new System.Random();
		// Shuffling makes each refresh pick different pinpoints when several share a type.
		pinPoints = pinPoints.OrderBy(x => rnd.Next()).ToArray();

		// The yields spread the work over several frames instead of doing it all in one.
		yield return null;

		if(Player.timeStatus == DayTime.Day)
		{
			// Tourist center
			ShowPinpoint(PinPointTypes.TOURIST_CENTER);

			// Travel center
			ShowPinpoint(PinPointTypes.TRAVEL_CENTER);

			// Newspaper
			ShowPinpoint(PinPointTypes.NEWSPAPER);

			// Guitar
			ShowPinpoint(PinPointTypes.GUITAR);

			yield return null;

			// The second single-question pinpoint is taken from the rest, so two separate ones are
			// shown.
			var firstQuestion = ShowPinpoint(PinPointTypes.SINGLEQUESTION, 1L);
			var secondQuestion = pinPoints.FirstOrDefault(x => x.PinpointType == PinPointTypes.SINGLEQUESTION && x != firstQuestion);
			if(secondQuestion != null)
			{
				secondQuestion.ObjectId = 1L;
				if(!secondQuestion.nightObject)
				{
					secondQuestion.Show();
				}
			}

			yield return null;
			
			// Quests
			if(QuestManager.Instance.ActivePinPoint != null)
			{
				QuestManager.Instance.ActivePinPoint.GetComponentInChildren<PinPointScript>().Show();
			}

			yield return null;

			// SightsManager
			if(SightsManager.Instance != null)
			{
				SightsManager.Instance.ShowPinpoints();
			}
			
			JobsManager.Instance.ShowAll();
		}
		else
		{
			// Sleep on street
			ShowPinpoint(PinPointTypes.SLEEP_ON_STREET);

			// Hotel
			ShowPinpoint(PinPointTypes.HOTEL);

			yield return null;

			// Quests
			if(QuestManager.Instance.ActivePinPoint != null)
			{
				QuestManager.Instance.ActivePinPoint.GetComponentInChildren<PinPointScript>().PopIn();
			}
		}

		yield return null;

		// Recorded only at the end, so it matches the time of day the pins were built for.
		PinPointsTime = Player.timeStatus;
	}

	/// <summary>
	/// Picks a random pinpoint of the type and sets its ObjectId; it is shown only when its
	/// nightObject flag matches the current time of day. Returns null and logs an error when none
	/// matches.
	/// </summary>
	public PinPointScript ShowPinpoint(PinPointTypes type, long objectId = 0L, long objectExtra = -1L, bool show = true)
	{
		var rnd = new System.Random();
		pinPoints = pinPoints.OrderBy(x => rnd.Next()).ToArray();
		PinPointScript activePinpoint;

		// When this type is called for, we want the pinpoint of type JOB_GAME/JOB_QUIZ/REQUEST
		if(type == PinPointTypes.JOB_GAME || type == PinPointTypes.JOB_QUIZ || type == PinPointTypes.REQUEST)
		{
			// Job and request types take only a free pinpoint, one with ObjectId 0, so a pinpoint
			// already in use is not taken again.
			activePinpoint = pinPoints.FirstOrDefault(x => x.PinpointType == type && x.ObjectId == 0L);
		}
		else
		{
			// An objectExtra of -1 means no extra filter.
			if(objectExtra != -1L)
			{
				activePinpoint = pinPoints.FirstOrDefault(x => x.PinpointType == type && x.ObjectExtra == objectExtra);
			}
			else
			{
				activePinpoint = pinPoints.FirstOrDefault(x => x.PinpointType == type && x.ObjectId == 0L) ?? pinPoints.FirstOrDefault(x => x.PinpointType == type);
			}
		}

		if(activePinpoint != null)
		{
			activePinpoint.ObjectId = objectId;

			if(show)
			{
				if(Player.timeStatus == DayTime.Day && !activePinpoint.nightObject || Player.timeStatus == DayTime.Night && activePinpoint.nightObject)
				{
					activePinpoint.Show();
				}
			}
		}
		else
		{
			Debug.LogError("Could not find pinpoint of type " + type + " and extra = " + objectExtra);
		}

		return activePinpoint;
	}

	public PinPointScript GetPinpoint(PinPointTypes type)
	{
		return this.pinPoints.FirstOrDefault(x => x.PinpointType == type);
	}
}
