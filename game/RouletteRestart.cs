using UnityEngine;

/// <summary>
/// Start button for a spin; the flag keeps it from working while it is hidden.
/// </summary>
public class RouletteRestart : MonoBehaviour {

	[HideInInspector]
	public bool isActive = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {

		if( Input.GetMouseButtonDown(0)){ // if left button pressed...
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, Mathf.Infinity);
			
			if (hit.collider != null) {
				// Hit something,
				// Do something with the hit transform
				
				if(hit.collider.transform == this.transform) 
				{
					this.mouseDown();
				}
			}
		}
	}

	public void hide()
	{
		// Hiding only makes the sprite transparent, and the collider still takes clicks, so the
		// isActive check in mouseDown does the real blocking.
		this.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 0.000f);
		isActive = false;
	}

	public void show()
	{
		this.GetComponent<Renderer>().material.color = new Color(1.0f, 1.0f, 1.0f, 1.000f);
		isActive = true;
	}

	public void mouseDown()
	{
		if (!isActive) {
			return;
		}

		GameObject handler = GameObject.Find("RouletteHandler");
		RouletteController script = handler.GetComponent<RouletteController>();
		script.restartGame();

		this.hide();
	}
}
