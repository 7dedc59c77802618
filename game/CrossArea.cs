/*
 * Acts as one clickable cell of a grid game. Update raycasts each left click in 2D, and when this
 * cell's collider is hit it marks the cell with the cross sprite and reports it to the
 * CrossController found by name. checkMark places the circle sprite without any report. A cell is
 * marked only once.
 */
using UnityEngine;

public class CrossArea : MonoBehaviour {

	private bool isChecked = false;
	public Sprite crossedSprite;
	public Sprite circleSprite;

	public int xCoord;
	public int yCoord;

	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			// GetRayIntersection returns the first collider along the ray, so a collider in front
			// of this cell keeps it from reacting.
			if (hit.collider != null && hit.collider.transform == transform) {
				mouseDown();
			}
		}
	}

	void mouseDown () { 
		GameObject crossHandler = GameObject.Find("CrossHandler"); 
		CrossController crossController = crossHandler.GetComponent<CrossController>();
		// The click is ignored unless the controller's mayCheck is set.
		if (!isChecked && crossController.mayCheck) {
			SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();
			renderer.sprite = crossedSprite;
			isChecked = true;  
			// The coordinates are reported before checkNextStart is called.
			crossController.checkArea(xCoord, yCoord, 1);
			crossController.checkNextStart();
		}
	}

	public void checkMark () {
		if (!isChecked) {
			SpriteRenderer renderer = gameObject.AddComponent<SpriteRenderer>();
			renderer.sprite = circleSprite;
			isChecked = true;  
		}
	}

}
