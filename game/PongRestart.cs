/*
 * Acts as the start button of the pong scene. A press on its collider hides the button and the
 * tutorial, fades out the black cover and shows the player paddle and ball. show brings the button
 * and cash counter back.
 */
using UnityEngine;

public class PongRestart : MonoBehaviour {
	[HideInInspector]
	public bool isActive = true;
	GameObject mouseDragObject;
	GameObject tutorialObject;
	GameObject cashCounterObject;
	
	void Start () {
		mouseDragObject = GameObject.Find("MouseDragObject");
		// GameObject.Find only finds active objects, so MouseDragObject must be active when the
		// scene starts. It is then turned off until play begins.
		mouseDragObject.SetActive(false);
	
		tutorialObject = GameObject.Find("TutorialObject");
		cashCounterObject = GameObject.Find ("CashCounter");
	}
	
	void Update () {
		if(Input.GetMouseButtonDown(0)){
			Camera cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
			
			Ray ray = cam.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

			if(hit.collider && hit.transform == transform){
				mouseDown();
			}
		}
	}
	
	public void hide()
	{
		GetComponent<Renderer>().material.color = new Color(1, 1, 1, 0);
		isActive = false;
		mouseDragObject.SetActive(true);
	}

	public void show()
	{
		GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1);
		isActive = true;
		mouseDragObject.SetActive(false);
		cashCounterObject.SetActive(true);
	}
	
	void mouseDown()
	{
		// Once pressed the button stays inactive, so later presses are ignored until show is
		// called.
		if(!isActive) return;

		hide();
		mouseDragObject.SetActive(true);
		tutorialObject.SetActive(false);
		GameObject.Find("BlackArea").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		GameObject.Find("PongPlayer").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);
		GameObject.Find("PongBall").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 1);

		// The cash counter stays hidden during play, and show turns it on again.
		cashCounterObject.SetActive(false);
	}
}
