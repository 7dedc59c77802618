/*
 * Plays a one-time intro overlay keyed by IntroOverlayKey, fading the overlay in and revealing its
 * bubbles one by one, then closing them on click. The PlayerPrefs flag set in Start makes Awake
 * destroy the object on every later load.
 */
using UnityEngine;
using Assets.scripts.Analytics;
using System.Collections.Generic;
using System.Collections;
using ASPen.P31RestKit;
using Facebook.Unity;

public class IntroOverlayController : MonoBehaviour
{
    public string IntroOverlayKey;
    public GameObject[] Bubbles;
    public SingleAlphaScript Overlay;

    void Awake()
    {
        if(PlayerPrefs.GetInt(IntroOverlayKey + "_IntroOverlay", 0) == 1)
        {
            Destroy(gameObject);
        }
    }

    void Start()
    {
        if(Bubbles != null && Bubbles.Length > 0)
        {
            // Marked as seen only when there are bubbles to show.
            PlayerPrefs.SetInt(IntroOverlayKey + "_IntroOverlay", 1);
            StartCoroutine(activateBubbles());
        }
    }

    IEnumerator activateBubbles()
    {
        yield return Yielders.Get(0.5f);

        if(Overlay != null)
        {
            Overlay.Animate(0, 1, 0.5f);
        }

        // After the first half-second wait each bubble adds another half second, so three bubbles
        // appear at 1.0, 1.5 and 2.0 seconds.
        for(int i = 0; i < Bubbles.Length; i++)
        {
            yield return Yielders.Get(0.5f);
            Bubbles[i].SetActive(true);
        }
    }

    void Clicked()
    {
        // The collider is disabled first so a second click can't start another close; without
        // bubbles the overlay simply stays in place.
        GetComponent<BoxCollider2D>().enabled = false;

        if(Bubbles != null && Bubbles.Length > 0)
        {
            StartCoroutine(closeBubbles());
        }
    }

    IEnumerator closeBubbles()
    {
        if(Overlay != null)
        {
            Overlay.Animate(1, 0, 0.5f);
        }

        for(int i = 0; i < Bubbles.Length; i++)
        {
            Bubbles[i].GetComponent<Animator>().SetBool("close", true);
        }

        // One second gives the bubbles' close animations time to play before the object is
        // destroyed.
        yield return Yielders.Get(1f);
        Destroy(gameObject);
    }
}
