/*
 * Hides objectToClose by deactivating it when a Clicked message arrives.
 */
using UnityEngine;

public class SendMessageClose : MonoBehaviour {
    public GameObject objectToClose;

    public void Clicked() {
        objectToClose.SetActive(false);
    }
}
