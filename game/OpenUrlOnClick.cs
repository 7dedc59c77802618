using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Tries the mobile URL first and falls back to the plain URL if the app has not paused within one
/// second.
/// </summary>
public class OpenUrlOnClick : MonoBehaviour {

    public string Url;
    public string AlternativeMobileUrl;
    private bool leftApp;

    public void Clicked()
    {
        leftApp = false;
        if (!string.IsNullOrEmpty(AlternativeMobileUrl))
        {
            StartCoroutine(openMobileUrl());
        }
        else
        {
            Application.OpenURL(Url);
        }
    }

    /// <summary>
    /// A pause after the mobile URL is opened is taken to mean another app handled it.
    /// </summary>
    void OnApplicationPause()
    {
        leftApp = true;
    }

    IEnumerator openMobileUrl()
    {
        Application.OpenURL(AlternativeMobileUrl);
        yield return Yielders.Get(1f);
        if (leftApp) leftApp = false; // opened mobil ok
        else
        {
            Application.OpenURL(Url);
        }
    }
}
