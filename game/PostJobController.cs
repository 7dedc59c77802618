/*
 * Shows the results popup after a job. Start requires user_job_id in the parameter bundle, and
 * saveJobResults posts the job id and earned cash to save_job_earnings.php. When the server
 * replies, render parses the returned data and fills the toplist, value lines, wallet button,
 * progress bar and diploma award. It animates them in timed steps, then enables the collect and
 * share buttons. Closing stays disabled from Start until render ends or the save fails. Results
 * are also left in ParameterPassing for screens shown later.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using I2.Loc;
using MiniJSON;
using TMPro;

public class PostJobController : MonoBehaviour {
	/* public properties */
	public GameObject PopUpBackground;
	public GameObject PopUpContentObject;
	public JobToplistController JobToplistControllerObject;
	public QuestionHeaderBarSettings ProgressBarSettings;
	public PostJobValues PostJobValuesObject;
	public QuestionGameAward DiplomaAwardObject;
	public GameObject ProgressBar;
	public GameObject AcceptSalaryButton;
	public GameObject FbShareButton;
	public UpgradeWalletScript UpgradeWalletButton;
	public TextMeshPro JobNameText;

	public int totalEarnings = 0;

	public GameObject IntroOverlay;

	/* private properties */
	private string nextWalletImageUrl;

	void Awake() {
		// The content stays hidden until render reveals it half a second after the data arrives.
		PopUpContentObject.SetActive(false);
		PlayerPrefs.SetInt("HAS_PLAYED_JOB", 1);
	}

	// Use this for initialization
	void Start () {
		base.GetComponent<Popup>().DisableClosing = true;
		ProgressBar.transform.localScale = new Vector3(0, 0, 1);

		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();

		if (parameterBundle != null && parameterBundle.ContainsKey("user_job_id")) {
			saveJobResults();
		} else {
			Destroy(gameObject);
		}
	}

	private void saveJobResults() {
		long userJobId = 0;
		int earned = 0;
		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();

		// earned_cash must be in the bundle, because the dictionary indexer throws when a key is
		// missing. A value that does not parse is posted as 0.
		if (long.TryParse(parameterBundle["user_job_id"], out userJobId)) {
			int.TryParse(parameterBundle["earned_cash"], out earned);
			
			Dictionary<string, string> postData = new Dictionary<string, string>();
			postData.Add("j", "" + userJobId);
			postData.Add("e", "" + earned);
			
			WwwManager.DoPost(WwwManager.API_URL + "save_job_earnings.php", postData,
				delegate (string results) {
					// A null result leaves the popup open with its content hidden, but closing
					// is re-enabled so it can be dismissed.
					if (results != null) {
						IDictionary json = (IDictionary) Json.Deserialize(results);
						IDictionary data = (IDictionary) json["data"];
						
						StartCoroutine(render(data));
					} else {
						GetComponent<Popup>().DisableClosing = false;
					}
				}, false
			);
		} else {
			Destroy(gameObject);
		}
		// Clearing runs right after the request is sent, not after the reply, so no later scene
		// sees this job's parameters.
		ParameterPassing.ClearParameters();
	}
	
	private IEnumerator render (IDictionary job) {
		// Every field read with Parse must be present and numeric. A missing value becomes an
		// empty string and throws, which stops the coroutine with the popup still unclosable.
		// tickets_granted uses TryParse, so it is optional.
		long jobId = long.Parse("" + job["job_id"]);
		int jobLevel = int.Parse("" + job["job_level"]);
		int maxSalary = int.Parse("" + job["max_salary"]);
		int minSuccessSalary = int.Parse("" + job["min_success_salary"]);
		int earnings = int.Parse("" + job["earnings"]);
		totalEarnings = int.Parse("" + job["total_earnings"]);
		int walletEarnings = int.Parse("" + job["wallet_earnings"]);
		int walletFactor = int.Parse("" + job["wallet_factor"]);
		bool receivedDiploma = int.Parse("" + job["has_received_diploma"]) == 1 ? true : false;
		
		long nextWalletId = long.Parse("" + job["next_wallet_id"]);
		bool haveMaximumWallet = int.Parse("" + job["have_maximum_wallet"]) == 1;
		bool haveWallet = int.Parse("" + job["have_wallet"]) == 1;
		string walletImageUrl = "" + job["wallet_image_url"];
		string sceneName = "" + job["scene_name"];
		// A null next wallet URL is kept as null so RefreshPopup does nothing.
		nextWalletImageUrl = job["next_wallet_image_url"] != null ? "" + job["next_wallet_image_url"] : null;
		
		UpgradeWalletButton.NextWalletId = nextWalletId;

		ParameterPassing.PutResult("only_show_cash", "" + totalEarnings);

		JobNameText.text = "" + job["job_name"];

		JobToplistControllerObject.LoadFromCache = true;
		JobToplistControllerObject.JobId = jobId;
		JobToplistControllerObject.SetJobLevel(jobLevel);

		// Set the lines expected when opened
		PostJobValuesObject.SalaryValue = earnings;
		PostJobValuesObject.SalaryWalletValue = walletEarnings;
		PostJobValuesObject.SalaryWalletPercent = walletFactor;
		PostJobValuesObject.SalaryWalletValue = walletEarnings;
		PostJobValuesObject.TotalValue = totalEarnings;

		if (receivedDiploma) {
			ParameterPassing.PutResult("refresh_achievements", "1");
		}

		int ticketsGranted = 0;
		if (int.TryParse("" + job["tickets_granted"], out ticketsGranted) && ticketsGranted > 0) {
			ParameterPassing.PutResult("only_show_tickets", "" + ticketsGranted);
		}

		// Calculate the percentage of succcess from salary
		float resultPercentage = Mathf.Min(100, (int) ( ((float) (earnings) / (float) maxSalary) * 100));
		// This is a fraction, not a percent. For example, 300 of 600 gives 0.5.
		float minPercentRequired = (float) minSuccessSalary / (float) maxSalary;

		ProgressBarSettings.SetDiploma(jobLevel, receivedDiploma);
		ProgressBarSettings.SetHeaderSettings(minPercentRequired, false, false, sceneName.Equals("Question"));
		yield return Yielders.Get(0.5f);
		PopUpContentObject.SetActive(true);

		UpgradeWalletButton.SetUpWalletButton(haveWallet, haveMaximumWallet, walletImageUrl);

		yield return Yielders.Get(1f);
		JobToplistControllerObject.AllowLoad = true;

		// Animate the doings
		if (resultPercentage > 0) {
			// A full result overfills the bar to 1.06, while 75 percent fills it to 0.75.
			float fillPercent = resultPercentage == 100 ?
				(resultPercentage / 100) + 0.06f : (resultPercentage / 100);

			this.ProgressBar.GetComponent<ProgressBar>().SetCapacity(fillPercent);

			// If the diploma for this job was already recorded on this device, no stamp animation
			// plays. The flag is set below when a diploma is received.
			if (PlayerPrefs.GetInt("ReceivedDiploma_" + jobId, 0) == 1) {
				DiplomaAwardObject.shouldStamp = false;
			}

			if (receivedDiploma) {
				PlayerPrefs.SetInt("ReceivedDiploma_" + jobId, 1);
				
				// The award appears when the bar passes the success threshold. For example, 0.5 of
				// a 2s animation gives 1s.
				float awardStartTime = minPercentRequired * this.ProgressBar.GetComponent<ProgressBar>().animationTime;
				DiplomaAwardObject.SetAwardObjectActive(true, awardStartTime);

				// The item shown depends on the job level: level 1 shows 90, level 2 shows 91, and
				// any other level shows 92. It is shown only when the stamp plays and the
				// MENU_BACKPACK flag is 1.
				if (DiplomaAwardObject.shouldStamp && PlayerPrefs.GetInt("MENU_BACKPACK", 0) == 1) {
					
					if (jobLevel == 1) {
						ParameterPassing.PutResult("only_show_item", "90");
					} else if (jobLevel == 2) {
						ParameterPassing.PutResult("only_show_item", "91");
					} else {
						ParameterPassing.PutResult("only_show_item", "92");
					}
				}
				
			} else {
				yield return Yielders.Get(1f);
				DiplomaAwardObject.SetAwardObjectActive(false, 0);
			}

			yield return Yielders.Get(1);

			// None of the later steps run until the award object sets animationDone.
			while (!DiplomaAwardObject.animationDone) {
				yield return null;
			} 

			float totalCountUpTime = 2f;
			StartCoroutine(PostJobValuesObject.CountUpValues(totalCountUpTime));

			yield return Yielders.Get(totalCountUpTime + 0.4f);

			JobToplistConnected connectedContainer = JobToplistControllerObject.ConnectedContainer.GetComponent<JobToplistConnected>();
			
			if (connectedContainer.Myself != null) { // Make one score higher
				
				JobToplistFriend myPreviousToplistInfo = connectedContainer.Myself;
				
				// The player's toplist row is raised only when the new total beats the score they
				// had before.
				if (myPreviousToplistInfo.Earned < totalEarnings) {
					float updateToplistTime = 0.4f;
					connectedContainer.UpdateMyScore(totalEarnings, receivedDiploma, updateToplistTime);

					yield return Yielders.Get(updateToplistTime + 0.4f);
				}
			}
		}

		// These final steps also run when the result is 0 percent, which skips all the animation
		// above.
		IntroOverlay.SetActive(true);
		AcceptSalaryButton.GetComponent<PostJobCollectButton>().ActivateButton();

		FbShareButton.GetComponent<PostJobFacebookShareButtonScript>().Url = "http://www.travelplay.example/shares/jobs/?i=" +
			jobId + "&l=" + WwwManager.LOCALE_ID + "&s=" + (receivedDiploma ? 1 : 0);

		FbShareButton.GetComponent<PostJobFacebookShareButtonScript>().ActivateButton();
		GetComponent<Popup>().DisableClosing = false;
		yield return null;
	}

	/// <summary>
	/// When a next wallet exists and the result bundle reports item_bought as 1, the wallet button
	/// shows the new image.
	/// </summary>
	public void RefreshPopup() { // Handles updating wallet.
		if (nextWalletImageUrl != null) {
			Dictionary<string, string> resultBundle = ParameterPassing.GetResultBundle();

			int val = 0;
			if (resultBundle != null && resultBundle.ContainsKey("item_bought")) {
				int.TryParse(resultBundle["item_bought"], out val);

				if (val == 1) {
					UpgradeWalletButton.WalletUpgraded(nextWalletImageUrl);
				}
			}
		}
	}
}
