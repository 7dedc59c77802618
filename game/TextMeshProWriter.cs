/*
 * Reveals a TextMeshPro's text one character at a time. Update detects when non-empty text first
 * appears, startWritingWords takes it over and clears the field, and the writeWords coroutine
 * waits Delay seconds, rewrites the text with every character wrapped in a transparent color tag,
 * then removes one tag pair every 0.03 seconds. startedWriting is never cleared, so this happens
 * once per component.
 */
using System.Collections;
using UnityEngine;

public class TextMeshProWriter : MonoBehaviour {
	
	public TMPro.TextMeshPro Text;
	private string currentText;
	private Color textColor;
	private bool startedWriting;
	private string textToWrite;
	public float Delay = 2f;

	private void Awake() {
		Text = gameObject.GetComponent<TMPro.TextMeshPro>();
		textColor = Text.color;
		currentText = string.Empty;
	}
	
	private void Update() {
		// Reads the color every frame so the hex used later matches whatever color the text has
		// when writing starts.
		textColor = Text.color;
		// Empty text, or text equal to currentText (initially empty), does not start writing.
		if (!startedWriting && (!Text.text.Equals(currentText) && !string.IsNullOrEmpty(Text.text))) {
			startedWriting = true;
			startWritingWords();
		}
	}

	private void startWritingWords() {
		textToWrite = Text.text;
		Text.text = string.Empty;
		Text.color = textColor;
		StartCoroutine(writeWords());
	}

	private IEnumerator writeWords() {
		yield return Yielders.Get(Delay);
		var wordsArray = textToWrite.ToCharArray();
		string displayText = string.Empty;
		int r = (int) (textColor.r * 255f);
		int g = (int) (textColor.g * 255f);
		int b = (int) (textColor.b * 255f);
		// Appending "00" as alpha makes each wrapped character fully transparent; for example,
		// white text gives the tag <color=#FFFFFF00>.
		string hex = string.Format("{0:X2}{1:X2}{2:X2}", r, g, b);
		foreach (char letter in wordsArray) {
			displayText += "<color=#" + hex + "00>" + letter.ToString() + "</color>";
			Text.text = displayText;
		}
		// Each pass strips the first opening and first closing tag, so
		// "<color=#FFFFFF00>H</color><color=#FFFFFF00>i</color>" becomes
		// "H<color=#FFFFFF00>i</color>" and shows H.
		while(Text.text.Contains("<color=#" + hex + "00>")) {
			Text.text = replaceFirst(Text.text, "<color=#" + hex + "00>", string.Empty);
			Text.text = replaceFirst(Text.text, "</color>", string.Empty);
			yield return Yielders.Get(0.03f);
		}
	}

	/// <summary>
	/// Returns the text unchanged when the search string is not found.
	/// </summary>
	private string replaceFirst(string text, string search, string replace) {
  		int pos = text.IndexOf(search);
		if (pos < 0) {
			return text;
		}
    	return text.Substring(0, pos) + replace + text.Substring(pos + search.Length);
	}
	
}
