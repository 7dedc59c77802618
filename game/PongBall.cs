/*
 * Moves the pong ball on contact with other objects, telling them apart by tag. Paddles send the
 * ball back at the next speed from PongController and add spin based on where it hit. Outer walls
 * flip its vertical direction. Score walls award a point to the opposite side, let the controller
 * check for a win and start a new serve.
 */
using UnityEngine;

public class PongBall : MonoBehaviour {
	public AudioSource soundBrickHit;
	public AudioSource soundScoreWallHit;
	
	PongController controller;
	
	void Start () {
		controller = GameObject.Find("GameHandler").GetComponent<PongController>();
	}
	
	// Handle the bounce and the speed based on the player (not on the outer walls)
	
	void OnTriggerStay2D(Collider2D otherObj){
		// While the ball overlaps an outer wall, the vertical speed is pointed away from it on
		// every frame, not flipped. A wall above y = 0 gets a negative vy and any other wall a
		// positive one.
		if(otherObj.gameObject.tag == "OuterWall"){
			if(otherObj.gameObject.transform.position.y > 0){
				gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x, -Mathf.Abs(gameObject.GetComponent<Rigidbody2D>().velocity.y));
			}else{
				gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x, Mathf.Abs(gameObject.GetComponent<Rigidbody2D>().velocity.y));
			}
		}
	}
	
	void OnTriggerEnter2D(Collider2D otherObj){
		if(otherObj.gameObject.tag == "Player"){
			float deltaY	= gameObject.transform.position.y - otherObj.gameObject.transform.position.y;
			// Spin example: the ball is 0.4 above the paddle centre with vy 2, so bounceY = 2 and
			// the new vy = 2 * 0.5 + 2 = 3.
			float bounceY	= deltaY * 5;
			
			// The horizontal direction is reversed, and its size comes from the controller's
			// rising speed table, not from the old speed.
			if(gameObject.GetComponent<Rigidbody2D>().velocity.x > 0){
				gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(-controller.getNextSpeed(), gameObject.GetComponent<Rigidbody2D>().velocity.y * 0.5f + bounceY);
			}else{
				gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(controller.getNextSpeed(), gameObject.GetComponent<Rigidbody2D>().velocity.y * 0.5f + bounceY);
			}
			
			soundBrickHit.Play();
		}else if(otherObj.gameObject.tag == "OuterWall"){
			gameObject.GetComponent<Rigidbody2D>().velocity = new Vector2(gameObject.GetComponent<Rigidbody2D>().velocity.x, -gameObject.GetComponent<Rigidbody2D>().velocity.y);
		}else if(otherObj.gameObject.tag == "ScoreWallLeft" || otherObj.gameObject.tag == "ScoreWallRight"){
			if(otherObj.gameObject.tag == "ScoreWallLeft"){
				// A hit on the left wall scores for the right side. Only the right wall passes
				// true, which makes the controller add score cash.
				controller.scoreRight++;
				controller.checkGameStatus();
			}else if(otherObj.gameObject.tag == "ScoreWallRight"){
				controller.scoreLeft++;
				controller.checkGameStatus(true);
			}
			
			soundScoreWallHit.Play();
			
			StartCoroutine(controller.resetBall());
		}
	}
}
