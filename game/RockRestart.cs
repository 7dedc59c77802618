/*
 * Acts as the start button for the rock game: a left click on its own 2D collider, while active,
 * starts the countdown in the RockController on "RockHandler" and hides the button.
 * RockController.resetRound calls show after every round. Its isActive flag also gates
 * RockStyleButton, which accepts picks only while this button is hidden.
 */
using UnityEngine;

public class RockRestart : MonoBehaviour {
    public Camera cam;
    [HideInInspector] public bool isActive = true;

	// Use this for initialization
	private void Start () {
        cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
	}

    private void Update() {
        // Only a left click whose ray hits this object's own 2D collider counts; hits on other
        // colliders, or none, are ignored.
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
    
    public void hide() {
		// Only the material alpha changes and the collider stays, so clicks still reach mouseDown,
		// which relies on isActive.
		GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
        isActive = false;
    }

    public void show() {
        GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
        isActive = true;
    }

    void mouseDown() {
        if (!isActive) {
            return;
        }

        GameObject go = GameObject.Find("RockHandler");
        RockController rockController = go.GetComponent<RockController>();
        rockController.restartGame();

        hide();
    }
}
