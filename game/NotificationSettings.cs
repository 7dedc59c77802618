/*
 * Toggles push notifications from a checkbox: Start shows the check mark when the stored setting
 * is 1, and Clicked flips it, storing 1 and registering through GCMManager, or storing 0 and
 * unregistering.
 */
using UnityEngine;

public class NotificationSettings : MonoBehaviour {

    public GameObject CheckMark;

    private bool notificationsOn;

	// Use this for initialization
	void Start () {
        if (BackpackerManager.GetNotificationSetting() == 1)
        {
            CheckMark.SetActive(true);
        }
        else
        {
            CheckMark.SetActive(false);
        }
	}

    public void Clicked()
    {
        // The check mark's visibility is the toggle's state, so it is checked before the stored
        // setting is changed.
        if (!CheckMark.activeInHierarchy)
        {
            BackpackerManager.SetNotificationSetting(1);
            if (GCMManager.Instance != null)
                GCMManager.Instance.Register();
            CheckMark.SetActive(true);
        }
        else
        {
            BackpackerManager.SetNotificationSetting(0);
            Backpacker.UnregisterGcm(success => { });
            CheckMark.SetActive(false);
        }
    }


}
