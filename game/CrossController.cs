/*
 * Runs a tic-tac-toe round on a 3×3 board and keeps a running cash total. initiateAreas places
 * nine CrossArea objects around the camera and resets the int grid. The grid uses -1 for free, 0
 * for the computer and 1 for the other side. Every frame Update scans rows, columns and both
 * diagonals for a full line or a full board, then ends the round and shows the restart button. A
 * sign of 1 in checkArea hands the turn to the computer, and checkNext picks its cell after a
 * delay. resumeGame rebuilds the board and alternates who starts.
 */
using UnityEngine;
using System.Collections;

public class CrossController : MonoBehaviour {

	public GameObject crossAreaLink;
	/// <summary>
	/// Applied to both x and y of each cell's localScale.
	/// </summary>
	[RangeAttribute(1, 3)] public float areaScale = 1.0f;
	/// <summary>
	/// Cleared while the computer is thinking and when a round ends. Set again after a computer
	/// move, or in resumeGame when the player starts.
	/// </summary>
	[HideInInspector] public bool mayCheck = true;

	public GUIText cashText;
	public int cashGainAtDraw = 20;
	public int cashGainAtWin = 50;

	/// <summary>
	/// Random.Range(1,100) yields 1..99, so 75 passes 75 of 99 rolls, and 99 or more always passes.
	/// It gates blocking moves and taking the centre.
	/// </summary>
	[RangeAttribute(25, 100)] public int rollChanceSmartness = 75;

	private float cameraPositionX;
	private float cameraPositionY;
	private float cameraWidth;
	private float cameraHeight;
	/// <summary>
	/// Indexed [x][y], the same way as crossAreas and each CrossArea's xCoord/yCoord, so the
	/// coordinates of a cell can index the grid directly.
	/// </summary>
	private int[][] grid;
	private CrossArea[][] crossAreas;
	private int countCrossed;
	private bool isActive = true;
	private int currentCash;
	/// <summary>
	/// Incremented once at every round end; resumeGame uses its parity to choose the starter.
	/// </summary>
	private int countGames = 0;
	private bool isComputersTurn = false;

	void Start () {

		Player.isLoadingNewSceneASync = false;

		Time.timeScale = 1;

		Camera cam = Camera.main;
		cameraHeight = 2f * cam.orthographicSize;
		cameraWidth = cameraHeight * cam.aspect;
		cameraPositionX = cam.transform.position.x;
		cameraPositionY = cam.transform.position.y;

		initiateAreas();

		// Swaps the prefab reference for a scene copy, so addCash updates the visible copy.
		cashText = Instantiate(cashText) as GUIText;
		cashText.text = "$" + currentCash;
	}

	/// <summary>
	/// Creates nine fresh cell objects and resets every grid entry to -1. Start and resumeGame call
	/// it once the camera fields are set.
	/// </summary>
	void initiateAreas(){

		grid = new int[3][];
		crossAreas = new CrossArea[3][];

		for(int i = 0 ; i < 3 ; i++){

			grid[i] = new int[3];
			crossAreas[i] = new CrossArea[3];
			
			for(int j = 0 ; j < 3 ; j++){

				GameObject gameArea = Instantiate(crossAreaLink) as GameObject;
				CrossArea ca = gameArea.GetComponent<CrossArea>();
				grid[i][j] = -1;
				crossAreas[i][j] = ca;
				ca.xCoord = i;
				ca.yCoord = j;
				
				// Columns are 0.25 of the camera height apart, starting 0.125 of the width left of
				// centre. Example: height 10, width 17.78 gives x offsets -2.22, 0.28 and 2.78,
				// and y offsets -2.5, 0 and 2.5.
				float positionX = cameraPositionX + (cameraWidth * -0.125f) + (cameraHeight * 0.25f * (float)i);
				float positionY = cameraPositionY + (cameraHeight * (-0.25f + (0.25f * (float)j)));

				gameArea.transform.Translate(positionX, positionY, 0);
				gameArea.transform.localScale = new Vector3(areaScale, areaScale, 0);
				
			}
		}
	}

	public void resumeGame(){

		GameObject[] result = GameObject.FindGameObjectsWithTag("CrossAreas");
		
		foreach(GameObject area in result){
			Destroy(area);
		}

		countCrossed = 0;
		isActive = true;

		initiateAreas();

		// The first round (countGames 0) is started by the player. After it ends, countGames is 1,
		// so the computer opens the second round.
		if(countGames % 2 == 1){
			mayCheck = false;
			isComputersTurn = true;
			checkNextStart();
		} else {
			mayCheck = true;
			isComputersTurn = false;
		}
	}

	void Update () {

		if(isActive){

			bool sawWon = false;

			bool sawLooser = false;

			int counterWon = 0;

			int counterLooser = 0;

			// Row scan; the break leaves only this scan, so the column and diagonal scans below
			// still run.
			for(int i = 0; i < 3 ; i++){

				counterWon = 0;
				counterLooser = 0;

				for(int j = 0 ; j < 3 ; j++){
					if(grid[i][j] == 0) {counterLooser ++;}
					else if(grid[i][j] == 1) {counterWon ++;}
				}

				if(counterLooser == 3) {
					sawLooser = true; break;
				} else if(counterWon == 3) {
					sawWon = true; break;
				}
			}

			for(int i = 0; i < 3 ; i++){
				
				counterWon = 0;
				counterLooser = 0;
				
				for(int j = 0 ; j < 3 ; j++){
					if(grid[j][i] == 0) {counterLooser ++;}
					else if(grid[j][i] == 1) {counterWon ++;}
				}
				
				if(counterLooser == 3) {
					sawLooser = true; break;
				} else if(counterWon == 3) {
					sawWon = true; break;
				}
			}

			// Diagonal cells are read through their stored coordinates, which equal their array
			// indices.
			CrossArea[] fields = new CrossArea[]{ crossAreas[0][0],crossAreas[1][1],crossAreas[2][2]};

			counterWon = 0;
			counterLooser = 0;

			for(int i = 0; i < 3 ; i++){

				CrossArea ca = fields[i];
				
				if(grid[ca.xCoord][ca.yCoord] == 0) {counterLooser ++;}
				else if(grid[ca.xCoord][ca.yCoord] == 1) {counterWon ++;}
				
				if(counterLooser == 3) {
					sawLooser = true; break;
				} else if(counterWon == 3) {
					sawWon = true; break;
				}
			}

			fields = new CrossArea[]{ crossAreas[2][0],crossAreas[1][1],crossAreas[0][2]};
			
			counterWon = 0;
			counterLooser = 0;
			
			for(int i = 0; i < 3 ; i++){
				
				CrossArea ca = fields[i];
				
				if(grid[ca.xCoord][ca.yCoord] == 0) {counterLooser ++;}
				else if(grid[ca.xCoord][ca.yCoord] == 1) {counterWon ++;}
				
				if(counterLooser == 3) {
					sawLooser = true; break;
				} else if(counterWon == 3) {
					sawWon = true; break;
				}
			}

			// A line of 1s pays cashGainAtWin and plays the sound. It then makes the start button
			// opaque and arms its CrossRestart so a click can call resumeGame.
			if(sawWon){

				mayCheck = false;

				GetComponent<AudioSource>().Play();

				addCash(cashGainAtWin);

				isActive = false;

				GameObject startButton = GameObject.Find("ButtonStart");
				startButton.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,1f);
				CrossRestart cr = startButton.GetComponent<CrossRestart>();
				cr.isActive = true;
				StopCoroutine("checkNext");
				countGames ++;
			} else if(sawLooser){	

				// A line of 0s ends the round with no cash and no sound.
				mayCheck = false;

				isActive = false;

				GameObject startButton = GameObject.Find("ButtonStart");
				startButton.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,1f);
				CrossRestart cr = startButton.GetComponent<CrossRestart>();
				cr.isActive = true;
				StopCoroutine("checkNext");
				countGames ++;
			}
		}




		// Tested only while still active, so a ninth move that completes a line counts as a win or
		// loss, not a draw.
		if(isActive && countCrossed >= 9){
			
			GetComponent<AudioSource>().Play();

			addCash(cashGainAtDraw);

			isActive = false;
			
			GameObject startButton = GameObject.Find("ButtonStart");
			startButton.GetComponent<Renderer>().material.color = new Color(1f,1f,1f,1f);
			CrossRestart cr = startButton.GetComponent<CrossRestart>();
			cr.isActive = true;
			StopCoroutine("checkNext");
			countGames ++;
		}

	}

	public void addCash(int cash){
		currentCash += cash;

		cashText.text = "$" + currentCash;
	}

	/// <summary>
	/// Writes the mark and counts it without checking that the cell was free. Sign 1 hands the turn
	/// to the computer; any other sign returns it.
	/// </summary>
	public void checkArea(int x, int y, int sign){
		grid[x][y] = sign;
		countCrossed ++;

		if(sign == 1){
			isComputersTurn = true;
		} else {
			isComputersTurn = false;
		}

	}

	public void checkNextStart(){
		mayCheck = false;

		StartCoroutine(checkNext());
	}

	/// <summary>
	/// Picks the computer's cell in priority order. First it completes its own line, then it blocks
	/// a line of 1s subject to a roll, then it takes the centre subject to a roll. Otherwise it
	/// picks a random free cell.
	/// </summary>
	public IEnumerator checkNext(){

		if(isComputersTurn){
			yield return Yielders.Get(0.75f);

			// Checked again after the delay, because the round may have ended while waiting.
			if(isActive && isComputersTurn){

				CrossArea[] areasToCheck = new CrossArea[9];
				int counter = 0;

				for(int i = 0 ; i < 3 ; i++) { 
					int lookNearlyWin = 0;
					CrossArea freeField = null;
					for(int j = 0 ; j < 3 ; j++) {
						if(grid[i][j] == 0) {
							lookNearlyWin ++;
						} else if(grid[i][j] == -1) {
							freeField = crossAreas[i][j];
						}
					} 

					// Needs two 0s and one free cell; the first such row is taken and the search
					// stops.
					if(lookNearlyWin == 2 && freeField != null){
						areasToCheck[counter] = freeField;
						counter ++;
						break;
					}
				}

				if(counter <= 0){
					for(int i = 0 ; i < 3 ; i++) { 
						int lookNearlyWin = 0;
						CrossArea freeField = null;
						for(int j = 0 ; j < 3 ; j++) {
							if(grid[j][i] == 0) {
								lookNearlyWin ++;
							} else if(grid[j][i] == -1) {
								freeField = crossAreas[j][i];
							}
						} 
						
						if(lookNearlyWin == 2 && freeField != null){
							areasToCheck[counter] = freeField;
							counter ++;
							break;
						}
					}
				}

				if(counter <= 0){
					CrossArea[] fields = new CrossArea[]{ crossAreas[0][0],crossAreas[1][1],crossAreas[2][2]};
			
					int lookNearlyWin = 0;
					CrossArea freeField = null;

					for(int i = 0; i < 3 ; i++){
						
						CrossArea ca = fields[i];
						
						if(grid[ca.xCoord][ca.yCoord] == 0) {lookNearlyWin ++;}
						else if(grid[ca.xCoord][ca.yCoord] == -1) {freeField = ca;}
						
						// freeField can be set before the second 0 is seen, but the test only
						// passes once both 0s are counted. An empty cell after them is caught on
						// the last step.
						if(lookNearlyWin == 2 && freeField != null) {
							areasToCheck[counter] = freeField;
							counter ++;
							break;
						} 
					}
				}

				if(counter <= 0){
					CrossArea[] fields = new CrossArea[]{ crossAreas[2][0],crossAreas[1][1],crossAreas[0][2]};
			
					int lookNearlyWin = 0;
					CrossArea freeField = null;

					for(int i = 0; i < 3 ; i++){
						
						CrossArea ca = fields[i];
						
						if(grid[ca.xCoord][ca.yCoord] == 0) {lookNearlyWin ++;}
						else if(grid[ca.xCoord][ca.yCoord] == -1) {freeField = ca;}
						
						if(lookNearlyWin == 2 && freeField != null) {
							areasToCheck[counter] = freeField;
							counter ++;
							break;
						} 
					}
				}

				if(counter <= 0){
					for(int i = 0 ; i < 3 ; i++) { 
						int lookNearlyLooser = 0;
						CrossArea freeField = null;
						for(int j = 0 ; j < 3 ; j++) {
							if(grid[i][j] == 1) {
								lookNearlyLooser ++;
							} else if(grid[i][j] == -1) {
								freeField = crossAreas[i][j];
							}
						} 
						
						// The roll only happens when the row qualifies, so each blockable row gets
						// its own separate chance.
						if(lookNearlyLooser == 2  && freeField != null && Random.Range(1,100) <= rollChanceSmartness){
							areasToCheck[counter]= freeField;
							counter ++;
							break;
						}
					}
				}

				if(counter <= 0){
					for(int i = 0 ; i < 3 ; i++) { 
						int lookNearlyLooser = 0;
						CrossArea freeField = null;
						for(int j = 0 ; j < 3 ; j++) {
							if(grid[j][i] == 1) {
								lookNearlyLooser ++;
							} else if(grid[j][i] == -1) {
								freeField = crossAreas[j][i];
							}
						} 
						
						if(lookNearlyLooser == 2 && freeField != null && Random.Range(1,100) <= rollChanceSmartness){
							areasToCheck[counter]= freeField;
							counter ++;
							break;
						}
					}
				}

				if(counter <= 0){

					CrossArea[] fields = new CrossArea[]{ crossAreas[0][0],crossAreas[1][1],crossAreas[2][2]};
			
					int lookNearlyLooser = 0;
					CrossArea freeField = null;

					for(int i = 0; i < 3 ; i++){
						
						CrossArea ca = fields[i];
						
						if(grid[ca.xCoord][ca.yCoord] == 1) {lookNearlyLooser ++;}
						else if(grid[ca.xCoord][ca.yCoord] == -1) {freeField = ca;}
						
						if(lookNearlyLooser == 2 && freeField != null && Random.Range(1,100) <= rollChanceSmartness) {
								areasToCheck[counter] = freeField;
								counter ++;
								break;
						}
					}
				}

				if(counter <= 0){

					CrossArea[] fields = new CrossArea[]{ crossAreas[2][0],crossAreas[1][1],crossAreas[0][2]};
			
					int lookNearlyLooser = 0;
					CrossArea freeField = null;

					for(int i = 0; i < 3 ; i++){
						
						CrossArea ca = fields[i];
						
						if(grid[ca.xCoord][ca.yCoord] == 1) {lookNearlyLooser ++;}
						else if(grid[ca.xCoord][ca.yCoord] == -1) {freeField = ca;}
						
						if(lookNearlyLooser == 2 && freeField != null && Random.Range(1,100) <= rollChanceSmartness) {
							areasToCheck[counter] = freeField;
							counter ++;
							break;
						}
					}
				}

				if(counter <= 0 && grid[1][1] == -1 && Random.Range(1,100) <= rollChanceSmartness){
					CrossArea middle = crossAreas[1][1];
					
					areasToCheck[counter] = middle;
					counter ++;

				}

				// Only this fallback gathers more than one candidate, up to nine, which fits the
				// array.
				if(counter <= 0){
					for(int i = 0 ; i < 3 ; i++){
						for(int j = 0 ; j < 3 ; j++){
							
							if(grid[i][j] == -1){
								CrossArea freeField = crossAreas[i][j];
								
								areasToCheck[counter] = freeField;
								counter ++;
							}
						}
					}
				}
				
				if(counter > 0){

					// Trims the unused null slots so the shuffle and the pick see only real cells.
					System.Array.Resize(ref areasToCheck, counter);

					if(areasToCheck.Length > 0){

						if(areasToCheck.Length > 1){
							reshuffle(areasToCheck);
						}
						
						CrossArea result = areasToCheck[0];
						result.checkMark();
						checkArea(result.xCoord, result.yCoord, 0);
					}
				}

				// Reached only when the move was attempted; if the round ended during the delay,
				// mayCheck stays false.
				mayCheck = true;

			}
		}
	}

	/// <summary>
	/// Shuffles in place by swapping each slot with a random slot from itself to the end. The
	/// integer Random.Range excludes its max, so for length 3 and t=0, r is 0, 1 or 2.
	/// </summary>
	private void reshuffle(CrossArea[] texts){
		for (int t = 0; t < texts.Length ; t++ )
		{
			CrossArea tmp = texts[t];
			int r = Random.Range(t, texts.Length);
			texts[t] = texts[r];
			texts[r] = tmp;
		}
	}
}
