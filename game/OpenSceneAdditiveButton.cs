/*
 * Loads a scene additively on click and ignores further clicks for two seconds, so repeated taps
 * load it once.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.SceneManagement;

public class OpenSceneAdditiveButton : MonoBehaviour {

	public string SceneToOpen;

    private bool allowClick = true;

	void Clicked () {
        if (allowClick)
        {
            allowClick = false;
            SceneManager.LoadSceneAsync(SceneToOpen, LoadSceneMode.Additive);
            StartCoroutine(slowAllow());
        }
	}

    IEnumerator slowAllow()
    {
        yield return Yielders.Get(2f);
        allowClick = true;
    }
}
