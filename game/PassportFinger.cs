/*
 * Pulsing hint that hides itself once the PlayerPrefs key named by PlayerPrefKey holds 1. Each
 * enable restores the original scale and starts doAnimate. doAnimate shrinks the hint to 70% over
 * 0.5 seconds. It then either shrinks it to zero in half that time and deactivates it, or starts
 * again with from and to swapped, so the hint grows back.
 */
using UnityEngine;
using System.Collections;

public class PassportFinger : MonoBehaviour {
  public string PlayerPrefKey;
  private Vector3 originalScale;

  void Awake () {
    // The scale is captured once, so each OnEnable restarts from the full size even if it was
    // disabled mid-animation.
    originalScale = gameObject.transform.localScale;

    if (PlayerPrefs.GetInt (PlayerPrefKey, 0) == 1) {
      gameObject.SetActive (false);
    }
  }

  void OnEnable () {
    gameObject.transform.localScale = originalScale;
    StartCoroutine(doAnimate(gameObject.transform.localScale, gameObject.transform.localScale*0.7f, 0.5f));
  }

  void Update () {
    // Checked every frame so the hint disappears as soon as the key is stored.
    if (PlayerPrefs.GetInt (PlayerPrefKey, 0) == 1) {
      gameObject.SetActive (false);
    }
  }

  IEnumerator doAnimate(Vector3 fromScale, Vector3 toScale, float time) {
    float animationStartTime = Time.time;
    while (Time.time < animationStartTime + time) {
      Vector3 scale = Vector3.Lerp (fromScale, toScale, (Time.time - animationStartTime) / time);
      this.gameObject.transform.localScale = scale;
      yield return null;
    }
    yield return null;
    if (PlayerPrefs.GetInt (PlayerPrefKey, 0) == 1) {
      animationStartTime = Time.time;
      // Only the hiding phase is halved, for example 0.5 seconds becomes 0.25. The repeating cycle
      // passes on the unhalved time.
      time = time/2;
      while (Time.time < animationStartTime + time) {
        Vector3 scale = Vector3.Lerp (toScale, Vector3.zero, (Time.time - animationStartTime) / time);
        this.gameObject.transform.localScale = scale;
        yield return null;
      }
      yield return null;
      gameObject.SetActive(false);
    } else {
      // Each finished cycle starts the next coroutine, so only one pulse runs at a time.
      StartCoroutine(doAnimate (toScale, fromScale, time));
    }
  }

  IEnumerator hideAnimate(Vector3 fromScale, Vector3 toScale, float time) {
    float animationStartTime = Time.time;
    while (Time.time < animationStartTime + time) {
      Vector3 scale = Vector3.Lerp (fromScale, toScale, (Time.time - animationStartTime) / time);
      this.gameObject.transform.localScale = scale;
      yield return null;
    }
    yield return null;
    gameObject.SetActive(false);
  }
}
