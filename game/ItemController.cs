/*
 * Runs a timed item-picking round on a 3 by 2 grid of spawned ItemArea objects and reports the
 * cash earned. StartGame clears leftover areas, unpauses Update and starts SlideUpNote, which
 * raises and fades in the note and then calls InitiateAreas to build the grid and reset the timer.
 * When the countdown in Update reaches zero, the areas are destroyed and InitiateAreasPick slides
 * the note away before clicking is enabled. Each valid click counts through ClickedValidItem until
 * every area is found, and then EndGame writes the results and shows the after-game popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ItemController : MonoBehaviour
{
	public GameObject itemAreaLink;
	public TextMesh cashText;
	private TextMesh timerText;
	public GUIText descriptionText;
	public float areaScale = 1.0f;

	public Camera cam;
	public GameObject gameTimer;
	public GameObject afterGameContainer;
	public GameObject introAnimationContainer;

	public AudioSource soundCash;
	public AudioSource soundError;

	float cameraPositionX;
	float cameraPositionY;
	float cameraHeight;

	int[][] grid;
	ItemArea[][] itemAreas;

	float timePassed = 0f;
	int currentCash = 0;
	float timeLeft;
	ItemArea[] areas;

	[HideInInspector]
	public string[] itemNames;
	[HideInInspector]
	public string[] itemNamesPick;
	int countItems = 0;
	int countItemsPick = 0;

	[HideInInspector]
	public int countClickedValidItems;
	[HideInInspector]
	public int totalAmountOfValidItems;

	int horizontalCount = 3;
	int verticalCount = 2;
	/// <summary>
	/// Seconds per round, shown rounded up, so 3.2 seconds left displays as "4".
	/// </summary>
	float maxRoundTime = 6.5f;

	[HideInInspector]
	public int cashGainAtCorrect = 10;
	[HideInInspector]
	public int cashLossAtMiss = -3;
	[HideInInspector]
	public bool mayCheck = true;
	public bool mayClick = false;

	long userJobId;

	bool isPaused = true;

	void Awake()
	{
		// Fixed capacity: countItemsPick is never reset, so every distinct sprite name added
		// across rounds must fit in these 18 slots.
		itemNamesPick = new string[18];
	}

	// Use this for initialization
	void Start ()
	{
		Player.isLoadingNewSceneASync = false;
		Time.timeScale = 1.0f;
		cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
		cameraHeight = 2 * cam.orthographicSize;
		cameraPositionX = cam.transform.position.x;
		cameraPositionY = cam.transform.position.y;
		timeLeft = maxRoundTime;
		cashText = GameObject.Find("CashText").GetComponent<TextMesh>();
		cashText.text = "" + currentCash;
		timerText = GameObject.Find("TimerText").GetComponent<TextMesh>();
		afterGameContainer.SetActive(false);

		// In the editor a missing bundle is allowed and userJobId stays 0; a value that fails to
		// parse also leaves it 0.
		Dictionary<string, string> dict = ParameterPassing.GetParameterBundle();
		if(Application.isEditor && dict == null)
		{
        }
		else
		{
			long.TryParse(dict["user_job_id"], out userJobId);
		}
		ParameterPassing.ClearParameters();
        
    }

	// Update is called once per frame
	void Update ()
	{
		if(isPaused == true)
		{
			return;
		}

		// Values of 120 and above act as a stopped state: the countdown halts and the timer text
		// is blanked.
		if(timeLeft < 120)
		{
			timeLeft -= Time.deltaTime;
			timerText.text = "" + Mathf.Ceil(timeLeft);
		}
		else
		{
			timerText.text = "";
		}
		if(timeLeft <= 0.0f)
		{
			DestroyAllAreas();
			// Moving timeLeft to 120 stops the countdown until InitiateAreas restores
			// maxRoundTime.
			timeLeft = 120.0f;
			StartCoroutine(InitiateAreasPick());
		}
		timePassed += Time.deltaTime;
	}

	void InitiateAreas()
	{
		countClickedValidItems = 0;
		timeLeft = maxRoundTime;
		countItems = 0;
		// Outer arrays are indexed by column i (horizontalCount) and inner arrays by row j
		// (verticalCount); -1 marks an empty grid cell.
		grid = new int[horizontalCount][];
		itemAreas = new ItemArea[horizontalCount][];
		areas = new ItemArea[horizontalCount * verticalCount];
		itemNames = new string[horizontalCount * verticalCount];
		totalAmountOfValidItems = horizontalCount * verticalCount;
		int cnt = 0;
		for(int i = 0; i < horizontalCount; i++)
		{
			grid[i] = new int[verticalCount];
			itemAreas[i] = new ItemArea[verticalCount];
			for(int j = 0; j < verticalCount; j++)
			{
				GameObject go = Instantiate(itemAreaLink) as GameObject;
				ItemArea itemArea = go.GetComponent<ItemArea>();
				itemArea.GenerateRandomImage();
				grid[i][j] = -1;
				itemAreas[i][j] = itemArea;
				itemArea.xCoord = i;
				itemArea.yCoord = j;
				
				// Offsets scale with the camera's height, so with cameraHeight 10 the columns sit
				// at -1.85, 0.15 and 2.15 and the rows at -1.75 and 0.75, relative to the camera.
				float translateX = cameraPositionX + (cameraHeight * -0.185f) + (cameraHeight * 0.2f * i);
				float translateY = cameraPositionY + ((cameraHeight * (-0.175f + (0.25f * j))));
				go.transform.Translate(translateX, translateY, 0.0f);
				go.transform.localScale = new Vector3(areaScale, areaScale, 0.0f);
				areas[cnt] = itemArea;
				cnt++;
			}
		}

		// Only sprites whose names contain the item prefix are kept, and names already in
		// itemNamesPick are skipped, so repeated rounds add no duplicates.
		Sprite[] sprites = Resources.LoadAll<Sprite>("GlobalResources/ItemGame/");
		foreach(Sprite sprite in sprites)
		{
			bool isItem = sprite.name.Contains("item_game_item_");
			if(isItem == false) continue;

			bool isAlreadyAdded = false;
			foreach(string item in itemNamesPick)
            {
				if(item != null && item.Equals(sprite.name) == true)
                {
					isAlreadyAdded = true;
                }
            }

			if(isAlreadyAdded == true) continue;

			string name = sprite.name;
			AddItemNamePick(name);
		}
	}

	/// <summary>
	/// Moves the note down 15 units per second, clamped at -10, while fading its background 1.5
	/// alpha per second; alpha is then forced to 0 and clicks are allowed.
	/// </summary>
	IEnumerator InitiateAreasPick()
	{
		GameObject noteObject = GameObject.Find("NoteObject");
		GameObject noteBgObject = GameObject.Find("NoteBg");
		SpriteRenderer sr = noteBgObject.GetComponent<SpriteRenderer>();
		float alphaValue = 1.0f;
		while(noteObject.transform.position.y > -10.0f)
		{
			Vector3 pos = noteObject.transform.position;
			pos.y -= Time.deltaTime * 15f;
			pos.y = Math.Max(-10.0f, pos.y);
			noteObject.transform.position = pos;

			alphaValue -= Time.deltaTime * 1.5f;
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alphaValue);
			
			yield return null;
		}
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 0f);
		mayClick = true;
	}

	/// <summary>
	/// Mirror of InitiateAreasPick: raises the note to y 0 while fading it in, then builds the new
	/// grid only after the note is fully shown.
	/// </summary>
	IEnumerator SlideUpNote()
	{
		GameObject noteObject = GameObject.Find("NoteObject");
		GameObject noteBgObject = GameObject.Find("NoteBg");
		SpriteRenderer sr = noteBgObject.GetComponent<SpriteRenderer>();
		float alphaValue = 0.0f;
		while(noteObject.transform.position.y < 0.0f)
		{
			Vector3 pos = noteObject.transform.position;
			pos.y += Time.deltaTime * 15f;
			pos.y = Math.Min(0.0f, pos.y);
			noteObject.transform.position = pos;

			alphaValue += Time.deltaTime * 1.5f;
			sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, alphaValue);

			yield return null;
		}
		sr.color = new Color(sr.color.r, sr.color.g, sr.color.b, 1f);
		InitiateAreas();
	}

	/// <summary>
	/// No bounds check: itemNames holds horizontalCount * verticalCount names, and countItems
	/// restarts at 0 in InitiateAreas.
	/// </summary>
	public void AddItemName(string itemName)
	{
		itemNames[countItems] = itemName;
		countItems++;
	}

	public void AddItemNamePick(string itemName)
	{
		itemNamesPick[countItemsPick] = itemName;
		countItemsPick++;
	}

	/// <summary>
	/// Once the count reaches totalAmountOfValidItems (6 with the default grid), clicking is locked
	/// and the results are reported.
	/// </summary>
	public void ClickedValidItem()
	{
		countClickedValidItems++;
		if(countClickedValidItems >= totalAmountOfValidItems)
		{
			mayClick = false;
			EndGame();
		}
	}

	public void EndGame()
	{
		ParameterPassing.PutResult("earned_cash", currentCash + "");
		ParameterPassing.PutResult("user_job_id", userJobId + "");
		afterGameContainer.GetComponent<AfterMiniGamePopUp>().SetNumberOfCoins(currentCash);
		afterGameContainer.SetActive(true);
	}

	public void ResetGame()
	{
		StartGame();
	}

	/// <summary>
	/// Areas must be cleared before SlideUpNote rebuilds them; staying areas survive
	/// DestroyAllAreas and are reset here instead.
	/// </summary>
	public void StartGame()
    {
		DestroyAllAreas();
		StartCoroutine(SlideUpNote());
		GameObject[] gos = GameObject.FindGameObjectsWithTag("WhackAreas");
		foreach(GameObject go in gos)
        {
			ItemArea itemArea = go.GetComponent<ItemArea>();
			if(itemArea.isStaying == true)
            {
				itemArea.Reset();
            }
        }
		currentCash = 0;
		cashText.text = "" + currentCash;
		gameTimer.SetActive(true);
		isPaused = false;
	}

	public IEnumerator GoBack ()
	{
		string cityScene = Player.currentCitySceneName;
		SceneLoadingScript.Load(cityScene, false);
		yield return null;
	}

	public void DestroyAllAreas()
	{
		if(areas != null)
		{
			foreach(ItemArea area in areas)
			{
				if(area == null) continue;
				ItemArea th = area.GetComponent<ItemArea>();
				if(th.isStaying == false)
				{
					Destroy(area.gameObject);
				}
			}
		}
		// The replacement array holds only nulls, so a second call destroys nothing more.
		areas = new ItemArea[3];
		gameTimer.SetActive(false);
	}

	public void AddCash(int cash)
	{
		currentCash += cash;
		// Cash never drops below zero, so a miss penalty at 2 cash leaves 0.
		currentCash = Mathf.Max(0, currentCash);
		cashText.text = "" + currentCash;
	}

	/// <summary>
	/// Each slot t swaps with a random slot from t to the end; Range's integer form excludes its
	/// upper bound.
	/// </summary>
	void Reshuffle(ItemArea[] texts)
	{
		// Knuth shuffle algorithm :: courtesy of Wikipedia :)
		for (int t = 0; t < texts.Length; t++ )
		{
			ItemArea tmp = texts[t];
			int r = UnityEngine.Random.Range(t, texts.Length);
			texts[t] = texts[r];
			texts[r] = tmp;
		}
	}
}
