/*
 * On click, spends a ticket, resets the mini game through GameHandler, closes the popup with its
 * animator and fades its background, then deactivates the popup root.
 */
using System.Collections;
using UnityEngine;

public class AfterMiniGameTryAgainTicketButton: MonoBehaviour {
	public void Clicked(){
		CurrencyManager.AddTickets(-1, true, null);
		GameObject.Find("GameHandler").SendMessage("ResetGame");

		gameObject.transform.parent.GetComponent<Animator>().SetBool("close", true);

		StartCoroutine (FadeOut(0.4f, gameObject.transform.parent.parent.FindChild ("TransparentBackground").gameObject.GetComponent<Renderer> ().material));
	}

	IEnumerator FadeOut(float durationTime, Material material) { 
		float alphaValue = material.color.a;
		float endTime = Time.time + durationTime; 
		float timeLeft = durationTime;
		
		while (Time.time < endTime) { 
			// Fraction of the duration passed since the previous frame; summed over the fade it
			// lowers alpha by about 1.
			float timeSinceLast = (timeLeft - (endTime - Time.time)) / durationTime;
			timeLeft = endTime - Time.time;
			alphaValue -= timeSinceLast;
			Color color = new Color(material.color.r, material.color.g, material.color.b, alphaValue);
			material.color = color;
			yield return null;
		}
		
		// Runs once the loop ends after the full duration, so the popup root, which holds the
		// background, hides only after the fade.
		gameObject.transform.parent.parent.gameObject.SetActive (false);
	}
}
