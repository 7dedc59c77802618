/*
 * Each instance is a throw button holding objectType. A click on its own 2D collider passes that
 * type to RockController.setNextThrow, but only while the start button is hidden, that is, while a
 * round's countdown runs.
 */
using UnityEngine;

public class RockStyleButton : MonoBehaviour {
    public Camera cam;
    public string objectType = string.Empty;

    // Use this for initialization
    void Start() {
        cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
    }

    void Update() {
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            var rayHit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

            if (rayHit.collider != null) {
                if (rayHit.collider.transform == transform) {
                    mouseDown();
                }
            }
        }
    }

    private void mouseDown() {
        GameObject go = GameObject.Find("ButtonStart");
        RockRestart rr = go.GetComponent<RockRestart>();
        // A visible start button means no round is running, so clicks then are dropped.
        if (rr.isActive == false) {
            go = GameObject.Find( "RockHandler" );
            RockController rockController = go.GetComponent<RockController>();
            rockController.setNextThrow( objectType );
        }
    }
}
