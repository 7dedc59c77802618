/*
 * Builds the resume popup listing every job the server returns, with chains drawn one per row
 * above standalone jobs drawn two per row. Start posts to get_resume.php, splits jobs into
 * standalone ResumeJob entries and ResumeChainJob groups, fills the progress bar and diploma
 * count, then runs renderJobs. renderJobs clones the templates in the current SortOrder, reveals
 * the content and sets the scroll range, then sets loaded. SetSortOrder only acts once loaded is
 * true: it slides the list out, deletes the clones, slides it back and renders again.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using MiniJSON;
using UnityEngine;
using TMPro;

public class ResumePopup : MonoBehaviour {
	public GameObject Content;
	public GameObject JobTemplate;
	public GameObject JobChainTemplate;

	public GameObject JobsContainer;
	public GameObject ProgressBarGreen;
	public PassportStarProgressBar ProgressBar;
	public TextMeshPro JobsCollectedText;

	public ResumePopupOrder SortOrder = ResumePopupOrder.Name;

	public IList<ResumeJob> Jobs;
	public IList<ResumeChainJob> JobChains;

	/// <summary>
	/// False while jobs are being rendered, so sort clicks during rendering or an animation are
	/// ignored.
	/// </summary>
	private bool loaded;

	public static void Show() {
		PopupsManager.Instance.ShowPopup ("ResumePopup", true, true);
	}

	void Awake() {
		// Kept hidden until renderJobs has placed the rows.
		Content.SetActive (false);
	}

	void Start() {
		Jobs = new List<ResumeJob> ();
		JobChains = new List<ResumeChainJob> ();

		WwwManager.DoPost (WwwManager.API_URL + "get_resume.php", null, (results) => {
			if(results != null) {
				var o = (IDictionary)MiniJSON.Json.Deserialize (results);
				if (o != null) {
					var data = (IDictionary)o ["data"];
					// Entries with a null job_chain_id become standalone jobs; the others are
					// grouped by chain id, and the chain name comes from the first entry seen for
					// that id.
					var jobs = (IList)data ["jobs"];
					var jobsDone = 0;
					for (var i = 0; i < jobs.Count; i++) {
						var job = (IDictionary)jobs [i];
						//if chain_id empty, its a normal job
						if (job ["job_chain_id"] == null) {
							var j = new ResumeJob();
							j.JobId = long.Parse (job["id"] + "");
							if (job ["user_job_id"] != null) { //if user_job_id is null, user has never played the job
								j.UserJobId = long.Parse (job ["user_job_id"] + "");
							}
							j.JobLevel = int.Parse (job ["job_level"] + "");
							j.Earned = int.Parse (job ["success"] + "") == 1;
							j.Crown = int.Parse (job ["has_crown"] + "") == 1;
							j.Name = job ["name"] + "";
							// jobsDone counts earned jobs across standalone and chain entries
							// alike.
							jobsDone += j.Earned ? 1 : 0;
							Jobs.Add (j);
						} else {
							//job has chain id, it's part of a chain
							var jobChainId = long.Parse(job ["job_chain_id"] + "");
							var chain = JobChains.FirstOrDefault(x => x.JobChainId == jobChainId);
							if (chain == null) {
								chain = new ResumeChainJob ();
								chain.JobChainId = jobChainId;
								chain.Name = job ["chain_name"] + "";
								JobChains.Add (chain);
							}
							var j = new ResumeJob();
							j.JobId = long.Parse (job["id"] + "");
							if (job ["user_job_id"] != null) {
								j.UserJobId = long.Parse (job ["user_job_id"] + "");
							}
							j.JobLevel = int.Parse (job ["job_level"] + "");
							j.Earned = int.Parse (job ["success"] + "") == 1;
							j.Crown = int.Parse (job ["has_crown"] + "") == 1;
							j.Name = job ["name"] + "";
							jobsDone += j.Earned ? 1 : 0;
							// A chain job fills the slot matching its level; a level outside 1 to
							// 3 is not stored.
							if (j.JobLevel == 1) {
								chain.Job1 = j;
							} else if (j.JobLevel == 2) {
								chain.Job2 = j;
							} else if (j.JobLevel == 3) {
								chain.Job3 = j;
							}
						}
					}
					// The bar shows earned over all jobs, e.g. 12 of 40 gives 0.3; with nothing
					// earned the green bar stays off.
					if(jobsDone > 0) {
						ProgressBarGreen.SetActive(true);
						this.ProgressBar.SetCapacity((float)jobsDone / jobs.Count);
					}
					// [1] takes the total job count and [0] the earned count.
					JobsCollectedText.text = I2.Loc.ScriptLocalization.Get ("Resume/RESUME_TOTAL_DIPLOMAS").Replace("[1]", jobs.Count + "").Replace("[0]", jobsDone + "");
					StartCoroutine (renderJobs ());
				}
			}
		});
	}

	public void RefreshPopup() {
		GetComponentInChildren<SpriteMask> ().update ();
	}

	public void SetSortOrder(ResumePopupOrder order) {
		if (loaded) {
			loaded = false;
			// Slides the list 20 units right in 0.25 seconds before the order changes and the old
			// rows are removed.
			LeanTween.moveLocal (JobsContainer, new Vector3 (20, JobsContainer.transform.localPosition.y, JobsContainer.transform.localPosition.z), 0.25f).setEase (LeanTweenType.easeOutExpo).setOnComplete (() => {
				SortOrder = order;
				for (var i = 0; i < JobsContainer.transform.childCount; i++) {
					var child = JobsContainer.transform.GetChild (i);
					// Destroy is deferred to the end of the frame, so the child indices stay valid
					// during this loop. The two templates are kept for the next render.
					if (child.gameObject != JobTemplate && child.gameObject != JobChainTemplate)
						Destroy (child.gameObject);
				}
				LeanTween.moveLocal (JobsContainer, new Vector3 (0, 0, JobsContainer.transform.localPosition.z), 0.5f).setEase (LeanTweenType.easeInOutSine).setOnComplete (() => {
					var scroll = JobsContainer.GetComponent<ListScrollScript> ();
					// Resets the scroll position before the rows are rebuilt.
					scroll.AnimateTo (scroll.OrigScroll, 0.2f);
					StartCoroutine (renderJobs ());
				});
			});
		}
	}

	IEnumerator renderJobs() {
		// Rows start at the template's y and each new row is 2.4 units lower. i counts rows across
		// chains and standalone jobs.
		var currentY = JobTemplate.transform.localPosition.y;
		var diffY = 2.4f;
		var i = 0;

		IOrderedEnumerable<ResumeChainJob> orderedJobChains = null;
		if (SortOrder == ResumePopupOrder.Name) {
			orderedJobChains = from x in JobChains
				orderby x.Name
					select x;
		} else if(SortOrder == ResumePopupOrder.Diploma) {
			// Diploma order puts fully earned chains first, then chains with jobs 1 and 2 earned,
			// then job 1 earned, then job 1 at least played.
			orderedJobChains = from x in JobChains
				orderby x.Job1.Earned && x.Job2.Earned && x.Job3.Earned descending, x.Job1.Earned && x.Job2.Earned descending, x.Job1.Earned descending, x.Job1.UserJobId > 0 descending
				select x;
		} else if(SortOrder == ResumePopupOrder.Crown) {
			// Chains with a crown on any job come first, each group sorted by name.
			orderedJobChains = from x in JobChains
				orderby x.Job1.Crown || x.Job2.Crown || x.Job3.Crown descending, x.Name
					select x;
		}
		foreach (var j in orderedJobChains) {
			var chainTemplateObject = Instantiate (JobChainTemplate);
			chainTemplateObject.transform.parent = JobsContainer.transform;
			chainTemplateObject.transform.localScale = JobTemplate.transform.localScale;
			chainTemplateObject.transform.localPosition = new Vector3 (JobChainTemplate.transform.localPosition.x, currentY, JobTemplate.transform.localPosition.z);
			// Even rows get true for fromLeft and odd rows false, so chains alternate the side
			// they slide in from.
			chainTemplateObject.GetComponent<ResumeChainJobScript> ().SetJob (j, i % 2 == 0);
			currentY -= diffY;
			i++;
			// Only the first ten rows yield a frame each; later rows are all built in one frame.
			if (i < 10) {
				yield return null;
			}
		}

		var jobIndex = 0;

		IOrderedEnumerable<ResumeJob> orderedJobs = null;
		if (SortOrder == ResumePopupOrder.Name) {
			orderedJobs = from x in Jobs
				orderby x.Name
					select x;
		} else if(SortOrder == ResumePopupOrder.Diploma) {
			orderedJobs = from x in Jobs
				orderby x.Earned descending, x.UserJobId > 0 descending
				select x;
		} else if(SortOrder == ResumePopupOrder.Crown) {
			orderedJobs = from x in Jobs
				orderby x.Crown descending, x.Name
					select x;
		}
		foreach (var j in orderedJobs) {
			var jobTemplateObject = Instantiate (JobTemplate);
			jobTemplateObject.transform.parent = JobsContainer.transform;
			jobTemplateObject.transform.localScale = JobTemplate.transform.localScale;
			// Standalone jobs alternate between the template's x and its mirror: with x at 1.5,
			// index 0 sits at 1.5, index 1 at -1.5 on the same row, and the row then drops.
			jobTemplateObject.transform.localPosition = new Vector3 (JobTemplate.transform.localPosition.x * (jobIndex % 2 == 0 ? 1 : -1), currentY, JobTemplate.transform.localPosition.z);
			jobTemplateObject.GetComponent<ResumeJobScript> ().SetJob (j);

			jobIndex++;
			if (jobIndex % 2 == 0) {
				i++;
				currentY -= diffY;
			}
			if (i < 10) {
				yield return null;
			}
		}

		Content.SetActive (true);

		// Content shows first; after one second every clone except the two templates is activated.
		yield return Yielders.Get (1f);

		for (i = 0; i < JobsContainer.transform.childCount; i++) {
			var child = JobsContainer.transform.GetChild (i);
			if (child.gameObject != JobTemplate && child.gameObject != JobChainTemplate)
				child.gameObject.SetActive(true);
		}
		JobsContainer.GetComponent<ListScrollScript> ().enabled = true;

		// currentY ends below the last row, so negating it and scaling by world scale gives the
		// scroll range, e.g. -24 at scale 0.5 gives 12.
		JobsContainer.GetComponent<ListScrollScript>().MaxScroll = currentY * -1 * JobsContainer.transform.lossyScale.y;
		loaded = true;
	}
}
