/*
 * Slides the tutorial character in and out vertically and exposes the static Shown flag that
 * SpeechBubble waits on. ShowCharacter and HideCharacter each cancel any running slide and start
 * doAnimate, which eases the position with SmoothDamp and sets the static flag only when the slide
 * ends. Showing also adds a large trigger collider, and hiding removes it.
 */
using UnityEngine;
using System.Collections;

public class TutorialCharacterScript : MonoBehaviour
{
    public static bool Shown;
    float shownY = 3.9f;

    bool shown;
    bool animating;

    BoxCollider2D boxCollider2d;

    Coroutine coroutine;

    void Awake() {
        // Cleared whenever an instance wakes, so bubbles in a fresh scene wait for this
        // character's slide.
        Shown = false;    
    }

    public void ShowCharacter() {
        if (!this.shown) {
            if (coroutine != null) {
                StopCoroutine(this.coroutine);
            }
            // Target height is -5 plus shownY times the world y scale; a scale of 1 gives -1.1,
            // and a scale of 2 gives 2.8.
            this.coroutine = StartCoroutine(doAnimate(-5 + this.shownY * transform.lossyScale.y, -5, .1f, true));
        }
        if (boxCollider2d == null) {
            boxCollider2d = gameObject.AddComponent<BoxCollider2D>();
            boxCollider2d.size = new Vector2(20, 15);
            boxCollider2d.isTrigger = true;
        }
    }

    public void HideCharacter()
    {
        if (this.shown)
        {
            if (coroutine != null)
            {
                StopCoroutine(this.coroutine);
            }
            this.coroutine = StartCoroutine(doAnimate(-5, -5 + this.shownY * transform.lossyScale.y, .2f, false));
        }
        Destroy(boxCollider2d);
        boxCollider2d = null;
    }

    IEnumerator doAnimate(float to, float from, float time, bool shown) {
        // The instance flag changes at the start, so a repeated Show or Hide does not restart the
        // same slide; the static flag changes only on arrival.
        this.shown = shown;

        Vector3 endPosition = new Vector3(gameObject.transform.position.x, to, gameObject.transform.position.z);

        Vector3 velocity = Vector3.zero;
        while (Vector3.Distance(transform.position, endPosition) > .01f) {
            transform.position = Vector3.SmoothDamp(transform.position, endPosition, ref velocity, time);
            yield return null;
        }
        TutorialCharacterScript.Shown = shown;
        transform.position = endPosition;

        animating = false;

        yield return Yielders.Get(1f);
        // After a one-second pause, unused assets are unloaded and a garbage collection is forced.
        Resources.UnloadUnusedAssets ();
        System.GC.Collect();
        yield return null;

        coroutine = null;
    }
}
