/*
 * Lets the player drag the slider knob horizontally: a press on its collider starts the drag and
 * releasing stops it. While dragging, the knob follows the pointer's x, is clamped to the slider
 * edges, and reports its local x to SliderScript.NewPosition.
 */
using UnityEngine;

public class SliderButtonScript : MonoBehaviour
{
	
	public SliderScript Slider;
	private bool mouseDown;
	
	private Camera cam;
	
	void Start ()
	{
		cam = CameraHandler.Instance(this.gameObject).OrthographicTopCamera.GetComponent<Camera>();
	}
	
	void Update ()
	{
		// The camera is looked up again each frame until found, in case it was not ready at Start.
		if (cam == null)
			cam = CameraHandler.Instance(this.gameObject).OrthographicTopCamera.GetComponent<Camera>();
		
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = cam.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hitInfo = Physics2D.GetRayIntersection (ray, Mathf.Infinity);
			
			// If something was hit, the RaycastHit2D.collider will not be null.
			if (hitInfo.collider != null) {
				if (hitInfo.collider.transform == this.transform) {
					mouseDown = true;
				}
			}
		} else if (mouseDown && Input.GetMouseButtonUp (0)) {
			mouseDown = false;
		}
		
		if (mouseDown) {
			Vector3 mousePosition = cam.ScreenToWorldPoint (Input.mousePosition);
			// The pointer is applied in world space but clamped in local space, since LeftMost and
			// RightMost are local x values.
			this.transform.position = new Vector3 (mousePosition.x, this.transform.position.y, this.transform.position.z);
			
			if (this.transform.localPosition.x < Slider.LeftMost) {
				this.transform.localPosition = new Vector3 (Slider.LeftMost, this.transform.localPosition.y, this.transform.localPosition.z);
			} else if (this.transform.localPosition.x > Slider.RightMost) {
				this.transform.localPosition = new Vector3 (Slider.RightMost, this.transform.localPosition.y, this.transform.localPosition.z);
			}
			
			Slider.NewPosition (this.transform.localPosition.x);
		}
	}
}
