/*
 * Works as a restart button that starts fully transparent. A left click whose 2D ray hits its own
 * collider, while isActive is set, makes it transparent again, calls resumeGame on the
 * WhackHandler object's controller and clears isActive.
 */
using UnityEngine;

public class WhackRestart : MonoBehaviour {
public bool isActive = false;
void  Start (){
	GetComponent<Renderer>().material.color = new Color( 1, 1, 1, 0);
}
void  Update (){

	if (Input.GetMouseButtonDown(0)){
		Ray ray = Camera.main.ScreenPointToRay( Input.mousePosition );
		RaycastHit2D hit = Physics2D.GetRayIntersection( ray, Mathf.Infinity );
		if(hit.collider != null && hit.collider.transform == transform ){
			mouseDown();
		}
	}
}
void  mouseDown (){
	if(isActive) {
		GetComponent<Renderer>().material.color = new Color( 1, 1, 1, 0);
		GameObject handler = GameObject.Find ("WhackHandler");
		WhackController handlerController = handler.GetComponent<WhackController>();
		handlerController.resumeGame();
		isActive = false;
	}
}
}
