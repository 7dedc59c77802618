/*
 * Shows one job chain on the resume as three diploma slots plus a chain name, and opens the job
 * popup when a slot is clicked. SetJob stores the chain and its slide-in side, then styles each
 * slot from the job's Earned, Crown, JobLevel and UserJobId values. OnEnable later uses that
 * stored side to slide the row in from off screen. Clicked hands the chosen job to ResumeJobPopup
 * as ParameterPassing strings before showing that popup. ResumeJob and ResumeJobLocation are plain
 * holders for server data.
 */
using UnityEngine;
using TMPro;

public class ResumeChainJobScript : MonoBehaviour {
	public TextMeshPro Name;

	public AlphaScript Job1Alpha;
	public AlphaScript Job2Alpha;
	public AlphaScript Job3Alpha;
	public AlphaScript JobNameAlpha;

	public GameObject Job1SuccessBackground;
	public GameObject Job2SuccessBackground;
	public GameObject Job3SuccessBackground;
	public GameObject JobNameSuccessBackground;

	public GameObject Job1FailedBackground;
	public GameObject Job2FailedBackground;
	public GameObject Job3FailedBackground;
	public GameObject JobNameFailedBackground;

	public SpriteRenderer Diploma1;
	public SpriteRenderer Diploma2;
	public SpriteRenderer Diploma3;
	
	public GameObject Success1;
    public GameObject Fail1;
    public GameObject Crown1;
    public GameObject Success2;
    public GameObject Fail2;
    public GameObject Crown2;
    public GameObject Success3;
    public GameObject Fail3;
    public GameObject Crown3;

	public Sprite[] FailDiploma;
	public Sprite[] SuccessDiploma;

	ResumeChainJob chainJob;
	private AlphaScript[] alphaScripts;
	private bool fromLeft;

	void Awake () {
		alphaScripts = GetComponentsInChildren<AlphaScript> ();
	}

	/// <summary>
	/// fromLeft is only set in SetJob, so SetJob has to run before the object is enabled for the
	/// chosen side to apply.
	/// </summary>
	private void OnEnable() {
		// The resting x is read before the jump so the tween returns the row there, e.g. from -20
		// back to 0 over half a second.
		var origX = transform.localPosition.x;

		//move 1 screen outwards on enable
		if(fromLeft) {
			transform.localPosition = new Vector3(-20, transform.localPosition.y, transform.localPosition.z);
		} else {
			transform.localPosition = new Vector3(20, transform.localPosition.y, transform.localPosition.z);
		}

		//and move back in on 0.5s timer
		LeanTween.moveLocalX(gameObject, origX, 0.5f).setEase(LeanTweenType.easeInOutSine);
	}
    
	/// <summary>
	/// Dims every job slot and the chain name together.
	/// </summary>
	public void SetAlpha(float alpha) {
		Job1Alpha.alpha = alpha;
		Job2Alpha.alpha = alpha;
		Job3Alpha.alpha = alpha;
		JobNameAlpha.alpha = alpha;
	}

	/// <summary>
	/// For each slot, an earned job gets the success background, success diploma and success mark.
	/// Otherwise it gets the failed diploma, plus the fail mark if played (UserJobId above 0), or
	/// is dimmed to 0.4 if never played. JobLevel picks the diploma sprite as JobLevel minus one,
	/// so level 1 uses index 0.
	/// </summary>
	public void SetJob(ResumeChainJob j, bool fromLeft) {
		chainJob = j;
		this.fromLeft = fromLeft;

		Name.text = j.Name;

		if (j.Job1.Crown) {
			Crown1.SetActive(true);
		}
		if (j.Job1.Earned) {
			Job1SuccessBackground.SetActive(true);
			Job1FailedBackground.SetActive(false);
			Diploma1.sprite = SuccessDiploma[j.Job1.JobLevel - 1];
			Success1.SetActive(true);
            Fail1.SetActive(false);
		} else {
			Job1FailedBackground.SetActive(true);
			Diploma1.sprite = FailDiploma[j.Job1.JobLevel - 1];
			if (j.Job1.UserJobId > 0) {
				Fail1.SetActive(true);
                Success1.SetActive(false);
			} else {
				// Unlike the other two slots, an unplayed first job dims the whole row through
				// SetAlpha, not just its own slot.
				SetAlpha(0.4f);
			}
		}


		if (j.Job2.Crown) {
			Crown2.SetActive(true);
		}
		if (j.Job2.Earned) {
			Job2SuccessBackground.SetActive(true);
			Job2FailedBackground.SetActive(false);
			Diploma2.sprite= SuccessDiploma[j.Job2.JobLevel - 1];
			Success2.SetActive(true);
            Fail2.SetActive(false);
		} else {
			Job2FailedBackground.SetActive(true);
			
			Diploma2.sprite = FailDiploma[j.Job2.JobLevel - 1];
			if (j.Job2.UserJobId > 0) {
				Fail2.SetActive(true);
                Success2.SetActive(false);
			} else {
				Job2Alpha.alpha = 0.4f;
			}
		}

		if (j.Job3.Crown) {
			Crown3.SetActive(true);
		}
		if (j.Job3.Earned) {
			Job3SuccessBackground.SetActive(true);
			Job3FailedBackground.SetActive(false);
			Diploma3.sprite= SuccessDiploma[j.Job3.JobLevel - 1];
			Success3.SetActive(true);
            Fail3.SetActive(false);
		} else {
			Job3FailedBackground.SetActive(true);
			
			Diploma3.sprite = FailDiploma[j.Job3.JobLevel - 1];
			if (j.Job3.UserJobId > 0) {
				Fail3.SetActive(true);
                Success3.SetActive(false);
			} else {
				Job3Alpha.alpha = 0.4f;
			}
		}
		
		// The chain name shows the success background only when all three jobs are earned.
		if (j.Job1.Earned && j.Job2.Earned && j.Job3.Earned) {
			JobNameFailedBackground.SetActive (false);
			JobNameSuccessBackground.SetActive (true);
		} else {
			JobNameSuccessBackground.SetActive (false);
			JobNameFailedBackground.SetActive (true);
		}
	}

	/// <summary>
	/// jobNo is expected to be 1, 2 or 3, matching the three slots.
	/// </summary>
	public void Clicked(int jobNo) {
		ResumeJob j = null;
		if (jobNo == 1) {
			j = chainJob.Job1;
		} else if (jobNo == 2) {
			j = chainJob.Job2;
		} else if (jobNo == 3) {
			j = chainJob.Job3;
		}

		// Values go over as strings that ResumeJobPopup.Awake parses back, with played and success
		// encoded as "1" or "0".
		ParameterPassing.PutParameter ("job_id", j.JobId + "");
		ParameterPassing.PutParameter ("job_level", j.JobLevel + "");
		ParameterPassing.PutParameter ("job_played", j.UserJobId > 0 ? "1" : "0");
		ParameterPassing.PutParameter ("job_success", j.Earned ? "1" : "0");
		ParameterPassing.PutParameter ("job_name", j.Name);

		PopupsManager.Instance.ShowPopup ("ResumeJobPopup", true, true);
	}
}

/// <summary>
/// UserJobId stays 0 for a job the user has never played; JobLevel 1 to 3 is also used as a sprite
/// index plus one.
/// </summary>
public class ResumeJob {
	public long JobId;
	public long UserJobId = 0;
	public int JobLevel = 0;
	public string Name;
	public bool Earned;
	public bool Crown;
}

public class ResumeJobLocation {
	public string Name;
}
