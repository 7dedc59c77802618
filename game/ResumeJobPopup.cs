/*
 * Shows the detail popup for a single resume job: its diploma, pass or fail stamp, the places
 * where it is available, and a delayed top list. Awake reads the job from the ParameterPassing
 * bundle written by the resume job scripts and destroys the popup if the job id is missing or
 * unreadable. Start sets the diploma, then posts to get_job_locations.php; the callback collects
 * location names and calls render, which builds the localized sentence, reveals the content and
 * after one second lets the top list load.
 */
using System.Collections.Generic;
using System.Collections;
using System.Linq;
using UnityEngine;
using TMPro;

public class ResumeJobPopup : MonoBehaviour {
	public long JobId;
	public int JobLevel;
	public bool JobPlayed;
	public bool JobSuccess; //user should've passed the job
	public string JobName;

	public GameObject Content;
	public TextMeshPro JobNameText;
	public TextMeshPro LocationsText;
	public JobToplistController Toplist;
	public GameObject SuccessStamp;
	public GameObject FailedStamp;
	public SpriteRenderer Diploma;
	public Sprite[] FailDiplomas;
	public Sprite[] SuccessDiplomas;

	IList<ResumeJobLocation> locations;

	void Awake () {
		// Content stays hidden until render, so a failed request never shows a half-filled popup.
		Content.SetActive(false);

		var pb = ParameterPassing.GetParameterBundle ();
		if (pb != null && pb.ContainsKey ("job_id")) {
			// Unity's Destroy takes effect at the end of the frame, so the remaining parameters
			// are still parsed after this call.
			if(!long.TryParse(pb["job_id"], out JobId)) {
				Destroy (gameObject);
			}
			int.TryParse (pb ["job_level"], out JobLevel);
			JobPlayed = int.Parse(pb["job_played"]) == 1;
			JobSuccess = int.Parse (pb ["job_success"]) == 1;
			JobName = pb ["job_name"];
		} else {
			Destroy (gameObject);
		}
	}

	void Start () {
		var parameters = new Dictionary<string, string> ();
		parameters.Add ("j", JobId + "");

		// Not played shows the failed diploma without a stamp; played shows the success or failed
		// diploma with the matching stamp.
		if (!JobPlayed) {
			Diploma.sprite = FailDiplomas [JobLevel - 1];
		} else {
			if(JobSuccess) {
				Diploma.sprite = SuccessDiplomas [JobLevel - 1];
				SuccessStamp.SetActive (true);
			} else {
				Diploma.sprite = FailDiplomas [JobLevel - 1];
				FailedStamp.SetActive (true);
			}
		}

		Toplist.JobId = JobId;
		Toplist.JobLevel = JobLevel;

		locations = new List<ResumeJobLocation> ();
		// The reply is expected to hold a boolean success and data.locations, a list whose entries
		// carry a pointer_type.
		WwwManager.DoPost (WwwManager.API_URL + "get_job_locations.php", parameters, (results) => {
			if(results != null) {
				print (results);
				var o = (IDictionary)MiniJSON.Json.Deserialize (results);
				if (o != null) {
					var isSuccess = o.Contains ("success") && (bool)o ["success"];
					if (isSuccess) {
						var data = (IDictionary)o ["data"];
						var locs = (IList)data ["locations"];
						for(var i = 0;i<locs.Count;i++) {
							var m = (IDictionary)locs[i];
							var l = new ResumeJobLocation();
							// WORLD uses a localized whole world text; CONTINENT, COUNTRY and
							// LOCATION each use their own name field. Any other type adds an entry
							// with no name.
							if(m["pointer_type"].Equals("WORLD")) {
								l.Name = I2.Loc.ScriptLocalization.Get ("Resume/RESUME_JOB_WHOLE_WORLD");
							} else if(m["pointer_type"].Equals("CONTINENT")) {
								l.Name = m["continent_name"] + "";
							} else if(m["pointer_type"].Equals("COUNTRY")) {
								l.Name = m["country_name"] + "";
							} else if(m["pointer_type"].Equals("LOCATION")) {
								l.Name = m["location_name"] + "";
							}
							locations.Add(l);
						}
						render();
					} else {
						// A reply without success, or no reply at all, closes the popup; a reply
						// that fails to parse as a dictionary leaves it hidden.
						Destroy (gameObject);
					}
				}
			} else {
				Destroy (gameObject);
			}
		});
	}

	/// <summary>
	/// Joins names with commas, then turns the last comma into the localized and word: Europe,
	/// Japan, Tokyo becomes Europe, Japan and Tokyo, which replaces [0] in the template text.
	/// </summary>
	void render() {
		var locStr = string.Join (", ", locations.Select (m => m.Name).ToArray ());
		locStr = replaceLastOccurrence (locStr, ", ", " " + I2.Loc.ScriptLocalization.Get ("Common texts/COMMON_AND") + " ");
		LocationsText.text = I2.Loc.ScriptLocalization.Get ("Resume/RESUME_JOB_AVAILABLE_IN").Replace ("[0]", locStr);
		JobNameText.text = JobName;

		Content.SetActive (true);
		StartCoroutine (showToplist ());
	}

	public IEnumerator showToplist() {
		// The top list may only load one second after the content appears.
		yield return Yielders.Get (1f);
		Toplist.AllowLoad = true;
	}

	/// <summary>
	/// Only the last match is replaced: replacing ", " in "a, b, c" with " and " gives "a, b and
	/// c"; with no match the source comes back unchanged.
	/// </summary>
	string replaceLastOccurrence(string source, string find, string replace)
	{
		int place = source.LastIndexOf(find);

		if(place == -1)
			return source;

		return source.Remove(place, find.Length).Insert(place, replace);
	}
}
