/*
 * Creates a tutorial speech bubble from a resource prefab, reveals its text one character at a
 * time, stretches its background to fit the text and closes it on request. Show fills in the text
 * and callback before Unity calls Start. Start, or the waitForCharacter coroutine when the
 * tutorial character is not yet on screen, makes the container visible. It then hides the layout
 * text behind a transparent color and spawns a visible copy that WriteWords fills in. Update runs
 * AutoSize once, and Close plays the close animation before slowDestroy invokes the callback and
 * destroys the bubble.
 */
using UnityEngine;

using System.Collections;
using I2.Loc;
using System;

public class SpeechBubble : MonoBehaviour {

    public Sprite ContentSprite;
    public GameObject Container;
    public GameObject Content;
	public GameObject ContentImage;
	public GameObject BottomImage;
	public GameObject TopImage;
	public TMPro.TextMeshPro Text;

    public string BubbleText = null;
	public Action ClickCallback = null;
    public bool shouldAutoSize;
    public bool WaitForTutorialCharacter;

    TMPro.TextMeshPro visibleText;
    Color textOrginalColor;

	/// <summary>
	/// Fields are set here, before Start runs, because Start reads BubbleText and
	/// WaitForTutorialCharacter.
	/// </summary>
	public static SpeechBubble Show(string text, Action clickCallback, bool waitForTutorialCharacter = true) {
		GameObject go = (GameObject)Instantiate ((Resources.Load ("GlobalResources/Tutorial/SpeechBubble") as GameObject));
		go.name = "SpeechBubble";
		SpeechBubble speechBubble = go.GetComponent<SpeechBubble> ();
		speechBubble.BubbleText = text;
		speechBubble.ClickCallback = clickCallback;
        speechBubble.WaitForTutorialCharacter = waitForTutorialCharacter;
		return speechBubble;
	}

    // Use this for initialization
    void Start() {
        // Captured before the text is made transparent, so the visible copy still gets the real
        // color.
        textOrginalColor = Text.color;
        // With the flag off or the character already shown, the text appears at once; otherwise
        // the coroutine polls every 0.1 s until TutorialCharacterScript.Shown is set.
        if (WaitForTutorialCharacter && !TutorialCharacterScript.Shown) {
            StartCoroutine(waitForCharacter());   
        } else {
            Container.SetActive(true);
            Text.text = BubbleText;
            var transparentColor = new Color(0, 0, 0, 0);
            // The original Text keeps the full string for layout and bounds, which AutoSize
            // measures, but is invisible; the copy made in StartWritingWords is what the player
            // sees.
            Text.color = transparentColor;
            StartWritingWords (Text);
            this.shouldAutoSize = true;
        }
	}

    void Update() {
        if (this.shouldAutoSize) {
            // Sizing waits until the content has a positive world height, then runs exactly once
            // because the flag is cleared first.
            if (Content.transform.lossyScale.y > 0) {
                this.shouldAutoSize = false;
                AutoSize();
            }
        }
    }

    IEnumerator waitForCharacter() {
        while (!TutorialCharacterScript.Shown) {
            yield return Yielders.Get(.1f);
        }
        Container.SetActive(true);
        Text.text = BubbleText;
        var transparentColor = new Color(0, 0, 0, 0);
        Text.color = transparentColor;
        StartWritingWords (Text);
        this.shouldAutoSize = true;
    }

    public void Close() {
		// The animator's close flag starts the exit animation; the callback runs 0.3 s later in
		// slowDestroy.
		GetComponentInChildren<Animator>().SetBool("close", true);
		StartCoroutine(slowDestroy());
    }

    IEnumerator slowDestroy() {
        yield return Yielders.Get(.3f);
        if (this.ClickCallback != null) {
            this.ClickCallback();
        }
		// After the callback the bubble is moved off to the side at once, but it is destroyed only
		// 3 s later.
		gameObject.transform.position = new Vector3(20, 20, 20);
		yield return Yielders.Get(3);
        Destroy(gameObject);
    }

	void StartWritingWords(TMPro.TextMeshPro textObject) {
		// Instantiating the component clones its whole GameObject; the parent and local transform
		// are then copied so the clone lies over the original text.
		this.visibleText = Instantiate<TMPro.TextMeshPro>(textObject);
		this.visibleText.transform.parent = textObject.transform.parent;
		this.visibleText.transform.localPosition = textObject.transform.localPosition;
		this.visibleText.transform.localScale = textObject.transform.localScale;
		this.visibleText.color = this.textOrginalColor;
        this.visibleText.alignment = TMPro.TextAlignmentOptions.Top;
		this.visibleText.text = string.Empty;
		StartCoroutine(WriteWords(BubbleText, visibleText));
	}

	IEnumerator WriteWords(string text, TMPro.TextMeshPro textObject) {
        yield return Yielders.Get(.4f);
        char[] wordsArray = text.ToCharArray ();
        int wordsCount = wordsArray.Length;
        int i = 0;
		string displayText = string.Empty;
		foreach (char c in wordsArray) {
			// Each character is wrapped in a fully transparent color tag, so the whole string is
			// laid out from the start and characters are uncovered in place instead of reflowing.
			// For "Hi", each loop pass removes the first opening tag and the first closing tag,
			// revealing "H" and then "i", one every 0.012 s.
			displayText += "<color=#FFFFFF00>" + c.ToString () + "</color>";
			textObject.text = displayText;
        }
		while (textObject.text.Contains ("<color=#FFFFFF00>")) {
			textObject.text = ReplaceFirst (textObject.text, "<color=#FFFFFF00>", string.Empty);
			textObject.text = ReplaceFirst (textObject.text, "</color>", string.Empty);
			yield return Yielders.Get (.012f);
        }
    }

	/// <summary>
	/// Only the first match is replaced, and the text is returned unchanged when there is none;
	/// ReplaceFirst("a-b-c", "-", "") gives "ab-c".
	/// </summary>
	string ReplaceFirst(string text, string search, string replace) {
		var index = text.IndexOf(search);
		if (index < 0) {
			return text;
		}
		return text.Substring (0, index) + replace + text.Substring (index + search.Length);
	}

    void AutoSize() {
		// Ratio of text height to content sprite height: text 3 units tall against a 2-unit sprite
		// gives 1.5, and the content image is scaled to 1.5 vertically; ratios below 1 clamp to 1
		// and leave the background unchanged.
		var height = this.Text.bounds.size.y / this.ContentSprite.bounds.size.y;
        // The top-aligned visible copy is raised by half the text height, so its first line starts
        // at the top of the measured text block.
        this.visibleText.transform.localPosition = new Vector3 (Text.transform.localPosition.x, Text.transform.localPosition.y + Text.bounds.size.y / 2, Text.transform.localPosition.z);
        height = height > 1 ? height : 1;
        if (height > 1) {
            this.ContentImage.transform.localScale = new Vector3(1, height, 1);
            // Content and TopImage are repositioned from the stretched image's half height,
            // divided by the content's world scale to get local units, minus small fixed offsets.
            Content.transform.localPosition = new Vector3(Content.transform.localPosition.x, ContentImage.GetComponent<SpriteRenderer>().bounds.extents.y / this.Content.transform.lossyScale.y - 0.01f, Content.transform.localPosition.z);
			TopImage.transform.localPosition = new Vector3(TopImage.transform.localPosition.x, this.Content.transform.localPosition.y + ContentImage.GetComponent<SpriteRenderer>().bounds.extents.y / this.Content.transform.lossyScale.y - 0.04f, TopImage.transform.localPosition.z);
        }
    }
}
