/*
 * Hides the start buttons while the intro is active and shows them again when IntroFinished
 * deactivates the intro.
 */
using UnityEngine;

public class MiniGameIntroScript : MonoBehaviour {

    public GameObject StartButtons;

    void OnEnable()
    {
        StartButtons.SetActive(false);
    }

    public void IntroFinished()
    {
        gameObject.SetActive(false);
        StartButtons.SetActive(true);
    }
}
