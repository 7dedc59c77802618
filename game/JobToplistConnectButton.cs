/*
 * Click handler that starts the Facebook connect on the linked toplist.
 */
using UnityEngine;

public class JobToplistConnectButton : MonoBehaviour {
    public JobToplistController Toplist;

    private void Clicked() {
        Toplist.Connect();
    }
}
