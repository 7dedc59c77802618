using System.Collections;
using UnityEngine;

public class WidespaceDemo : MonoBehaviour {
	void Start () {
		WidespaceAds.onAdLoadedEvent += () => {
			Debug.Log("WidespaceDemo: onAdLoadedEvent");
		};

		WidespaceAds.onAdClosedEvent += () => {
			Debug.Log("WidespaceDemo: onAdClosedEvent");
			//load an ad again when the ad is closed by the user
			StartCoroutine(loadAd());
		};

		WidespaceAds.onAdLoadFailedEvent += () => {
			Debug.Log("WidespaceDemo: onAdLoadFailedEvent");
		};

		WidespaceAds.Init();

		StartCoroutine(loadAd());
	}

	//show the ad after a short delay
	IEnumerator loadAd() {
		// waits 2 seconds; each close starts this again, so ads keep repeating while this
		// component lives
		yield return new WaitForSeconds(2);
		WidespaceAds.ShowAd();
	}
}
