/*
 * A share button that starts inactive. OnEnable turns off its collider and fades it from 1 to 0.2
 * alpha. ActivateButton fades it back, enables the collider and animator, and fires the fakeClick
 * trigger. A successful share logs an analytics event and, when RewardTickets is set, grants one
 * ticket.
 */
using UnityEngine;
using System.Collections.Generic;

public class PostJobFacebookShareButtonScript : MonoBehaviour {
	public string Url = "http://www.travelplay.example";
	public bool RewardTickets = false;

	private bool rewarded = false;

	public void OnEnable() {
		GetComponent<BoxCollider2D>().enabled = false;
		GetComponent<AlphaScript>().Animate(1, 0.2f, 0.4f);
	}

	public void ActivateButton() {
		GetComponent<AlphaScript>().Animate(0.2f, 1, 0.4f);
		GetComponent<BoxCollider2D>().enabled = true;
		GetComponent<Animator>().enabled = true;
		GetComponent<Animator>().SetTrigger("fakeClick");
	}

	private void Clicked() {		
		FacebookMethods.ShareLink(Url, delegate (bool success) {
            if (success) {

				if (RewardTickets && !rewarded) {
					// The flag is set before the ticket is added, so repeated shares on this
					// instance grant no more tickets.
					rewarded = true;
					CurrencyManager.AddTickets(1, false, null);

					ParameterPassing.PutResult("only_show_tickets", "1");
				}

				Dictionary<string, string> eventParameters = new Dictionary<string, string>();
				eventParameters.Add("link", Url);
				Prime31.FlurryAnalytics.logEvent("Shared to Facebook", eventParameters, false);
			}
		});
	}
}
