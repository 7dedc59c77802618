/*
 * One clickable cell of the memory grid. The controller marks cells with choose, clears them with
 * normalize or reset, and may start blink on missed cells. A click reports to the
 * RememberController on the GameHandler object, once per cell and only while its mayClick2 flag
 * allows clicks.
 */
using UnityEngine;
using System.Collections;

public class RememberArea : MonoBehaviour {

	public bool isChecked = false;

	public Sprite crossedSprite;
	public Sprite circleSprite;

	public int xCoord;
	public int yCoord;

	public bool hasBeenChosen = false;
	public bool canBlink = true;

	void Start () {
		isChecked = false;
	}

	public void Clicked(){
		mouseDown();
	}

	public void choose(){
		hasBeenChosen = true;

		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
		renderer.material.color = new Color(0F, 1F, 0F, 1F);
	}

	public IEnumerator blink(){
		
		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();

		// Each step checks canBlink again, so normalize or reset during a wait stops the
		// yellow-white-yellow sequence.
		if (canBlink) {
			renderer.material.color = new Color(1.0F, 1.0F, 0F, 1.0F);
			yield return Yielders.Get (1.0f);
		} 
		
		if (canBlink) {
			renderer.material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
			yield return Yielders.Get (1.0f);
		} 
		
		if (canBlink) {
			renderer.material.color = new Color(1.0F, 1.0F, 0F, 1.0F);
		} 

	}

	public void stopBlink(){
	}

	public void normalize(){
		canBlink = false;
		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
		renderer.material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F);
	}

	public void reset(){

		canBlink = false;

		SpriteRenderer renderer = gameObject.GetComponent<SpriteRenderer>();
		renderer.material.color = new Color(1.0F, 1.0F, 1.0F, 1.0F);

		hasBeenChosen = false;
		isChecked = false;
	}

	void mouseDown () {
		GameObject gameHandler = GameObject.Find("GameHandler");
		RememberController rememberController = gameHandler.GetComponent<RememberController>();

		// isChecked is set after a handled click, so each cell counts once per round; a chosen
		// cell reports a hit, and any other cell ends the game as lost.
		if(!isChecked && rememberController.mayClick2){
			SpriteRenderer renderer = gameObject.GetComponentInChildren<SpriteRenderer>(); 
			
			if(isChecked){
				return;
			}
			
			if(hasBeenChosen){
				renderer.material.color = new Color(0F, 1F, 0F, 1F);
				rememberController.clickedChosen();
			}
			else{
				renderer.material.color = new Color(1F, 0F, 0F, 1F);
				rememberController.stopGame(false);
			}
			
			isChecked = true;
		}
	}
	
}
