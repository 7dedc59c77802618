/*
 * Switches between the connected and not-connected toplist views. It also holds the settings
 * JobToplistConnected reads: job id, the cache and souvenir flags, the previous earnings and the
 * AllowLoad gate that holds back loading.
 */
using UnityEngine;

public class JobToplistController : MonoBehaviour {
    public long JobId;
    public long JobLevel;

    public GameObject ConnectedContainer;
    public GameObject NotConnectedContainer;

    public bool LoadFromCache;
    public bool souvenirJob;
    public int PreviousEarnings;
    public bool AllowLoad;

    void OnEnable() {
        // A missing FBConnected preference counts as 0, so the not-connected view shows by
        // default.
        if(PlayerPrefs.GetInt("FBConnected", 0) == 0) {
            ConnectedContainer.SetActive(false);
            NotConnectedContainer.SetActive(true);
        } else {
            ConnectedContainer.SetActive(true);
            NotConnectedContainer.SetActive(false);
        }
    }

    public void SetJobLevel(int level) {
        JobLevel = level;
        ConnectedContainer.GetComponent<JobToplistConnected>().SetJobLevel(level);
    }

    public void Connect() {
        // The views follow the connect result: success shows the connected view, failure the
        // not-connected one.
        Backpacker.ConnectToFacebook(delegate(bool success) {
            if(success) {
                NotConnectedContainer.SetActive(false);
                ConnectedContainer.SetActive(true);
            } else {
                NotConnectedContainer.SetActive(true);
                ConnectedContainer.SetActive(false);
            }
        });
    }
}
