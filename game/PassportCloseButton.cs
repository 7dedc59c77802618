/*
 * Handles the passport's close button. While the swipe tutorial is pending, it flips to the
 * current city instead of closing. Otherwise a Popup object closes through PopupsManager when one
 * exists, or is destroyed, optionally after a short delay.
 */
using UnityEngine;
using System.Collections;

public class PassportCloseButton : MonoBehaviour {
  public Passport Passport;
  public GameObject objectToDestroy;
  public bool makeShortDelayBeforeDestroying = false;
  
  void Awake() {
    // Removes any DestroyOnClick so that only Clicked decides when the object closes.
    if (gameObject.GetComponent<DestroyOnClick> () != null) {
      Destroy (gameObject.GetComponent<DestroyOnClick> ());
    }
  }

  public void Clicked() {
    if (PlayerPrefs.GetInt("PASSPORT_SWIPED", 0) == 0) {
      Passport.AutoFlip ();
    } else if (!makeShortDelayBeforeDestroying) {     
      destroy ();
    } else {
      StartCoroutine(destroySoon());
    }
  }

  void destroy () {
    if (objectToDestroy.GetComponent<Popup>() != null) {
      if (PopupsManager.Instance != null) {
        PopupsManager.Instance.ClosePopup(objectToDestroy);
        return;
      }
    }
    Destroy(objectToDestroy);
  }

  IEnumerator destroySoon() {
    yield return Yielders.Get (0.04f);
    destroy ();
  }
}
