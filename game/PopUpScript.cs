/*
 * Opens a scene when clicked. With opensPopup it is shown as a popup through PopupsManager,
 * animated from this object's position if animatePosition is set. Otherwise it is loaded
 * asynchronously as a full scene. TutorialClicked takes the same path.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PopUpScript : MonoBehaviour {
    public string sceneToOpen;
    public bool opensPopup = true;
	public bool animatePosition = true;

    public void Clicked() {
        if (opensPopup) {
			if (animatePosition) {
				PopupsManager.Instance.ShowPopup(sceneToOpen, transform.position, true, true);
			}
			else {
				PopupsManager.Instance.ShowPopup(sceneToOpen, true, false);
			}
		}
        else {
			SceneManager.LoadSceneAsync(sceneToOpen);
        }
    }

    public void TutorialClicked() {
        Clicked();
    }
}
