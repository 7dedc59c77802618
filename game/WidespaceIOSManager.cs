/*
 * Creates a hidden GameObject that carries this component and persists across scene loads, then
 * turns calls to its three instance methods into static, argument-free events.
 */
using UnityEngine;

public class WidespaceIOSManager: MonoBehaviour {
	public static event System.Action onAdLoadedEvent;
	public static event System.Action onAdLoadFailedEvent;
	public static event System.Action onAdClosedEvent;

	/// <summary>
	/// Runs once, before the class is first used; a UnityException during setup only logs a
	/// warning.
	/// </summary>
	static WidespaceIOSManager () {
		try {
			GameObject go = new GameObject("WidespaceIOSManager");
			go.AddComponent<WidespaceIOSManager>();
			UnityEngine.Object.DontDestroyOnLoad(go);
		} catch (UnityException) {
			Debug.LogWarning("It looks like you have the WidespaceIOSManager on a GameObject in your scene. Please remove the script from your scene.");
		}
	}

	public void onAdLoaded(string empty) {
		// The string argument is ignored, and the null check skips raising when nothing is
		// subscribed.
		if (onAdLoadedEvent != null)
			onAdLoadedEvent();
	}

	public void onAdLoadFailed(string empty) {
		if (onAdLoadFailedEvent != null)
			onAdLoadFailedEvent();
	}

	public void onAdClosed(string empty) {
		if (onAdClosedEvent != null)
			onAdClosedEvent();
	}
}
