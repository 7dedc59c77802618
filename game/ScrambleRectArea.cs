/*
 * Tracks a press that starts on this object's 2D collider and moves the ScramblePixel marker after
 * the pointer while the press is held. On release it asks the controller to finish the current
 * word, and all input is ignored while the controller is paused.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrambleRectArea : MonoBehaviour {
	public ScrambleController Controller;
	public GameObject ScramblePixel;
	private Camera cam;
	private bool mouseDown;

	void Start() {
		cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
	}

	void Update() {
		// The camera is looked up again whenever the reference is missing.
		if (cam == null) {
			cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		}

		if (!Controller.IsPaused)
        {
			if (Input.GetMouseButtonDown(0)) {
				//Cast a ray so we can detect what we touch
				Vector3 tap = Input.touches.Length > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition;
				Ray ray = cam.ScreenPointToRay(tap);
				RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

				// Only a press on this object's own collider begins a drag.
				if (hit.collider != null && hit.collider.transform == transform) {
					mouseDown = true;
				}

			} else if (Input.GetMouseButtonUp(0) && mouseDown) {
				mouseDown = false;
				mouseUp();
			}

			if (mouseDown) mouseDrag();
		}
    }

    void mouseDrag()
    {
        Vector3 newPos;
        if (Input.touches.Length > 0)
        {
            newPos = cam.ScreenToWorldPoint(Input.touches[0].position);
        }
        else
        {
            newPos = cam.ScreenToWorldPoint(Input.mousePosition);
        }
        
        // Keeps the marker's z, so only its x and y follow the pointer.
        newPos.z = ScramblePixel.transform.position.z;
        ScramblePixel.transform.position = newPos;
    }

    void mouseUp() {
		Controller.FinishWord();
    }
}
