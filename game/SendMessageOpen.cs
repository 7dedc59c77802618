/*
 * On Clicked, activates objectToOpen and, if inactiveAllClicks is set, sends inactiveClicks to the
 * orthographic camera found in Start under the Cameras object.
 */
using UnityEngine;

public class SendMessageOpen : MonoBehaviour {
    public GameObject objectToOpen;
    public bool inactiveAllClicks;
    private Camera orthographicCamera;

    public void Start() {
        orthographicCamera = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
    }

    public void Clicked() {
        objectToOpen.SetActive(true);

        if (inactiveAllClicks) {
            orthographicCamera.SendMessage("inactiveClicks");
        }
    }
}
