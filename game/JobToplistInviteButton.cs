/*
 * Logs an analytics event and opens a Facebook app invite pointing at the server's applink
 * address, with no preview image or callback.
 */
using UnityEngine;
using System;
using Facebook.Unity;

public class JobToplistInviteButton : MonoBehaviour {

    private void Clicked() {
        Prime31.FlurryAnalytics.logEvent("Invite friends");

        FB.Mobile.AppInvite(
            new Uri(WwwManager.API_URL + "applink/"),
            null,
            null
        );
    }
}
