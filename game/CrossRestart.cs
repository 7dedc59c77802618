/*
 * A restart button that stays invisible until CrossController arms it at the end of a round. A
 * click on its 2D collider hides it again, calls resumeGame and disarms it.
 */
using UnityEngine;

public class CrossRestart : MonoBehaviour {

	public bool isActive = false;
	
	void Start () {
		GetComponent<Renderer>().material.color = new Color(1f,1f,1f,0f);
	}

	void Update () {
		
		if (Input.GetMouseButtonDown(0)){
			
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			
			RaycastHit2D rayCast = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			
			if (rayCast.collider != null && rayCast.collider.transform == transform){
				mouseDown();
			}
		}
	}

	void mouseDown(){

		// Ignores clicks made while a round is still running.
		if(isActive){
			GetComponent<Renderer>().material.color = new Color(1f,1f,1f,0f);

			GameObject gameObject = GameObject.Find("CrossHandler");
			CrossController crossController = gameObject.GetComponent<CrossController>();
			crossController.resumeGame();

			isActive = false;
		}
	}
}
