/*
 * Turns the paddle's PongInput on when a mouse press hits this object's own collider, and off on
 * any mouse release.
 */
using UnityEngine;

public class PongInputDrag : MonoBehaviour {
	public bool isWithinStartButton;
	
	Camera cam;
	GameObject player;
	PongInput input;
	
	void Start () {
		cam = CameraHandler.Instance(this.gameObject).OrthographicCamera.GetComponent<Camera>();
		// The scene has two paddles tagged Player, so the one carrying PongInput is chosen.
		foreach (GameObject candidate in GameObject.FindGameObjectsWithTag("Player")) {
			if (candidate.GetComponent<PongInput>() != null) {
				player = candidate;
				break;
			}
		}
		// At least one Player-tagged object must carry PongInput. Otherwise player stays null
		// here.
		input = player.GetComponent<PongInput>();
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0))
		{
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

			// Only a hit on this object's own transform counts, so presses elsewhere leave the
			// paddle idle.
			if(hit.collider && hit.transform == transform){
				mouseDown();
			}
		}else if(Input.GetMouseButtonUp(0)){
			mouseUp();
		}
	}
	
	void mouseDown()
	{
		input.isSelected = true;
	}
	
	void mouseUp()
	{
		input.isSelected = false;
	}
}
