/*
 * Passes a Clicked message on this object to the linked ReceivedItemScript.
 */
using UnityEngine;
using UnityEngine.UI;

public class ReceivedItemObjectScript : MonoBehaviour {
    public ReceivedItemScript ReceivedItem;

    private void Clicked() {
        ReceivedItem.Clicked();
    }
}
