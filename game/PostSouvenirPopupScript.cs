/*
 * Shows the results after a souvenir round. Start reads the souvenir id, earned cash and correct
 * answers from ParameterPassing and saves them through Souvenir.SaveSouvenirResults. The render
 * coroutine then reveals the outcome step by step. The popup cannot be closed from Start until
 * render ends, and it destroys itself if the id is not positive or the save returns null. render
 * fills the title, description, toplist and progress bar, and loads the souvenir image
 * asynchronously. It reports cash, item and tickets through ParameterPassing.PutResult, and
 * Closing refreshes the sights map.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using AssetBundles;
using MiniJSON;
using TMPro;
using UnityEngine;

public class PostSouvenirPopupScript : MonoBehaviour
{
	public GameObject PopUpContentObject;

	public JobToplistController JobToplistControllerObject;

	public GameObject SouvenirTitle;

	public GameObject SouvenirDescription;

	public QuestionGameAward SouvenirAwardObject;

	public GameObject TicketAward;

	public QuestionHeaderBarSettings ProgressBarSettings;

	public GameObject ProgressBar;

	public GameObject RewardTotal;

	public GameObject AcceptSalaryButton;

	public GameObject SendPostcardButton;

	public AsyncImageScript SouvenirImageLoader;

	/// <summary>
	/// Reference box whose width and height set the size that measureSouvenirImage fits the toplist
	/// diploma image into.
	/// </summary>
	public SpriteRenderer ToplistSouvenirMeasureImage;

	/// <summary>
	/// Filled in Start from the parameter bundle; each stays 0 if the bundle is null or its value
	/// does not parse, and a SouvenirId that is not positive ends the popup.
	/// </summary>
	public long SouvenirId;

	public long EarnedCash;

	public long CorrectAnswers;

	private void Start()
	{
		PlayerPrefs.SetInt("SIGHT_PLAYED", 1);
		// The bundle is read before ClearParameters below, and the three keys are indexed
		// directly, so they are expected to be present.
		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
		if (parameterBundle != null)
		{
			long.TryParse(parameterBundle["souvenir_id"], out SouvenirId);
			long.TryParse(parameterBundle["earned_cash"], out EarnedCash);
			long.TryParse(parameterBundle["correct_answers"], out CorrectAnswers);
		}
		ParameterPassing.ClearParameters();
		// Cash is reported before anything else, so the result stands even when the popup is
		// destroyed below.
		ParameterPassing.PutResult("only_show_cash", string.Concat(EarnedCash, string.Empty));
		// Kept true until the last step of render, so the player cannot dismiss the popup
		// mid-animation.
		GetComponent<Popup>().DisableClosing = true;
		if (SouvenirId > 0)
		{
			saveSouvenirResults();
			return;
		}
		Debug.Log("test0");
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void Closing()
	{
		// Sets the backpack menu flag, and refreshes the sights only when a manager instance
		// exists.
		PlayerPrefs.SetInt("MENU_BACKPACK", 1);
		if (SightsManager.Instance != null)
		{
			SightsManager.Instance.RefreshSights();
		}
	}

	private void saveSouvenirResults()
	{
		// The answer arrives asynchronously; the sights map is refreshed in both outcomes, and
		// only the response's "data" dictionary is rendered.
		Souvenir.SaveSouvenirResults(SouvenirId, EarnedCash, CorrectAnswers, delegate(IDictionary results)
		{
			if (SightsManager.Instance != null)
			{
				SightsManager.Instance.RefreshSights();
			}
			if (results != null)
			{
				IDictionary results2 = (IDictionary)results["data"];
				StartCoroutine(render(results2));
			}
			else
			{
				Debug.Log("test1");
				UnityEngine.Object.Destroy(base.gameObject);
			}
		});
	}

	private IEnumerator render(IDictionary job)
	{
		// The JSON values are of unknown type, so each is turned into a string and parsed as an
		// int.
		int maxSalary = int.Parse(string.Concat(job["max_salary"], string.Empty));
		int minSuccessSalary = int.Parse(string.Concat(job["min_success_salary"], string.Empty));
		int earnings = int.Parse(string.Concat(job["coins_gained"], string.Empty));
		int prevEarnings = int.Parse(string.Concat(job["prev_earnings"], string.Empty));
		int souvenir_id = int.Parse(string.Concat(job["souvenir_id"], string.Empty));
		string souvenir_image_url = string.Concat(job["item_image_url"], string.Empty);
		// Percent of the maximum salary earned, truncated to an int and capped at 100: 750 of 1000
		// gives 75, 999 gives 99, and 1200 gives 100.
		float resultPercentage = Mathf.Min(100, (int)((float)earnings / (float)maxSalary * 100f));
		// A fraction rather than a percent: 500 of 1000 gives 0.5, which the header bar receives
		// as the success mark.
		float minPercentRequired = (float)minSuccessSalary / (float)maxSalary;
		JobToplistControllerObject.JobId = souvenir_id;
		JobToplistControllerObject.PreviousEarnings = prevEarnings;
		JobToplistControllerObject.LoadFromCache = false;
		JobToplistControllerObject.souvenirJob = true;
		// The toplist's friend template is captured so the loaded souvenir image also appears as
		// its diploma.
		JobToplistFriendItem friendItem = JobToplistControllerObject.ConnectedContainer.GetComponent<JobToplistConnected>().FriendTemplate.GetComponent<JobToplistFriendItem>();
		ProgressBarSettings.SetHeaderSettings(minPercentRequired, false, true, true);
		// Runs once the image loads, possibly during the waits below; the diploma scale is reset
		// to 1 first so measureSouvenirImage measures the sprite at its natural size.
		SouvenirImageLoader.LoadImage(souvenir_image_url, delegate
		{
			SouvenirAwardObject.activeAward.GetComponent<SpriteRenderer>().sprite = SouvenirImageLoader.Image.sprite;
			SouvenirAwardObject.GetComponent<SpriteRenderer>().sprite = SouvenirImageLoader.Image.sprite;
			friendItem.Diploma.GetComponent<SpriteRenderer>().sprite = SouvenirImageLoader.Image.sprite;
			friendItem.Diploma.transform.localScale = new Vector3(1f, 1f, 1f);
			measureSouvenirImage(friendItem.Diploma.GetComponent<SpriteRenderer>());
		});
		bool souvenirCompleted = int.Parse(string.Concat(job["success"], string.Empty)) == 1;
		SouvenirTitle.GetComponent<TextMeshPro>().text = string.Concat(job["local_name"], string.Empty);
		string souvenirDescription = ((!souvenirCompleted) ? job["local_failed_description"].ToString() : job["local_success_description"].ToString());
		SouvenirDescription.GetComponent<TextMeshPro>().text = souvenirDescription + string.Empty;
		// The waits stage the reveal: content after 0.5 s, toplist loading a second later, then
		// the bar, award and total.
		yield return Yielders.Get(0.5f);
		PopUpContentObject.SetActive(true);
		yield return Yielders.Get(1f);
		JobToplistControllerObject.AllowLoad = true;
		// With nothing earned, the bar, award and ticket steps are skipped.
		if (resultPercentage > 0f)
		{
			// A full result is pushed slightly past full, so 100 gives 1.05, while 75 gives 0.75.
			float fillPercent = ((resultPercentage == 100f) ? (resultPercentage / 100f + 0.05f) : (resultPercentage / 100f));
			ProgressBar.GetComponent<ProgressBar>().SetCapacity(fillPercent);
			yield return Yielders.Get(1f);
			if (souvenirCompleted)
			{
				SouvenirAwardObject.SetAwardObjectActive(true);
				SouvenirAwardObject.GetComponent<SpriteRenderer>().enabled = true;
				if (resultPercentage == 100f)
				{
					// Tickets are reported only for a perfect result on a completed souvenir.
					ParameterPassing.PutResult("only_show_tickets", "1");
					TicketAward.SetActive(true);
				}
				ParameterPassing.PutResult("only_show_item", string.Concat(job["item_id"], string.Empty));
			}
			yield return Yielders.Get(1f);
		}
		// Only after the total counter starts and a further wait do both buttons activate and
		// closing become possible again.
		TextMeshProAnimator.Init(RewardTotal, earnings);
		yield return Yielders.Get(1.2f);
		AcceptSalaryButton.GetComponent<PostSouvenirCollectButtonScript>().ActivateButton();
		// The share link carries the souvenir id, the locale and 1 or 0 for success.
		SendPostcardButton.GetComponent<PostJobFacebookShareButtonScript>().Url = "http://www.game-shares.example/shares/sights/?i=" + souvenir_id + "&l=" + WwwManager.LOCALE_ID + "&s=" + (souvenirCompleted ? 1 : 0);
		SendPostcardButton.GetComponent<PostJobFacebookShareButtonScript>().RewardTickets = true;
		SendPostcardButton.GetComponent<PostJobFacebookShareButtonScript>().ActivateButton();
		GetComponent<Popup>().DisableClosing = false;
		yield return null;
	}

	public void measureSouvenirImage(SpriteRenderer Image)
	{
		// Keeps the aspect ratio and lets the relatively longer side decide the scale. A 2x1 image
		// in a 1x1 box has ratio 2, not below 1, so both axes scale by 1/2 from the width. A 1x2
		// image has ratio 0.5, below 1, so it scales by 1/2 from the height.
		float num = Image.bounds.size.x / Image.bounds.size.y;
		float num2 = ToplistSouvenirMeasureImage.bounds.size.x / ToplistSouvenirMeasureImage.bounds.size.y;
		if (num < num2)
		{
			Image.transform.localScale = new Vector3(ToplistSouvenirMeasureImage.bounds.size.y / Image.bounds.size.y, ToplistSouvenirMeasureImage.bounds.size.y / Image.bounds.size.y, 1f);
		}
		else
		{
			Image.transform.localScale = new Vector3(ToplistSouvenirMeasureImage.bounds.size.x / Image.bounds.size.x, ToplistSouvenirMeasureImage.bounds.size.x / Image.bounds.size.x, 1f);
		}
	}
}
