/*
 * Lets the player spend a quiz ticket by clicking this sprite. Each frame it fetches the
 * GuessController from the GuessHandler object and greys the ticket once no tickets remain. It
 * also tests clicks with a 2D raycast to see whether this object was hit.
 */
using UnityEngine;

public class GuessQuestionTicket : MonoBehaviour {

	[HideInInspector]
	public bool isClickable = true;

	void Start () {
		
	}

	// Update is called once per frame
	void Update () {
		GameObject handlerObject = GameObject.Find("GuessHandler");
		GuessController gameController = handlerObject.GetComponent<GuessController>();
		
		// Checking isClickable makes the fade run once when tickets reach zero, not every frame.
		if (gameController.quizTickets <= 0 && isClickable) {
			fade();
		}

		if (Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);

			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform == transform) {
				mouseDown();			
			}			
		}
	}

	public void show(){
		GameObject handlerObject = GameObject.Find("GuessHandler");
		GuessController gameController = handlerObject.GetComponent<GuessController>();
		// With zero tickets left, the ticket stays greyed and unclickable.
		if (gameController.quizTickets >= 1) {
			SpriteRenderer sprite = this.gameObject.GetComponent <SpriteRenderer>();
			sprite.color = new Color(1f, 1f, 1f, 1f);
			isClickable = true;
		}
	}
	
	public void fade(){
		SpriteRenderer sprite = this.gameObject.GetComponent <SpriteRenderer>();
		sprite.color = new Color(0.4f, 0.4f, 0.4f, 1f);
		isClickable = false;
	}
	
	private void mouseDown(){
		GameObject handlerObject = GameObject.Find("GuessHandler");
		GuessController gameController = handlerObject.GetComponent<GuessController>();
		// A faded ticket only plays the error sound. Otherwise, with at least one ticket, it plays
		// success, greys itself and spends one ticket, so 2 becomes 1.
		if (!isClickable){
			gameController.soundError.Play();
			return;
		}
		
		if (isClickable && gameController.quizTickets >= 1) {
			gameController.soundSucccess.Play();
			
			isClickable = false;
			SpriteRenderer sprite = this.gameObject.GetComponent <SpriteRenderer>();
			sprite.color = new Color(0.4f, 0.4f, 0.4f, 1f);
			gameController.quizTickets --;
		}
	}

}
