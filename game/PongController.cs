/*
 * Runs a pong minigame. Start fits the walls, score walls and paddles to the orthographic camera's
 * view and keeps the camera's size and position for the paddles to clamp against. It also reads
 * the user_job_id passed in. StartGame resets scores and cash, shows the sprites and serves the
 * ball. checkGameStatus, called by the ball after each point, updates the cash and the texts and
 * ends the game at winScore. EndGame hands earned_cash and user_job_id back through
 * ParameterPassing and shows the after-game popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

public class PongController : MonoBehaviour {
	public GameObject ball, player, opponent, afterGameContainer, introAnimationContainer;
	
	public TextMesh scoreLeftText, scoreRightText, cashText;
	
	[HideInInspector]
	public int scoreLeft		= 0;
	[HideInInspector]
	public int scoreRight		= 0;
	[HideInInspector]
	public int cash;
	
	/// <summary>
	/// The camera fields below are read by PongInput and PongComputerAI to clamp the paddles.
	/// </summary>
	[HideInInspector]
	public float cameraPositionX;
	[HideInInspector]
	public float cameraPositionY;
	[HideInInspector]
	public float cameraWidth;
	[HideInInspector]
	public float cameraHeight;
	
	Color visibleColor			= new Color (1, 1, 1, 1);
	Color invisibleColor		= new Color (1, 1, 1, 0);
	
	/// <summary>
	/// Serve speed: 6.4 * 1.25 = 8 units per second.
	/// </summary>
	[HideInInspector]
	public float baseSpeed		= 6.4f * 1.25f;
	[HideInInspector]
	public float maxStartSpeedVertical	= 6f;
	
	[HideInInspector]
	public int cashGainForScore	= 10;
	[HideInInspector]
	public int cashGainForWin	= 50;
	int winScore				= 5;

	/// <summary>
	/// getNextSpeed walks this table once per paddle hit. The first hit gives 6, and the 12th and
	/// every later hit give 14.
	/// </summary>
	float[] speeds				= new float[]{6f, 7, 8, 9, 10, 11, 11.5f, 12, 12.5f, 13, 13.5f, 14};
	int speedIndex				= 0;

	private int currentCash 	= 0;
	private bool hasEnded		= false;

	public AudioSource soundCash;
	public Camera cam;
	private long userJobId		= 0;

	void Start () {
		// Set the Player.isLoadingNewSceneASync to false, indication we want to stay within the game without the race/emergeny-escape condition
		Player.isLoadingNewSceneASync = false;

		// Time.timeScale carries over between scenes, so it is set back to normal here.
		Time.timeScale = 1f;

		cam = CameraHandler.Instance(this.gameObject).OrthographicCamera.GetComponent<Camera>();
		
		cameraHeight = 2 * cam.orthographicSize;
		cameraWidth = cameraHeight * cam.aspect;
		cameraPositionX = cam.transform.position.x;
		cameraPositionY = cam.transform.position.y;
		
		float outerWallOffset = 0.1f;
		float sideOffset = 1.25f;
		
		GameObject[] outerWalls = GameObject.FindGameObjectsWithTag("OuterWall");
		foreach(GameObject outerWall in outerWalls)
		{
			// The wall above y = 0 is moved to the bottom edge and the other wall to the top edge,
			// each 0.1 inside the view. Camera y 0 with size 5 gives -4.9 and 4.9.
			if(outerWall.transform.position.y > 0)
			{
				outerWall.transform.position = new Vector3(0, cameraPositionY - cameraHeight * 0.5f + outerWallOffset, 0);
			}
			else
			{
				outerWall.transform.position = new Vector3(0, cameraPositionY + cameraHeight * 0.5f - outerWallOffset, 0);
			}
		}
		
		GameObject scoreWallLeft = GameObject.FindGameObjectWithTag("ScoreWallLeft");
		scoreWallLeft.transform.position = new Vector3(cameraPositionX - cameraWidth * 0.5f + outerWallOffset, 0, 0);
		
		GameObject scoreWallRight = GameObject.FindGameObjectWithTag("ScoreWallRight");
		scoreWallRight.transform.position = new Vector3(cameraPositionX + cameraWidth * 0.5f - outerWallOffset, 0, 0);
		
		GameObject[] playersObjs = GameObject.FindGameObjectsWithTag("Player");
		foreach(GameObject playerObj in playersObjs)
		{
			// Paddles go 1.25 inside the side edges. A 17.78-wide view at x 0 gives x = -7.64 and
			// 7.64.
			if(playerObj.transform.position.x < 0)
			{
				playerObj.transform.position = new Vector3(cameraPositionX - cameraWidth * 0.5f + sideOffset, 0, -0.1f);
			}
			else
			{
				playerObj.transform.position = new Vector3(cameraPositionX + cameraWidth * 0.5f - sideOffset, 0, -0.1f);
			}
		}
		
		// The sprites stay transparent until StartGame calls showPlayers.
		hidePlayers();
		afterGameContainer.SetActive(false);
		introAnimationContainer.SetActive(false);

		Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle();
		// In the editor with no bundle, userJobId stays 0. Anywhere else the bundle must hold
		// user_job_id, and text that does not parse also leaves 0.
		if (Application.isEditor && parameterBundle == null)
		{
			// Just avoid to use the editors parameter bundle
		}
		else 
		{
			long.TryParse(parameterBundle["user_job_id"], out this.userJobId);
		}

		ParameterPassing.ClearParameters();
		
		cashText.text = "" + currentCash;
		scoreLeftText.text = "" + scoreLeft;
		scoreRightText.text = "" + scoreRight;
	}
	
	// Hides/shows players
	
	void showPlayers()
	{
		player.GetComponent<SpriteRenderer>().color = visibleColor;
		opponent.GetComponent<SpriteRenderer>().color = visibleColor;
		ball.GetComponent<SpriteRenderer>().color = visibleColor;
	}
	
	void hidePlayers()
	{
		player.GetComponent<SpriteRenderer>().color = invisibleColor;
		opponent.GetComponent<SpriteRenderer>().color = invisibleColor;
		ball.GetComponent<SpriteRenderer>().color = invisibleColor;
	}
	
	// Resets the ball
	
	public IEnumerator resetBall(float extraWaitTime = 0)
	{
		ball.transform.position = new Vector3(0, 0, -0.2f);
		ball.GetComponent<Rigidbody2D>().velocity = new Vector2(0, 0);

		// The ball sits at the centre for 0.75 s plus the extra time. hasEnded is checked only
		// after that wait, so a serve still pending when the game ends does not launch.
		yield return Yielders.Get(0.75f + extraWaitTime);

		if(!hasEnded)
		{
			float speedThrow = baseSpeed;
			// The roll runs from 1 to 99, so 50 of the 99 values serve to the left.
			if(UnityEngine.Random.Range(1, 100) <= 50)
			{
				speedThrow = -baseSpeed;
			}
			ball.GetComponent<Rigidbody2D>().velocity = new Vector2(speedThrow, UnityEngine.Random.Range(-maxStartSpeedVertical, maxStartSpeedVertical));
		}
	}

	public void addCash(int cash)
	{
		currentCash += cash;
		// Cash that is zero or negative is added silently.
		if(cash > 0)
		{
			soundCash.Play();
		}
	}
	
	public void Clicked()
	{
	}

	public void checkGameStatus(bool playerScore = false)
	{
		// Only points by the left player pay. A 5 to 2 win gives 5 * 10 + 50 = 100.
		if(playerScore)
		{
			addCash(this.cashGainForScore);
		}

		this.UpdateTexts();

		if(scoreLeft >= winScore)
		{
			hasEnded = true;
			this.addCash(cashGainForWin);
			StopCoroutine("resetBall");
		}
		else if(scoreRight >= winScore)
		{
			hasEnded = true;
			StopCoroutine("resetBall");
		}

		if(hasEnded)
			EndGame ();
	}

	public void EndGame()
	{
		// Turns off the player's paddle control before the results are written and the popup is
		// shown.
		this.player.GetComponent<PongInput>().isSelected = false;

		ParameterPassing.PutResult("earned_cash", currentCash + "");
		ParameterPassing.PutResult("user_job_id", this.userJobId + "");

		this.afterGameContainer.GetComponent<AfterMiniGamePopUp>().SetNumberOfCoins(this.currentCash);
		this.afterGameContainer.SetActive(true);
	}

	public void ResetGame()
	{
 		StartGame();
	}

	public void UpdateTexts()
	{
		this.scoreLeftText.text  = "" + scoreLeft;
		this.scoreRightText.text = "" + scoreRight;
		this.cashText.text = "" + currentCash;
	}
	
	public void StartGame()
	{
		scoreLeft = 0;
		scoreRight = 0;
		currentCash = 0;
		showPlayers();
		this.UpdateTexts();
		
		// hasEnded is cleared after the coroutine starts. This still works because resetBall waits
		// before it reads the flag.
		StartCoroutine(resetBall(1));
		
		hasEnded = false;
	}

	public float getNextSpeed()
	{
		float nextSpeed = speeds[speedIndex];
		
		speedIndex++;
		// speedIndex only grows and is capped at the last entry. StartGame does not reset it.
		speedIndex = Mathf.Min(speedIndex, speeds.Length - 1);
		
		return nextSpeed;
	}

	public IEnumerator GoBack()
	{
		string cityScene = Player.currentCitySceneName;
		SceneLoadingScript.Load(cityScene, false);
		yield return null;
	}
}
