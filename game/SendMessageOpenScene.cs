/*
 * On Clicked, loads sceneToOpen in a coroutine, either additively as a popup or as a replacement
 * for the current scene.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SendMessageOpenScene : MonoBehaviour {
    public string sceneToOpen;
    public bool isPopUpScene;

    public void Clicked() {
        if (isPopUpScene) {
            StartCoroutine(loadPopUpScene(sceneToOpen));
        }
        else {
            StartCoroutine(goToScene(sceneToOpen));
        }
    }

    private IEnumerator loadPopUpScene(string aLevelName) {
        AsyncOperation async = SceneManager.LoadSceneAsync(aLevelName, LoadSceneMode.Additive);

        yield return async;

        // The popup scene must contain an object named like the scene; it is moved under
        // BackgroundObjects and its local scale restored, since setting transform.parent keeps
        // world scale.
        GameObject jobPopUp = GameObject.Find(aLevelName);
        var localSize = jobPopUp.transform.localScale;
        jobPopUp.transform.parent = GameObject.Find("BackgroundObjects").transform;
        jobPopUp.transform.localScale = localSize;
    }

    private IEnumerator goToScene(string aLevelName) {
        Player.isLoadingNewSceneASync = true;
        AsyncOperation async = SceneManager.LoadSceneAsync(aLevelName);

        yield return async;
    }
}
