/*
 * Runs the memory minigame: StartGame builds the cell grid, then flashAreas lights maxCrossed
 * random cells, hides them and opens clicks. Cells report hits to clickedChosen and misses to
 * stopGame(false). Reaching maxCrossed hits wins, adds cash and raises the count by one, up to 16.
 * A loss blinks the missed cells and shows the after-game popup with the cash earned, and
 * resumeGame clears the same grid for another round.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
 

public class RememberController : MonoBehaviour {
	// controller for the game, that will basically just control the game logic
	
	int[][] grid;
	int countCrossed;
	RememberArea[][] rememberAreas;
	RememberArea[] areas;
	
	[HideInInspector]
	public bool mayCheck = true;
	
	Camera orthographicCamera;
	
	public GameObject rememberAreaLink;
	public GameObject codeUnit;
	public TextMesh displayText;

	// Animation Objects
	// containers for different parts of the GUI
	public GameObject introductionContainer; // text and logo 
	public GameObject afterGameContainer;    // gameover container
	public GameObject startButtonsContainer; // buttons to start game
	public GameObject introAnimationsContainer;  
	public GameObject nextLevelButton;
 
	public AudioSource soundCash;
	public AudioSource soundLose;
	public AudioSource soundSuccess;
	public AudioSource soundFlash;
	public AudioSource soundCorrectTone;

	[Range(1f, 3f)]
	public float areaScale = 1f;

	[HideInInspector]
	public bool mayClick2 = false;

	//  MINIGAME MONEY
	[HideInInspector]
	public int cashGainAtWin  = 15;
	int currentCash;
	CashCounterScript cashScript;
	
	// difficulty and level control
	[Range(25, 100)]
	public int rollChanceSmartness = 75;
	[HideInInspector]
	public int maxCrossed  = 3;

	void Start () {
		Player.isLoadingNewSceneASync = false;
		cashScript = CashCounterScript.Instance.GetComponent<CashCounterScript>();
		setCashObject();
		afterGameContainer.SetActive(false);
		startButtonsContainer.SetActive(false);
		introductionContainer.SetActive(true);
		introAnimationsContainer.SetActive(false);
		nextLevelButton.SetActive(false);
	}
	
	void initiateAreas(){
		int sizeX = 8;
		int sizeY = 4;
		
		rememberAreas = new RememberArea[sizeX][];
		areas = new RememberArea[sizeX*sizeY];
		
		float startValueX = 1.5f - codeUnit.GetComponent<Renderer>().bounds.size.x / 2;
		float startValueY = 1.7f - codeUnit.GetComponent<Renderer>().bounds.size.y / 2;
		
		int count1 = 0;
		
		// Builds 8 columns of 4 cells, 32 in all, stored by column and also flat in column order,
		// so cell (x, y) is areas[x*4+y].
		for(int x = 0; x < sizeX; x++){
			rememberAreas[x]  = new RememberArea[sizeY];
			for(int y = 0; y < sizeY; y++){
				GameObject link = Instantiate(rememberAreaLink) as GameObject;
				RememberArea area = link.GetComponent<RememberArea>();
				link.transform.parent = codeUnit.transform;

				rememberAreas[x][y] = area;
				area.xCoord = x;
				area.yCoord = y;

				float lengthX = link.GetComponent<Renderer>().bounds.size.x;
				float lengthY = link.GetComponent<Renderer>().bounds.size.x;

				// Cells step one cell size from a start offset; for example, a 3-wide code unit
				// and a 0.5-wide cell give startValueX 0, so column x = 2 is moved by 1.0.
				float actX = startValueX + lengthX * x;
				float actY = startValueY + lengthY * y;
				link.transform.Translate(actX, actY, link.transform.position.z);

				areas[count1++] = area;
			}
		}
		
	}

	void setCashObject(){
	}

	public IEnumerator flashAreas(){
		int count = 0;
		
		// Random picks that land on an already chosen cell just retry; stopGame caps maxCrossed at
		// 16, below the 32 cells.
		while(count < maxCrossed){
			int randNum = Random.Range(0, areas.Length);
			RememberArea rArea = areas[randNum];
			
			if(!rArea.hasBeenChosen){
				rArea.choose();
				count ++;
			}
		}

		soundFlash.Play();

		yield return Yielders.Get(2f);

		for(int x = 0; x < areas.Length; x++){
			RememberArea rArea = areas[x];
			rArea.normalize();
		}

		// Clicks open only after the 2-second display and normalize, which also ends any blinking.
		mayClick2 = true;
	}
	
	public void clickedChosen(){

		countCrossed ++;

		// The first hit replaces the prompt with one star and later hits append one, so with
		// maxCrossed 3 the third hit shows three stars and wins.
		if(countCrossed < 2){
			displayText.text = "*";
		}
		else{
			displayText.text = displayText.text + "*";
		}
		
		if(countCrossed >= maxCrossed){
			stopGame(true);
		}

		soundCorrectTone.Play();
	}
	
	// Game Intro
	public void StartGame() {
		initiateAreas();
		StartCoroutine(flashAreas());
	}

	public void stopGame(bool hasWon) {
		
		// Cleared first so no further cell clicks are handled once the round ends.
		mayClick2 = false;
		
		if(hasWon){
			nextLevelButton.SetActive(true);
			displayText.text = "Good Work!";
			
			addCash(cashGainAtWin);
			maxCrossed ++;
			maxCrossed = Mathf.Min(maxCrossed,16);

			soundSuccess.Play();
		}
		else{
			
			if(countCrossed < 2){
				displayText.text = "ERROR";
			}
			else{
				displayText.text = displayText.text + "ERROR";
			}
			
			foreach(RememberArea area in areas){
				// Chosen cells the player never clicked blink to show what was missed.
				if(area.hasBeenChosen && !area.isChecked){
					area.canBlink = true;
					StartCoroutine(area.blink());
				}
			}
			
			soundLose.Play();

			ParameterPassing.PutResult("earned_cash", currentCash + "");
			afterGameContainer.GetComponent<AfterMiniGamePopUp>().SetNumberOfCoins(currentCash);
			afterGameContainer.SetActive(true);
		}
	}
	
	public void resumeGame(){
		displayText.text = "Remember the combination";
		countCrossed = 0;
		
		for(int x = 0; x < areas.Length; x++){
			RememberArea area = areas[x];
			area.reset();
		}
		
		// StartCoroutine runs flashAreas only up to its first wait, so clearing mayClick2
		// afterwards still comes before clicks reopen; this reuses the grid built by StartGame.
		StartCoroutine(flashAreas());
		
		mayClick2 = false;
	}
	
	public void addCash(int cash){
		currentCash += cash;
		
		cashScript.SetCash(currentCash);
		soundCash.Play();
	}
	
	void reshuffle(CrossArea[] texts) {
		// Knuth shuffle algorithm
		for(int t=0;t<texts.Length;t++) {
			CrossArea tmp = texts[t];
			// The Range upper bound is exclusive, so r runs from t to the last index.
			int r = Random.Range(t, texts.Length);
			texts[t] = texts[r];
			texts[r] = tmp;
		}
	}

	public IEnumerator GoBack(){
		string cityScene = Player.currentCitySceneName;
		SceneLoadingScript.Load(cityScene,false);
		yield return null;
	}

}
