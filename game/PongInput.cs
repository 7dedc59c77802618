/*
 * Moves the left paddle toward the pointer's height while isSelected is set, at a fixed speed of
 * 10. It stops when the pointer is within 0.1 and stands still when the paddle is not selected.
 * The first touch is used in place of the mouse when there is one. On every frame the paddle is
 * clamped 1.25 inside the camera's top and bottom, using PongController's stored bounds.
 */
using UnityEngine;

public class PongInput : MonoBehaviour {
	public bool isSelected;

	private Camera cam;                                   // Reference to the camera
	private Rigidbody2D rb;                               // Reference to the RigidBody
	private float speed = 10;                             // The velocity

	PongController controller;

	void Start () {
		cam = CameraHandler.Instance(this.gameObject).OrthographicCamera.GetComponent<Camera>();
		rb = GetComponent<Rigidbody2D>();
		
		var controllerObj = GameObject.Find("GameHandler");
		controller = controllerObj.GetComponent<PongController>();
	}
	
	void Update () {
		if(isSelected){
			// This reads the first touch, or the mouse when there is no touch.
			Vector3 mousePos = cam.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
			Vector3 posArea = gameObject.transform.position;

			if(mousePos.y > posArea.y){
				rb.velocity	= new Vector2(0, speed);
			}else if(mousePos.y < posArea.y){
				rb.velocity	= new Vector2(0, -speed);
			}
			
			// Do not wiggle
			if(Mathf.Abs(mousePos.y - posArea.y) <= 0.1f){
				rb.velocity	= new Vector2(0, 0);
			}
		}else{
			// Clearing the velocity here stops the paddle as soon as the drag ends or EndGame
			// deselects it.
			rb.velocity	= new Vector2(0, 0);
		}

		// Restrainment
		
		Vector3 pos = transform.position;
		
		pos.y = Mathf.Max(pos.y, controller.cameraPositionY - controller.cameraHeight * 0.5f + 1.25f);
		pos.y = Mathf.Min(pos.y, controller.cameraPositionY + controller.cameraHeight * 0.5f - 1.25f);
		
		transform.position = pos;
	}
}
