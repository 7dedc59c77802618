/*
 * Counts a text object's number up to a new value over a set time, optionally with a counting
 * sound. Init creates a temporary GameObject carrying this component and stores the settings.
 * Start then jumps straight to the value if it already matches, or runs a LeanTween tween that
 * rewrites the text on every update. The helper object destroys itself when done.
 */
using UnityEngine;

public class TextMeshProAnimator : MonoBehaviour {

	public GameObject objectToAnimate;
	public TMPro.TextMeshPro textMeshPro;
	public float currentValue;
	public long newValue;
	public float animationSeconds;
	public string suffix;
	bool sound = false;

	public static TextMeshProAnimator Instance;

	/// <summary>
	/// Each call creates a new animator object and replaces the static Instance with it, so
	/// Instance refers only to the most recent animation.
	/// </summary>
	public static TextMeshProAnimator Init(GameObject objectToAnimate, long newValue, float animationSeconds = 2.0f, string suffix = null, bool sound = false) {
		GameObject textMeshProAnimatorObject = new GameObject();
		textMeshProAnimatorObject.name = "TextMeshProAnimator (" + objectToAnimate.name + ")";
		TextMeshProAnimator script = textMeshProAnimatorObject.AddComponent<TextMeshProAnimator>();
		script.SetParameters(objectToAnimate, newValue, animationSeconds, suffix, sound);
		Instance = script;
		return script;
	}

	void Start() {
		textMeshPro = objectToAnimate.GetComponent<TMPro.TextMeshPro>();
		// The text is read again here because it may have changed since SetParameters, and a value
		// that already matches gets only the suffix added.
		if (getCurrentValue() == newValue) {
			textMeshPro.text = newValue + string.Empty + suffix;
			Destroy(gameObject);
			return;
		}
		if (sound) AudioHandler.Instance.PlayCountingSound();
		// The tween starts from the value read in SetParameters; each update truncates to an int,
		// and completion writes the exact newValue so no rounding remains.
		LeanTween.value(gameObject, currentValue, newValue, animationSeconds).setOnUpdate((float val) => {
			textMeshPro.text = ((int)val) + suffix;
		}).setOnComplete(()=> {
			textMeshPro.text = newValue + suffix;
			// The counting sound is stopped only in the completion callback, after it was started
			// above.
			if (sound) AudioHandler.Instance.StopCountingSound();
			Destroy(gameObject);
		});
	}

	public void SetParameters(GameObject objectToAnimate, long newValue, float animationSeconds, string suffix, bool sound = false) {
		this.objectToAnimate = objectToAnimate;
		this.newValue = newValue;
		this.animationSeconds = animationSeconds;
		this.suffix = suffix;
		this.currentValue = getCurrentValue();
		this.sound = sound;
	}

	/// <summary>
	/// Reads a TextMeshPro first, then a TextMesh; text that is not a plain integer, for example
	/// "50%", parses as 0, so the count starts from zero.
	/// </summary>
	private long getCurrentValue() {
		long currentValue = 0;
		var textMeshPro = objectToAnimate.GetComponent<TMPro.TextMeshPro>();
		if (textMeshPro != null) {
			long.TryParse(textMeshPro.text, out currentValue);
		}
		else {
			var textMesh = objectToAnimate.GetComponent<TextMesh>();
			if (textMesh != null) {
				long.TryParse(textMesh.text, out currentValue);
			}
		}
		return currentValue;
	}

}
