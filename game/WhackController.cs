/*
 * Runs a timed whack round. Start measures the main camera's view, builds a grid of WhackArea
 * objects from a prefab and clones the cash and timer texts. Update counts the round down and, at
 * random gaps that shrink as time runs out, asks a random free area to spawn an object for a
 * random duration. spawnHit adds cash and refreshes its text, and checkArea records a value in the
 * grid. Update depends on the texts and area array that Start creates, and Unity calls Start
 * before the first Update.
 */
using UnityEngine;
public class WhackController : MonoBehaviour {
[Range(1, 3)]
public float areaScale = 1;
public GameObject whackAreaLink;
public GUIText cashText;
public GUIText timerText;
private float cameraPositionX;
private float cameraPositionY;
private float cameraWidth;
private float cameraHeight;
[HideInInspector]
public bool mayCheck = true;
[Range(3, 4)]
public int horizontalCount = 3;
[Range(2, 6)]
public int verticalCount = 3;
private int[][] grid;
private WhackArea[][] whackAreas;
public int maxRoundTime = 60; //seconds
private int cashGainPerHit = 2;
private float timePassed = 0.0f;
private int countCrossed = 0;
private int currentCash;
private float timeLeft;
private float timeNext = 0.0f;
private WhackArea[] areas;
private float timeBeforeRemoval = 0.0f;
void  Start (){
	Player.isLoadingNewSceneASync = false;
	Time.timeScale = 1;
	Camera currentMainCamera = Camera.main;
	// An orthographic size is half the view height, so doubling it gives the full height in world
	// units, and the aspect ratio turns that into width.
	cameraHeight = 2 * currentMainCamera.orthographicSize;
	cameraWidth = cameraHeight * currentMainCamera.aspect;
	cameraPositionX = currentMainCamera.transform.position.x;
	cameraPositionY = currentMainCamera.transform.position.y;
	initiateAreas();
	timeLeft = maxRoundTime;
	// The fields are replaced by clones, so later text updates change the copies rather than the
	// assigned templates.
	cashText = Instantiate(cashText) as GUIText;
	cashText.text = "$" + currentCash;
	timerText = Instantiate(timerText) as GUIText;
	timerText.text = maxRoundTime + "s";
	timerText.transform.position = new Vector3(0.95f, 0.075f, 0);
}
private  void  initiateAreas (){
	// Instantiate the grid
	grid = new int[horizontalCount][];
	whackAreas = new WhackArea[horizontalCount][];
	areas = new WhackArea[horizontalCount * verticalCount];
	int counter = 0;
	// ---------- Place the links ----------
	for (int i = 0; i < horizontalCount; i++){
		grid[i] = new int[verticalCount];
		whackAreas[i] = new WhackArea[verticalCount];
		for (int j = 0; j < verticalCount; j++){
			// Initiate Object
			GameObject option = Instantiate(whackAreaLink) as GameObject;
			WhackArea optionLink = option.GetComponent<WhackArea>();
			// Initiate grid variables
			grid[i][j] = -1;
			whackAreas[i][j] = optionLink;
			optionLink.xCoord = i;
			optionLink.yCoord = j;
			// Find position of each object
			float x = cameraPositionX + cameraWidth * -0.125f + cameraHeight * 0.25f * i;
			float y = cameraPositionY + cameraHeight * (-0.25f + 0.25f * j);
			option.transform.Translate(x, y, 0);
			option.transform.localScale = new Vector3(areaScale, areaScale, 0);
			// add to array
			areas[counter] = optionLink;
			counter++;
		}
	}
}
public  void  resumeGame (){
	
}
public  void  spawnHit (){
	addCash(cashGainPerHit);
}
void  Update (){
	
	// Calculate round countdown.
	timeLeft = Mathf.Max(timeLeft - Time.deltaTime, 0.0f);
	timerText.text = Mathf.Ceil(timeLeft) + "s";
	if (timeLeft <= 0.0f) return;
	
	timePassed += Time.deltaTime;
	// A timeNext of zero means no gap has been chosen yet, and it is reset to zero after each
	// spawn. For example, with maxRoundTime 60 and 30 seconds left, timeScale is 0.5, so the next
	// spawn comes in 0.4–1.0 s and stays for 0.65–1.25 s.
	if (timeNext == 0.0f) {
		float timeScale = timeLeft / (float) maxRoundTime;
		
		if(timeScale >= 0.85f) {
			timeNext = 	Random.Range(1.5f, 2.5f);	
			timeBeforeRemoval = Random.Range(1.0f, 2.0f);
		}
		else if(timeScale >= 0.7f) {
			timeNext = 	Random.Range(1.0f, 2.0f);	
			timeBeforeRemoval = Random.Range(0.85f, 1.75f);
		}
		else if(timeScale >= 0.55f) {
			timeNext = 	Random.Range(0.5f, 1.5f);	
			timeBeforeRemoval = Random.Range(0.75f, 1.5f);
		}
		else if(timeScale >= 0.4f) {
			timeNext = 	Random.Range(0.4f, 1.0f);
			timeBeforeRemoval = Random.Range(0.65f, 1.25f);
		}
		else if(timeScale >= 0.25f) {
			timeNext = 	Random.Range(0.35f, 0.75f);	
			timeBeforeRemoval = Random.Range(0.55f, 1.0f);
		}
		else if(timeScale >= 0.1f) {
			timeNext = 	Random.Range(0.325f, 0.65f);
			timeBeforeRemoval = Random.Range(0.5f, 0.85f);
		}
		else {
			timeNext = 	Random.Range(0.3f, 0.55f);	
			timeBeforeRemoval = Random.Range(0.45f, 0.75f);
		}
	}
	
	if(timePassed >= timeNext) {
		// Makes up to 50 random picks looking for an area without a spawn. If all picks are busy,
		// nothing spawns this cycle, but the timers below still reset.
		for (int tries = 50; tries > 0; tries--) {
			WhackArea option = areas[Random.Range(0, areas.Length)];
			if(!option.hasSpawn) {
				option.spawnObject(timeBeforeRemoval);
				break;
			}
		}
		timePassed = 0.0f;
		timeNext = 0.0f;
	}
}
public void addCash(int cash) {
	currentCash += cash;
	cashText.text = "$"+currentCash;
}
/// <summary>
/// Stores the given sign at the grid cell and counts every call, including repeated calls for the
/// same cell.
/// </summary>
public  void  checkArea ( int x ,   int y ,   int  sign  ){
	grid[x][y] = sign;
	countCrossed++;
}
public void checkNextStart() {
	mayCheck = false;
}
private  void  reshuffle (  WhackArea [] texts  ){
	// Knuth Shuffle
	for (int t = 0; t < texts.Length; t++ ){
		WhackArea tmp = texts[t];
		// The integer Random.Range excludes its upper bound, so r runs from t to the last index
		// and each element is swapped only with itself or a later one.
		int r = Random.Range(t, texts.Length);
		texts[t] = texts[r];
		texts[r] = tmp;
	}
}
}
