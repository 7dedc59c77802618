using MiniJSON;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// A tap on this button resumes the jewel game, but only while isActive is set.
/// </summary>
public class JewelRestart : MonoBehaviour {
	//is active?
	public bool isActive=false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		//listening to mouse clicks
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, float.PositiveInfinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				mouseDown();
			}
		}
	}

	//mouse is down
	void mouseDown()
	{
		// isActive is cleared after the resume, so a second tap does nothing until it is set
		// again.
		if (this.isActive) {
			//hide the button
			this.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, 0);

			//resume the game
			GameObject go = GameObject.Find ("JewelHandler");
			JewelController jc = go.GetComponent<JewelController> ();
			jc.resumeGame ();
			isActive = false;
		}
	}
}
