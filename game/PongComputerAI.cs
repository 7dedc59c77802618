/*
 * Steers the opponent paddle on its vertical axis. It follows the ball's height at a speed it
 * picks again at random every 2.5 s. Sometimes it does a short random twist when the ball passes
 * its front. It clamps itself inside the camera bounds stored by PongController.
 */
using UnityEngine;

public class PongComputerAI : MonoBehaviour {
	PongController controller;
	GameObject ball;
	Camera cam;
	Rigidbody2D rb;
	
	float speed					= 2.5f;
	
	float timePassed			= 0;
	float timePassedTwisting 	= 0;
	
	/// <summary>
	/// This starts far to the left, so on the very first frame a ball already past the paddle still
	/// counts as having crossed it.
	/// </summary>
	float lastBallPositionX		= -33;
	
	float ratio;
	
	bool isTwisting				= false;
		
	// Create the references
	
	void Start(){
		ball	= GameObject.Find("PongBall");
		cam		= CameraHandler.Instance(this.gameObject).OrthographicCamera.GetComponent<Camera>();
		
		float cameraHeight = 2 * cam.orthographicSize;
		float cameraWidth = cameraHeight * cam.aspect;
		
		// Height over width, i.e. 1 / aspect. Size 5 at 16:9 gives 10 / 17.78 = 0.5625.
		ratio = cameraHeight / cameraWidth;
		
		var controllerObj = GameObject.Find("GameHandler");
		controller = controllerObj.GetComponent<PongController>();
		
		rb		= GetComponent<Rigidbody2D>();
	}
	
	// Apply a twist every time the ball was below the player
	
	void Update () {
		float playerPositionX = transform.position.x - 1.25f;
		
		// A twist fires only on the frame the ball crosses from the left of the paddle's front
		// edge to at or past it.
		if(lastBallPositionX < playerPositionX)
		{
			if(ball.transform.position.x >= playerPositionX)
			{
				isTwisting = true;
				
				// The int range gives 1 to 99. Values 1 to 40 move up, 41 to 80 move down, and 81
				// to 99 stop with no twist.
				int randomResult = Random.Range (1, 100);
				if ( randomResult <= 40)
				{
					rb.velocity	= new Vector2(0, speed);
				}
				else if ( randomResult <= 80)
				{
					rb.velocity	= new Vector2(0, -speed);
				}
				else
				{
					rb.velocity	= new Vector2(0, 0);
					isTwisting = false;
				}
				
			}	
		}
		
		
		
		if(isTwisting == true) 
		{
			timePassedTwisting += Time.deltaTime;
		
			// A twist lasts 0.3 s. Tracking below is skipped during that time, so the twist
			// velocity is kept.
			if(timePassedTwisting >= 0.30f) 
			{
				isTwisting = false;
				timePassedTwisting = 0;
			}
		}
		
		
		
		if(isTwisting == false)
		{
			timePassed += Time.deltaTime;

			if(timePassed >= 2.5f)
			{
				// With ratio 0.5625 the speed falls between about 1.41 and 6.75. The timer only
				// counts while not twisting.
				speed = Random.Range(2.5f, 12) * ratio;
				timePassed = 0;
			}
			
			// Move based on the ball
			if(ball.transform.position.y > gameObject.transform.position.y)
			{
				rb.velocity	= new Vector2(0, speed);
			}
			else if(ball.transform.position.y < gameObject.transform.position.y)
			{
				rb.velocity	= new Vector2(0, -speed);
			}
			
			// Do not wiggle
			if(Mathf.Abs(ball.transform.position.y - gameObject.transform.position.y) <= 0.1f)
			{
				rb.velocity	= new Vector2(0, 0);
			}
		}
		
		// Restrainment
		
		Vector3 pos = transform.position;
		
		// The paddle centre is kept 1.25 inside the top and bottom edges. This depends on
		// PongController.Start having already filled in the camera fields.
		pos.y = Mathf.Max(pos.y, controller.cameraPositionY - controller.cameraHeight * 0.5f + 1.25f);
		pos.y = Mathf.Min(pos.y, controller.cameraPositionY + controller.cameraHeight * 0.5f - 1.25f);
		
		transform.position = pos;
		
		lastBallPositionX = ball.transform.position.x;
	}
}
