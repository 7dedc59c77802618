/*
 * Plays a scripted job-offer phone call once the object is enabled, then acts on whether the job
 * was won. StartCall runs every step on a timer. It dials a random number, then starts, runs and
 * ends the call on both the phone and the speech bubble, and passes GotJob to the bubble at the
 * end. A click while the call is running raises Time.timeScale and the talk pitch, and the end of
 * the sequence puts both back.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class JobCallController : MonoBehaviour
{
	public JobNewsController JobNewsControllerObject;
	public bool GotJob;
	public JobCallPhone Phone;
	public JobCallSpeechBubble SpeechBubble;
	/// <summary>
	/// Lets Clicked act at most once per call; StartCall sets it at the start and clears it at the
	/// end.
	/// </summary>
	private bool allowClick;

	private void OnEnable()
	{
		this.SpeechBubble.gameObject.SetActive(false);
		StartCoroutine(StartCall());
		this.GetComponent<Animator>().SetBool("Show", true);
	}

	void Clicked()
	{
		if(allowClick)
		{
			allowClick = false;
			
			// Triples game speed for the rest of the call; StartCall restores 1 when the call is
			// over.
			Time.timeScale = 3f;
			Phone.TalkSound.pitch = 1.5f;
			
			GetComponent<BoxCollider2D>().enabled = false;
		}
	}

	public IEnumerator StartCall()
	{
		allowClick = true;
		
		GetComponent<BoxCollider2D>().enabled = true;
		
		yield return Yielders.Get(1f);

		// Generate a fake phone number
		string phoneNumber = "+" + CityController.CurrentCountryCode + " " + UnityEngine.Random.Range(111, 999).ToString() + " " + UnityEngine.Random.Range(111, 999).ToString() + " " + UnityEngine.Random.Range(111, 999).ToString();
		// Random.Range with int bounds excludes the upper bound, so each group is 111 to 998, e.g.
		// "+" + code + " 123 456 998".
		StartCoroutine(Phone.WriteNumbers(phoneNumber, 0.1f));
		
		yield return Yielders.Get(2.8f);

		this.SpeechBubble.gameObject.SetActive(true);
		this.SpeechBubble.StartCall();
		Phone.StartCall();

		yield return Yielders.Get(2f);

		// The same value sets the phone's call duration and the wait below, so the two stay in
		// step.
		int CallTime = 4;
		this.SpeechBubble.DuringCall();
		Phone.DuringCall(CallTime);
		
		yield return Yielders.Get(CallTime);

		Phone.CallEnded();
		this.SpeechBubble.CallEnded(GotJob);

		yield return Yielders.Get(4f);

		allowClick = false;
		Time.timeScale = 1f;
		Phone.TalkSound.pitch = 1f;
		GetComponent<BoxCollider2D>().enabled = false;
		
		if(GotJob)
		{
			// A won job either closes the news view and refreshes the jobs, or reloads the city
			// scene when the player is inside the tourist center.
			if(JobNewsControllerObject.InsideTouristCenter == false)
			{
				JobNewsControllerObject.CloseFromPhone();
				JobsManager.Instance.Refresh();
			}
			else
			{
				SceneLoadingScript.Load(Player.currentCitySceneName, false);
			}
		}
		else
		{
			JobNewsControllerObject.SwitchBackToNewsPaper();
		}
	}
}
