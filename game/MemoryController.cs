using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Card-matching game: the player turns two cards at a time, and each matched pair pays from a cash
/// scale that drops with every miss in between.
/// </summary>
public class MemoryController : MonoBehaviour
{
	private Camera cam;
	public GameObject memoryCardLink;
	public GameObject memoryCardBackLink;
	public GameObject afterGameContainer;
	public GameObject introAnimationContainer;
	public TextMesh cashText;
	private int maxCards;
	public string[] imageNames;
	[HideInInspector]
	public bool didSelectSameCards;
	[Range(2f, 9f)]public int maxPairs = 9;
	public float cardScale = 2f;

	private float cameraPositionX;
	private float cameraPositionY;
	private float cameraHeight;
	private string imageName1;
	private string imageName2;
	private GameObject memoryBack1;
	private GameObject memoryBack2;
	private GameObject memoryFront1;
	private GameObject memoryFront2;
	private string[] textGains;
	private int[] cashGains;
	private int cashGainIndex;
	private int currentCash;
	private int pairsFound;

	private long userJobId;
	
	[HideInInspector]
	public bool mayClick = true;
	
	// Use this for initialization
	void Start ()
	{
		// This ensures we are not loading
		Player.isLoadingNewSceneASync = false;
		
		// Make sure time runs normally in the mini-game
		Time.timeScale = 1f;
		
		// Setup camera
		cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		cameraHeight = 2f * (cam).orthographicSize;
		cameraPositionX = (cam).transform.position.x;
		cameraPositionY = (cam).transform.position.y;
				
		// Setup textGains and cashGains
		textGains = new string[] {"INCREDIBLE!","AMAZING!","EXCELLENT!","AWESOME!",
				"GREAT!","GOOD!","OKAY!","OKAY!"};
		
		// Paired by index with textGains. Index 0 pays 14 for a first-try match, and each miss
		// moves one step down until it reaches 1. Four misses in a row and then a match pay 6.
		cashGains = new int[] {14,12,10,8,6,4,2,1};
		
		// Hide game over animation
		afterGameContainer.SetActive(false);
		
		// Hide the intro animation
		introAnimationContainer.SetActive(false);
		
		// Handle parameters
		var parameters = ParameterPassing.GetParameterBundle();

		// If we are in the editor and no parameters was set, then do nothing
		if (Application.isEditor && parameters == null)
		{
		}
		else
		{
			// Load the parameters
			long.TryParse(parameters["user_job_id"], out this.userJobId);
		}
		
		// No need for the parameters after we have loaded them
		ParameterPassing.ClearParameters();	
	}

	// Reshuffles an array (will change the input array!)
	private void reshuffle(string[] texts)
	{
		// Each slot swaps with a random slot at or after it, so earlier positions are never
		// touched again. Random.Range with ints excludes the upper bound, so r stays inside the
		// array.
		for (int t = 0; t < texts.Length; t++)
		{
			string tmp = texts[t];
			int r = Random.Range(t, texts.Length);
			texts[t] = texts[r];
			texts[r] = tmp;
		}
	}
	
	// Check if two cards has been chosen
	public bool hasBothClicked()
	{
		return (imageName1 != null && imageName2 != null);
	}

	// Check if the asked name has been selected or not
	public bool checkImageName(string imageName, GameObject memoryBack, GameObject memoryFront)
	{
		// Make sure only two cards are turned
		if (imageName1 == null)
		{
			imageName1 = imageName;
			memoryBack1 = memoryBack;
			memoryFront1 = memoryFront;
			return false;
		}
		
		// Make sure only two cards are turned
		else if (imageName2 == null)
		{
			imageName2 = imageName;
			memoryBack2 = memoryBack;
			memoryFront2 = memoryFront;
			MemoryCard script1 = memoryFront1.GetComponent<MemoryCard>();
			MemoryCard script2 = memoryFront2.GetComponent<MemoryCard>();
			
			// Test if they are the same or note
			if (imageName1.Equals(imageName2))
			{
				// Make it a pair
				script1.MakePair();
				script2.MakePair();
				// mayClick is cleared after the coroutine starts. The coroutine's first wait
				// yields before it can set mayClick back to true, so the flag stays false during
				// the pause.
				StartCoroutine(sameSelected(false));
				mayClick = false;
				didSelectSameCards = true;
				return true;
			}
			else
			{
				StartCoroutine(differentSelected(false));
				mayClick = false;
				didSelectSameCards = false;
				return false;
			}
		}
		
		// Something wrong has happened
		return false;
	}

	private IEnumerator sameSelected(bool skipWait)
	{
		// This reads cashGainIndex before it is reset below, so the text matches the amount about
		// to be paid.
		GameObject.Find("ImpressionText").GetComponent<TextMesh>().text = textGains[cashGainIndex];
		
		if (!skipWait)
		{
			this.GetComponent<AudioSource>().Play();
			yield return Yielders.Get(1.5f);
		}
		
		// Perform checks before completely getting rid of them
		if (imageName1 != null)
		{
			MemoryCard script1 = memoryFront1.GetComponent<MemoryCard>();
			MemoryCard script2 = memoryFront2.GetComponent<MemoryCard>();
			
			// Explode the cards
			script1.MarkAsInactive ();
			script2.MarkAsInactive ();
			
			// Make them inactive
			script1.isActive = false;
			script2.isActive = false;
			
			// Remove the active images
			clearVariables();
			
			// Give the player cash
			currentCash += cashGains[cashGainIndex];
			// A match resets the scale, so the next pair starts again at the top payout.
			cashGainIndex = 0;
			cashText.text = "" + currentCash;
			
			// Remove a pair
			pairsFound ++;
			
			// Test if the game is over
			if (pairsFound >= maxPairs)
			{
				EndGame();
			}
		}
		
		GameObject.Find("ImpressionText").GetComponent<TextMesh>().text = "";
	}

	// Ends the memory game
	private void EndGame()
	{
		// Results are passed back as strings. user_job_id is whatever Start parsed, or 0 if the
		// parameter was missing or could not be parsed.
		ParameterPassing.PutResult("earned_cash", currentCash + "");
		ParameterPassing.PutResult("user_job_id", userJobId + "");
		afterGameContainer.GetComponent<AfterMiniGamePopUp>().SetNumberOfCoins(currentCash);
		afterGameContainer.SetActive(true);
	}

	private IEnumerator differentSelected(bool skipWait)
	{
		// Wait a little bit if not skipWait flag is set
		if (!skipWait)
		{
			yield return Yielders.Get(1.25f);
		}
		else
		{
			mayClick = true;
		}
		
		// Perform checks before completely getting rid of them
		if (imageName1 != null)
		{
			MemoryCardBack cardBack1 = memoryBack1.GetComponent<MemoryCardBack>();
			MemoryCardBack cardBack2 = memoryBack2.GetComponent<MemoryCardBack>();
			// Turn them back
			cardBack1.FadeIn();
			cardBack2.FadeIn();
			
			MemoryCard script1 = memoryFront1.GetComponent<MemoryCard>();
			MemoryCard script2 = memoryFront2.GetComponent<MemoryCard>();
			
			// Make them inactive
			script1.MarkAsInactive ();
			script2.MarkAsInactive ();
			
			// Remove the active images
			clearVariables();
			
			// Lower the next cash gain
			cashGainIndex ++;
			// Clamped so that after many misses the index stays on the last entry (1 cash) instead
			// of running off the array.
			cashGainIndex = Mathf.Min(cashGainIndex, cashGains.Length - 1);
		}
	}
	
	// Removes the active images
	private void clearVariables()
	{
		imageName1 = null;
		imageName2 = null;
		memoryBack1 = null;
		memoryFront1 = null;
		memoryBack2 = null;
		memoryFront2 = null;
		mayClick = true;
	}
	
	// Adds the memory-cards
	private void addCards()
	{
		// Get number of cards to add
		maxCards = maxPairs * 2;
		
		// Find the imageNames
		string[] texts = new string[maxCards];
		
		// Get out all the sprites
		Sprite[] sprites = Resources.LoadAll<Sprite>("GlobalResources/MemoryGame/");
		
		// Create a dictionary of not allowed items
		Dictionary<string, bool> didAddImage = new Dictionary<string, bool>();
		
		// Add the right number of pairs
		for (int i = 0; i < maxPairs; i++)
		{
			// Draws at random until maxPairs distinct names starting with "memory_game_item_" are
			// found. Decrementing i retries the slot. If there are fewer matching sprites than
			// maxPairs, this loop never ends.
			Sprite randomSprite = sprites[Random.Range(0, sprites.Length)];
			if (randomSprite.name.IndexOf("memory_game_item_") >= 0 && !didAddImage.ContainsKey(randomSprite.name))
			{
				int j = i * 2;
				texts[j] = randomSprite.name;
				texts[j + 1] = randomSprite.name;
				didAddImage.Add(randomSprite.name, true);
			}
			else
			{
				i--;
			}
		}
		
		// Reshuffle
		reshuffle (texts);
		
		for (int i = 0; i < maxCards; i++)
		{
			GameObject newCard = Instantiate(memoryCardLink);
			GameObject newCardBack = Instantiate(memoryCardBackLink);
			MemoryCardBack newCardBackScript = newCardBack.GetComponent<MemoryCardBack>();
			newCardBackScript.SetMemoryCardFront(newCard);
			
			MemoryCard newCardScript = newCard.GetComponent<MemoryCard>();
			
			// The layout is six cards per row, up to three rows, so at most 18 cards, which
			// matches the upper limit of 9 on maxPairs. X steps 0.2 camera heights per column,
			// starting 0.5 camera heights left of centre.
			int dividend = i % 6;
			
			float posX = cameraPositionX + cameraHeight * (-0.5f + 0.2f * dividend);
			float posY = cameraPositionY + cameraHeight * (-0.35f);
			
			if (i >= 6)
			{
				posY = cameraPositionY + cameraHeight * (-0.075f);
			}
			if (i >= 12)
			{
				posY = cameraPositionY + cameraHeight * (0.2f);
			}
			
			(newCard).transform.Translate (posX, posY, -0.1f);
			(newCardBack).transform.Translate (posX, posY, -0.1f);
			
			(newCard).transform.localScale = new Vector3(cardScale, cardScale, 1.0f);
			(newCardBack).transform.localScale = new Vector3(cardScale, cardScale, 1.0f);
			
			string text = texts[i];
			
			// Set the variables for handling the shown images
			newCardBackScript.SetVariables(this);
			newCardScript.SetVariables(this, text);
			
			Sprite[] _sprites = Resources.LoadAll<Sprite>("GlobalResources/MemoryGame/");
			
			Sprite s = null;
			// If no sprite name matches, s is left as the last sprite in the array.
			for (int j = 0; j < _sprites.Length; j++)
			{
				s = _sprites[j];
				if (s.name == text)
				{
					break;
				}
			}
			
			SpriteRenderer renderer = newCard.AddComponent<SpriteRenderer>(); 
			renderer.sprite = s;
			renderer.sortingLayerID = 5;
		}
	}
	
	// Resets the game state
	public void ResetGame()
	{
		StartGame();
	}

	// Restarts the game
	public void StartGame()
	{
		// Destroy all backside items
		GameObject[] cardBacks = GameObject.FindGameObjectsWithTag("CardBacks");
		// Cards are found by tag, so both prefabs must carry the CardBacks and CardFronts tags or
		// old cards stay on screen. Destroy is deferred to the end of the frame.
		foreach (GameObject cardBack in cardBacks)
		{
			Destroy(cardBack);
		}

		// Destroy all front items
		GameObject[] cardFronts = GameObject.FindGameObjectsWithTag("CardFronts");
		foreach (GameObject cardFront in cardFronts)
		{
			Destroy(cardFront);
		}

		// Reset local variables
		pairsFound = 0;
		currentCash = 0;
		cashGainIndex = 0;
		cashText.text = "" + currentCash;

		// Add in new cards at random
		addCards();		
	}

	// Goes back to city scene
	public IEnumerator GoBack()
	{
		var cityScene = Player.currentCitySceneName;
		SceneLoadingScript.Load(cityScene, false);
		yield return null;
	}
}
