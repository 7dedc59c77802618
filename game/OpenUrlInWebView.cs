/*
 * Opens the configured URL with Application.OpenURL when clicked.
 */
using UnityEngine;

public class OpenUrlInWebView : MonoBehaviour {

    public string Url;

    public void Clicked()
    {
        Application.OpenURL(Url);
    }
}
