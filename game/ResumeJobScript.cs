/*
 * Shows a single standalone resume job as a diploma tile and opens ResumeJobPopup with that job's
 * details when clicked.
 */
using UnityEngine;
using TMPro;

public class ResumeJobScript : MonoBehaviour {
	public TextMeshPro Name;

	public SpriteRenderer Diploma;

	public Sprite[] FailDiploma;
	public Sprite[] SuccessDiploma;

	public GameObject Success;
	public GameObject Fail;
	public GameObject Crown;

	public GameObject CompleteBackground;
	public GameObject NotCompleteBackground;

	ResumeJob job;

	/// <summary>
	/// Earned jobs get the complete background and success diploma. Unearned jobs get the failed
	/// diploma, plus the fail mark if played, or are dimmed if never played. The sprite index is
	/// JobLevel minus one.
	/// </summary>
	public void SetJob(ResumeJob j) {
		job = j;

		Name.text = j.Name;

		if (j.Crown) {
			Crown.SetActive(true);
		} 
		if (j.Earned) {
			CompleteBackground.SetActive(true);
			NotCompleteBackground.SetActive(false);
			Diploma.sprite = SuccessDiploma[j.JobLevel - 1];
			Success.SetActive (true);
			Fail.SetActive (false);
		} else {
			CompleteBackground.SetActive(false);
			NotCompleteBackground.SetActive(true);
			Diploma.sprite = FailDiploma[j.JobLevel - 1];
			if (j.UserJobId > 0) {
				Fail.SetActive (true);
				Success.SetActive (false);
			} else {
				// Dims the whole tile through its own AlphaScript.
				GetComponent<AlphaScript>().alpha = 0.4f;
			}
		}
	}

	void Clicked() {
		// Same keys and string encoding as ResumeChainJobScript.Clicked, read back by
		// ResumeJobPopup.Awake.
		ParameterPassing.PutParameter ("job_id", job.JobId + "");
		ParameterPassing.PutParameter ("job_level", job.JobLevel + "");
		ParameterPassing.PutParameter ("job_played", job.UserJobId > 0 ? "1" : "0");
		ParameterPassing.PutParameter ("job_success", job.Earned ? "1" : "0");
		ParameterPassing.PutParameter ("job_name", job.Name);

		PopupsManager.Instance.ShowPopup ("ResumeJobPopup", true, true);
	}
}
