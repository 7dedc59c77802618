/*
 * Runs a sightseeing scene: picks one of three landmark pictures at random, scales it to fit the
 * orthographic main camera, and keeps a cash counter shown in a GUI text. Only the fountain
 * picture allows donations, which SightGiveButton checks through mayDonate before spending cash
 * through canAfford and addCash. showPhoto lays a framed copy of the picture over the scene, with
 * close and share buttons. closePhoto destroys those four objects, so it follows a showPhoto call.
 */
using UnityEngine;
using System;

public class SightController : MonoBehaviour {

	private float cameraPositionX;
	private float cameraPositionY;
	private float cameraWidth;
	private float cameraHeight;

	public AudioSource soundCash;
	public AudioSource soundCashDrop;
	public GUIText cashText;

	private Sprite imageSprite;

	public GameObject redCrossLink;
	private GameObject redCross;
	public GameObject facebookShareLink;
	private GameObject facebookShare;

	public Sprite whiteRectSprite;
	private GameObject whiteFrame;
	private GameObject photo;
	
	private string imageName = "Fontana di Trevi";
	
	[HideInInspector]
	private int currentCash = 50;
	private bool canDonateCash = true;

	// Use this for initialization
	void Start () {
		
		Camera cam = Camera.main;
		// An orthographic size is half the view height, so size 5 gives a height of 10 and, at
		// aspect 1.5, a width of 15.
		cameraHeight = 2f * cam.orthographicSize;
		cameraWidth = cameraHeight * cam.aspect;
		cameraPositionX = cam.transform.position.x;
		cameraPositionY = cam.transform.position.y;
		cameraPositionX = cameraPositionX*2f*0.5f;


		// Spawn a cash gui
		cashText = Instantiate(cashText);
		cashText.text = "$" + currentCash;
		cashText.transform.position = new Vector3(0.5f, 0.05f, 0);

		// Pick out the image from array depending on dice
		int dice = UnityEngine.Random.Range (1, 100);
		// Range with integer bounds excludes the upper bound, so dice is 1 to 99. Values 1–25 pick
		// the fountain, 26–75 the Colosseum and 76–99 the tower; for example, 60 gives the
		// Colosseum.
		if (dice <= 25) {
			imageName = "Fontana di Trevi";
			canDonateCash = true;
		} else if (dice <= 50) {
			imageName = "Colosseum";
			canDonateCash = false;
		} else if (dice <= 75) {
			imageName = "Colosseum";
			canDonateCash = false;
		} else {
			imageName = "Leaning Tower of Pisa";
			canDonateCash = false;
		}
		
		// Only the first sprite loaded from the folder is used; an empty folder makes images[0]
		// throw.
		Sprite[] images = Resources.LoadAll<Sprite>("Sight/"+imageName);
		Sprite no2 = images[0];
		imageSprite = no2;
		GameObject gameObjectWithSpriteRenderer = new GameObject("ImageHolder");
		SpriteRenderer renderer = gameObjectWithSpriteRenderer.AddComponent<SpriteRenderer>();
		renderer.sprite = no2;


		
		float scaleX = cameraWidth*2/no2.bounds.size.x;
		float scaleY = cameraHeight*2/no2.bounds.size.y;
		// Fits the picture into twice the view and keeps 60% of the tighter axis. A 10 by 5 sprite
		// in a 15 by 10 view gives scales 3 and 4, so baseScale is 1.8.
		float baseScale = Mathf.Min (scaleX, scaleY)*0.6f;
		
		// In that example the scaled height is 9, so the picture moves up by 1. A picture taller
		// than the view is not moved.
		float correctHeight = cameraHeight - no2.bounds.size.y*baseScale;
		
		if (correctHeight < 0) {
			correctHeight = 0;
		}
		
		gameObjectWithSpriteRenderer.transform.localScale = new Vector3(baseScale, baseScale, 1);
		gameObjectWithSpriteRenderer.transform.position = new Vector3(gameObjectWithSpriteRenderer.transform.position.x, gameObjectWithSpriteRenderer.transform.position.y + correctHeight, gameObjectWithSpriteRenderer.transform.position.z);
		
		// A negative sorting order keeps the picture behind the other sprites.
		gameObjectWithSpriteRenderer.GetComponent<Renderer>().sortingOrder = -5;
	}

	public bool mayDonate () {
		return this.canDonateCash;
	}

	public void showPhoto () {
		// Create white rectangle;
		whiteFrame = new GameObject("WhiteFrame");
		SpriteRenderer whiteRegion = whiteFrame.AddComponent<SpriteRenderer>();
		whiteRegion.sprite = whiteRectSprite;

		photo = new GameObject("Photo");
		whiteRegion = photo.AddComponent<SpriteRenderer>();
		whiteRegion.sprite = imageSprite;

		float frameOffset = 1.3f;
		// The white rectangle is stretched to the picture-to-rectangle size ratio plus 1.3 on each
		// axis, leaving a border around the photo.
		float scaleX = imageSprite.bounds.size.x/whiteRectSprite.bounds.size.x+frameOffset;
		float scaleY = imageSprite.bounds.size.y/whiteRectSprite.bounds.size.y+frameOffset;
		whiteFrame.transform.localScale = new Vector3 (scaleX, scaleY, 1);

		// Position the white frame to the center of the screen
		whiteFrame.transform.position = new Vector3(whiteFrame.transform.position.x, cameraPositionY+cameraHeight*0.05f, whiteFrame.transform.position.z);

		// Position the white photo
		photo.transform.position = new Vector3(photo.transform.position.x, cameraPositionY+cameraHeight*0.05f, photo.transform.position.z);

		whiteFrame.GetComponent<Renderer>().sortingOrder = 5;
		
		// A higher order than the frame's 5, so the photo draws on top of it.
		photo.GetComponent<Renderer>().sortingOrder = 7;

		float size = 0.8f;
		redCross = Instantiate(redCrossLink);
		// The close cross sits 0.8 units beyond the photo's top right corner, and the share button
		// mirrors it at the top left.
		redCross.transform.position = new Vector3(imageSprite.bounds.size.x*0.5f+size, cameraPositionY+cameraHeight*0.05f+imageSprite.bounds.size.y*0.5f+size, 1);

		facebookShare = Instantiate(facebookShareLink);
		facebookShare.transform.position = new Vector3(-imageSprite.bounds.size.x*0.5f-size, cameraPositionY+cameraHeight*0.05f+imageSprite.bounds.size.y*0.5f+size, 1);

	}

	public void closePhoto () {
		Destroy (whiteFrame);
		Destroy (photo);
		Destroy (redCross);
		Destroy (facebookShare);
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public bool canAfford (int cash) {
		// Spending exactly all current cash is allowed: 50 affords 50.
		if (cash <= currentCash)
			return true;
		
		return false;
	}

	public void addCash (int cash) {
		this.currentCash = this.currentCash + cash;
		// Update cash text
		cashText.text = "$" + this.currentCash;
		// Zero or negative amounts play the drop sound.
		if (cash > 0) {
			soundCash.Play();
		} else {
			soundCashDrop.Play();
		}
	}
}
