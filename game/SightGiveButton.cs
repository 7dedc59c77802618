/*
 * A donation button for the sightseeing scene. A click removes its value from the SightController
 * cash, and the button tints itself red while that cash is too low.
 */
using UnityEngine;

public class SightGiveButton : MonoBehaviour {

	public bool isActive = true;
	public int value = 5;
	private bool canAfford = true;

	void Awake () {
		TextMesh text = this.gameObject.GetComponentInChildren<TextMesh> ();
		// Labels the button with its value, for example "5".
		text.text = "" + value;
	}

	// Use this for initialization
	void Start () {
		GameObject sightHandler = GameObject.Find ("SightHandler");
		SightController sightController = sightHandler.GetComponent<SightController> ();
		// The button removes itself on landmarks that do not take donations.
		if (!sightController.mayDonate ()) {
			
			// We should not display this button
			Destroy (this.gameObject);
			
		}
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hitInfo = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			
			// If something was hit, the RaycastHit2D.collider will not be null.
			if (hitInfo.collider != null)
			{
				if (hitInfo.collider.transform == this.transform)
				{
					mouseDown ();
				}
			}
		}

		GameObject sightHandler = GameObject.Find ("SightHandler");
		SightController sightController = sightHandler.GetComponent<SightController> ();

		// The colour changes only when affordability flips, so the material is not reset every
		// frame.
		if (sightController.canAfford (value) && !canAfford) {

			this.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1);
			canAfford = true;

		} else if (!sightController.canAfford (value) && canAfford) {

			this.GetComponent<Renderer>().material.color = new Color(1f, 0f, 0f, 1);
			canAfford = false;

		}

	}

	void mouseDown () {
		
		// A click on an unaffordable button does nothing; with 50 cash and a value of 5, a click
		// leaves 45.
		if (isActive && canAfford) {
			GameObject sightHandler = GameObject.Find ("SightHandler");
			SightController sightController = sightHandler.GetComponent<SightController> ();
			
			
			sightController.addCash (-value);
			
		}
	}
}
