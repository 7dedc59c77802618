/*
 * On Clicked, removes objectToDestroy at once or after yielding Yielders.Get(0.04f); an object
 * carrying a Popup goes through PopupsManager.ClosePopup when a manager instance exists, and any
 * other object is destroyed directly.
 */
using System.Collections;
using UnityEngine;

public class DestroyOnClick : MonoBehaviour {
    
    public GameObject objectToDestroy;
    public bool makeShortDelayBeforeDestroying;

    public void Clicked() {
        if (!makeShortDelayBeforeDestroying) {
            destroy();
        }
        else {
            StartCoroutine(destroySoon());
        }
    }

    private void destroy() {
        if (objectToDestroy.GetComponent<Popup>() != null) {
            if (PopupsManager.Instance != null) {
                PopupsManager.Instance.ClosePopup(objectToDestroy);
            }
            else {
                Destroy(objectToDestroy);
            }
        }
        else {
            Destroy(objectToDestroy);
        }
    }

    private IEnumerator destroySoon() {
        yield return Yielders.Get(0.04f);
        destroy();
    }
}
