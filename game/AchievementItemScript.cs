/*
 * Renders one achievement row and claims its reward from the server. SetAchievement picks one of
 * three looks: claimed, fully progressed but unclaimed with a claim button, or in progress with a
 * percentage and bar. Claim posts the achievement id, and when the response succeeds with code 0
 * and a data object it adds the gained coins and tickets to the shared result bundle, refreshes
 * the manager's count and starts claimAnimation, which swaps the rewards panel for the completed
 * panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using Facebook.MiniJSON;

public class AchievementItemScript : MonoBehaviour {
	public TMPro.TextMeshPro TitleText;
	public TMPro.TextMeshPro DescriptionText;
	public TMPro.TextMeshPro ProgressText;
	public TMPro.TextMeshPro TicketsAmountText;
	public TMPro.TextMeshPro CoinsAmountText;
	public GameObject CompletedContainer;
	public GameObject RewardsContainer;
	public GameObject CompletedBackground;
	public GameObject NotCompletedBackground;
	public GameObject ClaimContainer;
	public GameObject ProgressContainer;
	public GameObject ProgressBar;
	public GameObject ProgressBarMid;

	private Achievement achievement;
	/// <summary>
	/// Set by the first Claim; later calls return at once, so further clicks send no second
	/// request.
	/// </summary>
	private bool claiming;

	public void SetAchievement(Achievement a)
	{
		achievement = a;
		TitleText.text = a.Name;
		DescriptionText.text = a.Description;
		TicketsAmountText.text = a.TicketsGained + string.Empty;
		CoinsAmountText.text = a.CoinsGained + string.Empty;
		if(a.Completed)
		{
			CompletedBackground.SetActive(true);
			NotCompletedBackground.SetActive(false);
			RewardsContainer.SetActive(false);
			CompletedContainer.SetActive(true);
		}
		else
		{
			RewardsContainer.SetActive(true);
			CompletedContainer.SetActive(false);
			// Only an exact progress of 100 shows the claim button; any lower value shows progress
			// instead.
			if(a.Progress == 100f)
			{
				CompletedBackground.SetActive(true);
				NotCompletedBackground.SetActive(false);
				ClaimContainer.SetActive(true);
				ProgressContainer.SetActive(false);
			}
			else
			{
				CompletedBackground.SetActive(false);
				NotCompletedBackground.SetActive(true);
				ClaimContainer.SetActive(false);
				ProgressContainer.SetActive(true);
				ProgressText.text = Mathf.Round(a.Progress)+"%";

				// At zero the bar is hidden entirely rather than scaled to the lower bound.
				if(a.Progress == 0f)
				{
					ProgressContainer.SetActive(true);
					ProgressBar.SetActive(false);
				}
				else
				{
					ProgressContainer.SetActive(true);
					ProgressBar.SetActive(true);
					// Progress from 0 to 100 maps linearly onto the bar's X scale between the two
					// bounds; for example 50 gives 3.127.
					ProgressBarMid.transform.localScale = new Vector3(Mathf.Lerp(0.01f, 6.244f, a.Progress / 100f), 1f, 1f);
				}
			}
		}
	}

	public void Claim()
	{
		if(claiming)
		{
			return;
		}

		// Stored before the request is sent, so it is recorded even if the claim then fails.
		PlayerPrefs.SetInt("CLAIMED_ACHIEVEMENTS", 1);

		claiming = true;

		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("a", achievement.Id + string.Empty);
		WwwManager.DoPost(WwwManager.API_URL + "claim_achievement.php", parameters, delegate(string results)
		{
			IDictionary rootArray = (IDictionary) Json.Deserialize(results);

			bool success = (rootArray.Contains("success") && (bool) rootArray["success"]) ? true : false;
			if(success)
			{
				// Marked completed on any successful response, even when the code is not 0 and no
				// animation plays.
				achievement.Completed = true;

				int errorCode = -1;
				// A missing or non-numeric code stays -1, so it is not handled like code 0.
				if(!int.TryParse(rootArray["code"] + string.Empty, out errorCode)) errorCode = -1;

				if(errorCode == 0)
				{
					if(rootArray.Contains("data"))
					{
						IDictionary data = (IDictionary) rootArray["data"];
						
						Dictionary<string, string> previousResults = ParameterPassing.GetResultBundle();
						
						int coinsGained = 0;
						int.TryParse(data["coins_gained"] + string.Empty, out coinsGained);
						if(coinsGained > 0)
						{
							// Adds to an amount already waiting in the bundle: with 50 stored and
							// 20 gained, 70 is written.
							if(previousResults != null && previousResults.ContainsKey("only_show_cash"))
							{
								coinsGained += int.Parse(previousResults["only_show_cash"] + string.Empty);
							}
							ParameterPassing.PutResult("only_show_cash", coinsGained + string.Empty);
						}
						
						int ticketsGained = 0;
						int.TryParse(data["tickets_gained"] + string.Empty, out ticketsGained);
						if(ticketsGained > 0)
						{
							if(previousResults != null && previousResults.ContainsKey("only_show_tickets"))
							{
								ticketsGained += int.Parse(previousResults["only_show_tickets"] + string.Empty);
							}
							ParameterPassing.PutResult("only_show_tickets", ticketsGained + string.Empty);
						}
						
						if(AchievementsManager.Instance != null)
						{
							AchievementsManager.Instance.RefreshAchievementCount();
						}
						
						StartCoroutine(claimAnimation());
					}
				}
			}
		}, false);
	}

	private IEnumerator claimAnimation()
	{
		TextMeshProAnimator.Init(TicketsAmountText.gameObject, 0);
		
		// A coins text of "0" is left unanimated; the tickets text is always animated.
		if(!CoinsAmountText.text.Equals("0"))
		{
			TextMeshProAnimator.Init(CoinsAmountText.gameObject, 0);
		}
		
		// After 1s the rewards panel is told to close, 0.3s later the completed panel appears, and
		// 1s after that the rewards panel is deactivated.
		yield return Yielders.Get(1f);
		
		RewardsContainer.GetComponent<Animator>().SetBool("close", true);
		
		yield return Yielders.Get(0.3f);
		
		CompletedContainer.SetActive(true);
		CompletedContainer.GetComponent<Animator>().enabled = true;
		
		yield return Yielders.Get(1f);
		
		RewardsContainer.SetActive(false);
	}
	
}
