/*
 * Creates a manager object under SceneContainer for one city, fetches that city's user jobs from
 * the server after a short delay, and turns each job into a Job record and a map pinpoint. Init
 * has to run first: it builds the VisiblePinPoints list, stores the city id and sets the static
 * Instance. Refresh starts the coroutine, whose POST callback parses the JSON reply and passes its
 * "jobs" list to RenderJobs. RenderJobs fills the static fetchedJobs table keyed by user job id,
 * which GetJob reads and which is shared by every JobsManager.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using Holoville.HOTween;
using Holoville.HOTween.Plugins;

public class JobsManager : MonoBehaviour 
{
	private long cityId;
	/// <summary>
	/// Stays null until RenderJobs parses its first job.
	/// </summary>
	public static IDictionary<long, Job> fetchedJobs;
	public IList<PinPointScript> VisiblePinPoints;

	public static JobsManager Instance;
	public bool Initiated;

	public static JobsManager Init(long cityId)
	{
		GameObject jobsManagerPrefab = new GameObject ();

		jobsManagerPrefab.name = "JobsManager (cityId: " + cityId + ", uid: " + PlayerPrefs.GetString ("uid") + ")";
		jobsManagerPrefab.transform.parent = GameObject.Find ("SceneContainer").transform;

		JobsManager jobsManager = jobsManagerPrefab.AddComponent <JobsManager>();
		// RenderJobs and ShowAll use this list, and only Init creates it.
		jobsManager.VisiblePinPoints = new List<PinPointScript> ();

		jobsManager.setCityId (cityId);

		Instance = jobsManager;

		return jobsManager;
	}

	/// <summary>
	/// Returns null both before any fetch and for an id that was never rendered.
	/// </summary>
	public static Job GetJob(long userJobId)
	{
		if(fetchedJobs != null && fetchedJobs.ContainsKey(userJobId))
			return fetchedJobs [userJobId];
		else
			return null;
	}

	private void setCityId(long cityId)
	{
		this.cityId = cityId;
	}

	public void ShowAll()
	{
		foreach (PinPointScript script in VisiblePinPoints)
			script.Show ();
	}

	public void Refresh()
	{
		StartCoroutine(refreshUserJobs());
	}

	private IEnumerator refreshUserJobs()
	{
		yield return Yielders.Get (0.5f);

		Dictionary<string, string> dict = new Dictionary<string, string>();
		// The city id is sent as a string under the key "c".
		dict.Add("c", "" + cityId);

		WwwManager.DoPost(WwwManager.API_URL + "get_user_jobs.php", dict, (string results) => {
			if(results != null)
			{
				IDictionary data = (IDictionary) Json.Deserialize(results);

				// A missing or false success flag ends the callback, leaving stored jobs and
				// pinpoints as they were.
				if(data["success"] == null || !(bool)data["success"])
				{
					return;
				}

				IDictionary response = (IDictionary) data["data"];
				IList jobs = (IList) response["jobs"];

				RenderJobs(jobs);
			}
		}, false);
	}

	public void RenderJobs(IList jobList)
	{
		// Set before the loop, so it becomes true even for an empty list.
		Initiated = true;

		foreach(IDictionary job in jobList)
		{
			long userJobId;

			// Entries whose user_job_id does not parse are skipped entirely, while other numeric
			// fields that fail to parse stay 0; for example, an energy value of "abc" gives Energy
			// 0.
			if(long.TryParse(job["user_job_id"] + "", out userJobId))
			{
				string type = (string)job["job_type"];
				long jobId;
				long.TryParse (job["job_id"] + "", out jobId);

				string name = job["name"] + "";
				string imageURL = job["image_url"] + "";
				string sceneName = job["scene_name"] + "";
				string localName = job["local_name"] + "";
				string descriptionShort = job["local_short_description"] + "";
				string descriptionBoss = job["local_boss_description"] + "";
				string description = job["local_description"] + "";

				int maxSalary; int.TryParse (job ["max_salary"] + "", out maxSalary);
				int salaryPerItem; int.TryParse (job ["salary_per_item"] + "", out salaryPerItem);
				int minSuccessSalary; int.TryParse (job ["min_success_salary"] + "", out minSuccessSalary);
				int energy; int.TryParse (job ["energy"] + "", out energy);
				int jobLevel; int.TryParse (job ["job_level"] + "", out jobLevel);

				Job job1 = new Job ();
				job1.JobId = jobId;
				job1.UserJobId = userJobId;
				job1.JobName = name;
				job1.SceneName = sceneName;
				job1.LocalName = localName;
				job1.DescriptionShort = descriptionShort;
				job1.DescriptionBoss = descriptionBoss;
				job1.Description = description;
				job1.MaxSalary = maxSalary;
				job1.SalaryPerItem = salaryPerItem;
				job1.MinSuccessSalary = minSuccessSalary;
				job1.Energy = energy;
				job1.JobLevel = jobLevel;

				if (fetchedJobs == null) 
				{
					fetchedJobs = new Dictionary<long, Job> ();
				}

				// A later fetch of the same user job id replaces the stored record.
				if (!fetchedJobs.ContainsKey (userJobId)) 
				{
					fetchedJobs.Add (userJobId, job1);
				} 
				else 
				{
					fetchedJobs [userJobId] = job1;
				}

				// Any type other than exactly "QUIZ" gets a game pinpoint.
				if (type.Equals ("QUIZ")) 
				{
					PinPointScript pinpoint = PinPointManager.Instance.ShowPinpoint (PinPointTypes.JOB_QUIZ, userJobId);
					VisiblePinPoints.Add (pinpoint);
				}
				else
				{
					PinPointScript pinpoint = PinPointManager.Instance.ShowPinpoint (PinPointTypes.JOB_GAME, userJobId);
					VisiblePinPoints.Add (pinpoint);
				}
			}
		}
	}
}
