using UnityEngine;

/// <summary>
/// Turns the content on when the popup starts.
/// </summary>
public class SettingsPopup : MonoBehaviour {

    public GameObject Content;

    public SettingsPopup() { }

	// Use this for initialization
	void Start () {
        Content.SetActive(true);
    }
}
