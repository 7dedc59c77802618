/*
 * On click, and only while running in the editor, resets the mini game through the GameHandler
 * object, plays the popup's close animation and fades out its background before deactivating the
 * popup root.
 */
using System.Collections;
using UnityEngine;

public class AfterMiniGameTryAgainMovieButton : MonoBehaviour {
	public void Clicked() {
		if (Application.isEditor) {
			GameObject.Find ("GameHandler").SendMessage ("ResetGame");
			gameObject.transform.parent.GetComponent<Animator> ().SetBool ("close", true);
			StartCoroutine (FadeOut (0.4f, gameObject.transform.parent.parent.FindChild ("TransparentBackground").gameObject.GetComponent<Renderer> ().material));
		}
	}

	IEnumerator FadeOut(float durationTime, Material material) { 
		float alphaValue = material.color.a;
		float endTime = Time.time + durationTime; 
		float timeLeft = durationTime;

		while (Time.time < endTime) { 
			// Fraction of the duration passed since the previous frame, e.g. 0.1 s of 0.4 s gives
			// 0.25, so alpha falls by about 1 over the whole fade.
			float timeSinceLast = (timeLeft - (endTime - Time.time)) / durationTime;
			timeLeft = endTime - Time.time;
			alphaValue -= timeSinceLast;
			Color color = new Color(material.color.r, material.color.g, material.color.b, alphaValue);
			material.color = color;
			yield return null;
		}

		gameObject.transform.parent.parent.gameObject.SetActive (false);
	}
}
