/*
 * Static Start instantiates the countdown prefab under a parent and passes in seconds and callback
 * before Unity's Start launches the coroutine. Each second it shows the number with a pulse. At
 * zero it shows the localized start text, fades out, runs the callback and destroys itself after
 * 2.5 s.
 */
using System;
using TMPro;
using System.Collections;
using I2.Loc;
using UnityEngine;

public class CountdownScript : MonoBehaviour {
	
	public TextMeshPro Text;
	/// <summary>
	/// Seconds remaining; a value of zero or less skips straight to the final message.
	/// </summary>
	public int Time = 0;
	private Action doneCallback;
	
	public static void Start(int seconds, Transform parent, Action callback) {
		GameObject clone = Instantiate(Resources.Load<GameObject>("GlobalResources/All/Countdown"));
		clone.transform.parent = parent;
		CountdownScript script = clone.GetComponent<CountdownScript>();
		script.SetTimeAndCallback (seconds, callback);
	}
	
	public void SetTimeAndCallback(int seconds, Action callback) {
		Time = seconds;
		doneCallback = callback;
	}
	
	// Use this for initialization
	void Start () {
		StartCoroutine(countdown ());
	}

	IEnumerator countdown() {
		while (Time >= 1) {
			// Pops to full size in 0.1 s, then shrinks to zero over 0.9 s, filling one tick.
			LeanTween.scale (gameObject, Vector3.one, 0.1f).setEase (LeanTweenType.linear).setOnComplete (() => {
				LeanTween.scale (gameObject, new Vector3 (0, 0, 1), 0.9f).setEase (LeanTweenType.linear).setOnComplete (() => { return; });
				return;
			});
			Text.text = Time + string.Empty;
			Time--;
			yield return Yielders.Get(1);
		}
		TweenHelper.Scale (gameObject, Vector3.one, 0.1f, LeanTweenType.linear, 0.0f);
		GetComponent<AlphaScript> ().Animate (1, 0, 2f);
		Text.text = ScriptLocalization.Get("Work - Before/WORK_COUNTDOWN_LETS_GO");
		// The callback runs while the final text is still visible, before the object is destroyed.
		if (doneCallback != null) {
			doneCallback ();
		}
		yield return Yielders.Get(2.5f);
		Destroy (gameObject);	
	}
}
