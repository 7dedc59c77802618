/*
 * Runs a match-three jewel board of horizontalCount by verticalCount JewelArea cells, with the top
 * row spawning jewels and each cell linked to the one below it. Update counts the round timer down
 * and, when no swap is running and 0.5 seconds pass without cells resetting timePassed, calls
 * checkForRows, which clears every run of three or more and pays cash by run length. A drag calls
 * switchAreas, whose coroutine prepareCheckRows waits, checks for runs, swaps back when none
 * formed, and then re-enables interaction.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class JewelController : MonoBehaviour
{
	public GameObject crossAreaLink;
	public GUIText cashText;
	public GUIText timerText;

	public AudioSource soundCash;
	public AudioSource soundSuccess1;
	public AudioSource soundSuccess2;
	public AudioSource soundSuccess3;

	float cameraPositionX;
	float cameraPositionY;
	float cameraWidth;
	float cameraHeight;

	int[][] grid;
	JewelArea[][] areas;

	public float timePassed = 0f;
	public bool mayInteract = false;
	int currentCash = 0;
	public JewelArea activeArea;
	public JewelArea activeAreaDragTo;

	public bool isSwitching = false;
	/// <summary>
	/// Indexed by run length: a run of 3 pays 2, 4 pays 10 and 5 pays 15.
	/// </summary>
	int[] cashGains = {0, 0, 0, 2, 10, 15, 25, 40, 60, 80, 100, 100, 100, 100, 100, 100, 100, 100};

	[Range(1.0f, 3.0f)]
	public float areaScale = 1.0f;

	public int horizontalCount = 10;
	public int verticalCount = 6;

	public bool isFalling = true;

	public int maxRoundTime = 90;
	float currentRoundTimeLeft;

	// Use this for initialization
	void Start ()
	{
		Player.isLoadingNewSceneASync = false;
		Time.timeScale = 1.0f;
		Camera cam = Camera.main;
		cameraHeight = 2 * cam.orthographicSize;
		cameraWidth = cameraHeight * cam.aspect;
		cameraPositionX = cam.transform.position.x;
		cameraPositionY = cam.transform.position.y;
		initiateAreas();
		// The assigned texts are replaced by spawned copies, placed in viewport fractions: cash
		// near the top right, timer near the bottom right.
		cashText = GameObject.Instantiate(cashText);
		cashText.text = "$" + currentCash;
		cashText.transform.position = new Vector3(0.9f, 0.95f, 0f);
		timerText = GameObject.Instantiate(timerText);
		timerText.text = "" + maxRoundTime;
		timerText.transform.position = new Vector3(0.95f, 0.05f, 0f);
		currentRoundTimeLeft = (float)maxRoundTime;
	}

	public void addCash(int cash)
	{
		currentCash += cash;
		cashText.text = "$" + currentCash;
	}

	void initiateAreas()
	{
		grid = new int[horizontalCount][];
		areas = new JewelArea[horizontalCount][];
		for(int i = 0; i < horizontalCount; i++)
		{
			grid[i] = new int[verticalCount];
			areas[i] = new JewelArea[verticalCount];
			for(int j = 0; j < verticalCount; j++)
			{
				GameObject newGameObject = Instantiate(crossAreaLink) as GameObject;
				JewelArea crossArea = newGameObject.GetComponent<JewelArea>();
				if(j == verticalCount - 1)
				{
					// top row is spawner
					crossArea.isSpawner = true;
				}
				else if(j == 0)
				{
					// bottom row is bottom
					crossArea.isBottom = true;
				}
				if(j > 0)
				{
					crossArea.areaBelow = areas[i][j - 1];
				}
				
				grid[i][j] = -1;
				areas[i][j] = crossArea;
				crossArea.xCoord = i;
				crossArea.yCoord = j;
				// With cameraHeight 10, columns step 1.5 units right from 5% of the camera width,
				// and rows run from -1.5 at j 0 to 6.0 at j 5.
				float translateX = cameraPositionX + (cameraWidth * 0.05f) + (cameraHeight * 0.15f * i);
				float translateY = cameraPositionY + ((cameraHeight * (-0.15f + (0.15f * j))));
				newGameObject.transform.Translate(translateX, translateY, 0.0f);
				newGameObject.transform.localScale = new Vector3(areaScale, areaScale, 0.0f);
			}
		}
	}

	public void resumeGame()
	{
		
	}

	// Update is called once per frame
	void Update ()
	{
		// The timer runs even during swaps and stops at 0, showing 12.3 seconds as "13s".
		currentRoundTimeLeft = Mathf.Max(currentRoundTimeLeft - Time.deltaTime, 0.0f);
		int intTimer = (int) Mathf.Ceil(currentRoundTimeLeft);
		timerText.text = "" + intTimer + "s";
		if(isSwitching == true)
		{
			return;
		}
		timePassed += Time.deltaTime;
		if(timePassed < 0.5f)
		{
			return;
		}

		isFalling = false;
		checkForRows();
	}

	public void switchAreas(bool shouldCheckRows)
	{
		// The target's jewel is saved first because switchTo may change which jewel the target
		// cell refers to.
		JewelItem tmp = activeAreaDragTo.jewelItem;
		activeArea.jewelItem.switchTo(activeAreaDragTo);
		if(activeAreaDragTo.jewelItem != null && activeArea.jewelItem != null)
		{
			tmp.switchTo(activeArea);
			activeAreaDragTo.jewelItem = activeArea.jewelItem;
			activeArea.jewelItem = tmp;
			
			mayInteract = false;
			isSwitching = true;
			if(shouldCheckRows == true)
			{
				// Only the player's swap checks rows; the swap back passes false, so it never
				// starts another check.
				StartCoroutine(prepareCheckRows());
			}
		}
	}

	public IEnumerator prepareCheckRows()
	{
		yield return Yielders.Get(0.25f);
		if(checkForRows() == false)
		{
			// No run formed, so the jewels return to their original cells.
			mayInteract = false;
			switchAreas(false);
		}
		yield return Yielders.Get(0.25f);
		if(activeArea.jewelItem != null)
		{
			activeArea.jewelItem.isSwitching = false;
		}
		if(activeAreaDragTo.jewelItem != null)
		{
			activeAreaDragTo.jewelItem.isSwitching = false;
		}
		mayInteract = true;
		isSwitching = false;
	}

	public bool checkForRows()
	{
		timePassed = 0f;
		int amountOfRows = 0;
		// Holds up to 20 runs per check.
		JewelArea[][] itemsInRow = new JewelArea[20][];

		// Check horizontally:
		for(int x = 0; x < horizontalCount; x++)
		{
			string currentItem = string.Empty;
			int countQuantity = 0;
			JewelArea[] currentRow = new JewelArea[16];
			for(int y = 0; y < verticalCount; y++)
			{
				JewelArea origin = areas[x][y];
				// Rainbow jewels extend the current run without becoming its type: red, rainbow,
				// red counts 3, while rainbow followed by blue restarts at 1.
				if(currentItem == "rainbow" && origin.jewelItem.objectType != "rainbow")
				{
					currentItem = origin.jewelItem.objectType;
				}
				if(origin.jewelItem == null)
				{
					currentItem = string.Empty;
					countQuantity = 0;
				}
				else
				{
					if(origin.jewelItem.objectType == "rainbow")
					{
						countQuantity++;
					}
					else if(origin.jewelItem.objectType != currentItem && origin.jewelItem.objectType != "rainbow")
					{
						if(countQuantity > 0)
						{
							// Array.Resize allocates a new array, so any run already stored in
							// itemsInRow keeps its 16 slots and a null after its last cell.
							System.Array.Resize<JewelArea>(ref currentRow, countQuantity);
						}
						countQuantity = 1;
						currentRow = new JewelArea[16];
					}
					else
					{
						countQuantity++;
					}
					currentRow[countQuantity - 1] = origin;

					if(origin.jewelItem.objectType != "rainbow")
					{
						currentItem = origin.jewelItem.objectType;
					}
					
					// A run is recorded once, when it reaches 3; later matching cells are written
					// into the same array, so a run of 5 fills slots 0 to 4.
					if(countQuantity == 3)
					{
						itemsInRow[amountOfRows] = currentRow;
						amountOfRows++;
					}
					
					if(y == verticalCount - 1)
					{
						System.Array.Resize<JewelArea>(ref currentRow, countQuantity);
					}
				}
			}
		}
		// Check vertically:
		for(int y = 0; y < verticalCount; y++)
		{
			string currentItem = string.Empty;
			int countQuantity = 0;
			JewelArea[] currentRow = new JewelArea[16];
			for(int x = 0; x < horizontalCount; x++)
			{
				JewelArea origin = areas[x][y];
				if(currentItem == "rainbow" && origin.jewelItem.objectType != "rainbow")
				{
					currentItem = origin.jewelItem.objectType;
				}
				if(origin.jewelItem == null)
				{
					currentItem = string.Empty;
					countQuantity = 0;
				}
				else
				{
					if(origin.jewelItem.objectType == "rainbow")
					{
						countQuantity++;
					}
					else if(origin.jewelItem.objectType != currentItem)
					{
						if(countQuantity > 0)
						{
							System.Array.Resize<JewelArea>(ref currentRow, countQuantity);
						}
						countQuantity = 1;
						currentRow = new JewelArea[16];
					}
					else
					{
						countQuantity++;
					}
					currentRow[countQuantity - 1] = origin;

					if(origin.jewelItem.objectType != "rainbow")
					{
						currentItem = origin.jewelItem.objectType;
					}
					if(countQuantity == 3)
					{
						itemsInRow[amountOfRows] = currentRow;
						amountOfRows++;
					}

					if(x == horizontalCount - 1)
					{
						System.Array.Resize<JewelArea>(ref currentRow, countQuantity);
					}
				}
			}
		}
		System.Array.Resize<JewelArea[]>(ref itemsInRow, amountOfRows);
		for(int i = 0; i < itemsInRow.Length; i++)
		{
			JewelArea[] js = itemsInRow[i];
			JewelItem[] itemsInRowFiltered = new JewelItem[js.Length];
			JewelItem wasSwitchedItem = null;
			for(int j = 0; j < js.Length; j++)
			{
				JewelArea jewelArea = js[j];
				// The first null marks the run's end, so j equals its length and picks the payout
				// and sound.
				if(jewelArea == null)
				{
					addCash(cashGains[j]);
					if(j == 3)
					{
						soundSuccess1.Play();
					}
					else if(j == 4)
					{
						soundSuccess2.Play();
					}
					else
					{
						soundSuccess3.Play();
					}
					if(j >= 4 && wasSwitchedItem == null)
					{
						int random = Random.Range(0, j - 1);
						wasSwitchedItem = itemsInRowFiltered[random];
					}
					break;
				}
				itemsInRowFiltered[j] = jewelArea.jewelItem;
				if(jewelArea.jewelItem == null)
				{
					continue;
				}
				if(jewelArea.jewelItem.isSwitching == false)
				{
					continue;
				}
				wasSwitchedItem = jewelArea.jewelItem;
			}
			
			for(int j = 0; j < js.Length; j++)
			{
				JewelArea jewelArea = js[j];
				if(jewelArea == null)
				{
					break;
				}
				itemsInRowFiltered[j] = jewelArea.jewelItem;
				if(jewelArea.jewelItem == null)
				{
					continue;
				}
				// A jewel that just became a rainbow stays on the board; only its flag is cleared.
				if(jewelArea.jewelItem.justTurnedRainbow == false)
				{
					jewelArea.removeJewelItem();
				}
				else
				{
					jewelArea.jewelItem.justTurnedRainbow = false;
				}

			}
		}
		System.Array.Resize<JewelArea[]>(ref itemsInRow, amountOfRows);
		// Interaction resumes only when nothing matched; otherwise falling jewels and later checks
		// must settle first.
		if(amountOfRows <= 0)
		{
			mayInteract = true;
		}
		else
		{
			mayInteract = false;
		}
		return amountOfRows > 0;
	}

	/// <summary>
	/// Each slot t swaps with a random slot from t to the end; Range's integer form excludes its
	/// upper bound.
	/// </summary>
	void reshuffle(CrossArea[] texts)
	{
		// Knuth shuffle algorithm :: courtesy of Wikipedia :)
		for (int t = 0; t < texts.Length; t++ )
		{
			CrossArea tmp = texts[t];
			int r = Random.Range(t, texts.Length);
			texts[t] = texts[r];
			texts[r] = tmp;
		}
	}
}
