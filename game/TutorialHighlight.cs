/*
 * Added to a highlighted object; on Start it spawns an overlay that follows the object with an
 * offset and can block other input. HideHighlight fades the overlay and, after 0.3 s, runs the
 * callback, drops itself from TutorialScript's highlight list and removes itself.
 */
using UnityEngine;
using System.Collections;
using System;

public class TutorialHighlight : MonoBehaviour {

    TutorialHighlightOverlay overlay;
    Action callback;
    public bool BlockEverything;
    public Vector3 Offset;

    public TutorialHighlight() {
    }

    void Start() {
        this.overlay = TutorialHighlightOverlay.Show(gameObject.transform.position + this.Offset);
        this.overlay.FollowObject = this.gameObject;
        this.overlay.Offset = this.Offset;
        this.overlay.BlockOthers = this.BlockEverything;
    }

    public void HideHighlight(Action callback = null) {
        this.callback = callback;
        if (this.overlay != null) {
            overlay.Hide();
        }
        StartCoroutine(doCallback());
    }

    IEnumerator doCallback() {

        yield return Yielders.Get(.3f);

        if (this.callback != null) {
            this.callback();
        }

        TutorialScript.Instance.TutorialHighlights.Remove(this);

        Destroy(this);
    }
}
