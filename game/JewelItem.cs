using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One board jewel: picks a random non-rainbow sprite, fades in, slides to a swap target or falls
/// onto its destination, and forwards taps and drags to its area.
/// </summary>
public class JewelItem : MonoBehaviour
{
	//item states
	public bool isFalling = false;
	public bool isSwitching = false;

	//item types
	public string objectType = string.Empty;

	//item areas
	public JewelArea areaCurrent;
	public JewelArea areaDestination;
	public JewelArea areaSwitchTo;

	//fade in / fade out of the objects
	private float alphaValue;
	/// <summary>
	/// Distance in world units per second, shared by swaps and falls.
	/// </summary>
	private float moveSpeed = 14.0f;
	private float fadeSpeed = 3.0f;

	private SpriteRenderer spriteRenderer; //the sprite renderer used to render the image

	//jewelController reference
	private JewelController controller;

	// Use this for initialization
	void Start ()
	{
		//let's get the controller
		GameObject controllerObject = GameObject.Find ("JewelHandler");
		controller = controllerObject.GetComponent<JewelController> ();

		// Loads every sprite in the folder; a folder holding only the rainbow sprite would make
		// the pick loop below never end.
		Sprite[] spriteList = Resources.LoadAll<Sprite> ("GlobalResources/JewelGame/"); //obtain all sprites from GlobalResources

		Sprite selectedSprite;
		do {
			selectedSprite = spriteList [UnityEngine.Random.Range (0, spriteList.Length)]; //select one random sprite
		} while(selectedSprite.name=="rainbow");
		//set the sprites in the sprite renderers
		this.spriteRenderer = this.gameObject.AddComponent<SpriteRenderer> ();
		this.spriteRenderer.sprite = selectedSprite;
		this.spriteRenderer.sortingLayerID = 5;

		//before we fade it in - we lighten them to 0
		this.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, 0);

		//let's just call a loop from here - fade in
		StartCoroutine (fadeIn ());

		// The type is the sprite name, so two jewels match only when they share a sprite.
		objectType = selectedSprite.name;
	}

	/// <summary>
	/// Set when the jewel becomes wild; nothing in this class clears it.
	/// </summary>
	public bool justTurnedRainbow=false;

	//make wild function
	public void makeWild()
	{
		// Always takes the first sprite in the wild folder, and the type becomes that sprite's
		// name.
		Sprite[] spriteList=Resources.LoadAll<Sprite>("GlobalResources/JewelGame/wild/");
		Sprite selectedSprite=spriteList[0];
		this.spriteRenderer = this.gameObject.GetComponent<SpriteRenderer> ();
		this.spriteRenderer.sprite = selectedSprite;
		this.objectType = selectedSprite.name;
		this.justTurnedRainbow = true;
	}

	//switch to a destination area.
	public void switchTo(JewelArea area)
	{
		// The move runs in Update; isSwitching stays true after arrival.
		isSwitching = true;
		areaSwitchTo = area;
	}

	//fade in process.
	IEnumerator fadeIn() {
		// Alpha rises by fadeSpeed per second, so at 3.0 the fade takes about a third of a second.
		while (true) {
			//wait a frame.
			yield return 0;
			//raise the alpha value by fadeSpeed.
			this.alphaValue += fadeSpeed * Time.deltaTime;
			//apply the alpha value to the object.
			this.GetComponent<Renderer> ().material.color = new Color (1, 1, 1, this.alphaValue);
			//if the alpha value is higher or equal to 1, do the break here.
			if (this.alphaValue >= 1) {
				break;
			}
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		//MoveItems.
		if (isSwitching) {
			Vector3 moveHere = this.transform.position;
			JewelArea currentArea = getArea ();
			// A swap moves along one axis only: x is checked first, y only when the columns
			// already agree.
			if (areaSwitchTo.xCoord != currentArea.xCoord) {
				//from right to left
				if (((Component)areaSwitchTo).transform.position.x<this.transform.position.x) {
					moveHere.x-=moveSpeed*Time.deltaTime;
				}
				//from left to right
				if (((Component)areaSwitchTo).transform.position.x>this.transform.position.x) {
					moveHere.x+=moveSpeed*Time.deltaTime;
				}

				// Snaps when within 0.25 units, so a 14 u/s step cannot overshoot by more than one
				// frame's distance.
				if (Mathf.Abs (moveHere.x - ((Component)areaSwitchTo).transform.position.x)<=0.25f) {
					this.transform.position=((Component)areaSwitchTo).transform.position;
					areaDestination=areaSwitchTo;
					// Once snapped, the target area claims this jewel and getArea returns the new
					// area.
					areaDestination.jewelItem=this;
				}else{
					this.transform.position=moveHere;
				}
			}
			else if (areaSwitchTo.yCoord != currentArea.yCoord) {
				//from top to bottom
				if (((Component)areaSwitchTo).transform.position.y<this.transform.position.y) {
					moveHere.y-=moveSpeed*Time.deltaTime;
				}
				//from bottom to top
				if (((Component)areaSwitchTo).transform.position.y>this.transform.position.y) {
					moveHere.y+=moveSpeed*Time.deltaTime;
				}
				
				if (Mathf.Abs (moveHere.y - ((Component)areaSwitchTo).transform.position.y)<=0.25f) {
					this.transform.position=((Component)areaSwitchTo).transform.position;
					areaDestination=areaSwitchTo;
					areaDestination.jewelItem=this;
				}else{
					this.transform.position=moveHere;
				}
			}
		}

		//Falling
		if (isFalling) {
			Vector3 pos = this.transform.position;
			pos.y -= moveSpeed*Time.deltaTime; //go down
			this.transform.position=pos;
			// Falls until it passes below the destination, then snaps back onto it.
			if(pos.y<areaDestination.transform.position.y){
				this.isFalling=false;
				this.transform.position=((Component)areaDestination).transform.position;
			}
		}
		//to trigger the fall, simply boost someone into areaDestination, if anything

		//if no longer falling and there's something below..
		if (!isFalling && areaDestination!=null && areaDestination.areaBelow!=null && areaDestination.areaBelow.jewelItem==null){
		}

		//mouse listener to see if the jewel is pressed or dragged
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, float.PositiveInfinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				mouseDown();
			}
		}else if (Input.GetMouseButton (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, float.PositiveInfinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				mouseDrag();
			}
		}
	}

	//this function is supposed to get the area, particularly areaDestination
	public JewelArea getArea()
	{
		// The destination takes priority, so a moving jewel reports where it will land.
		if(areaDestination!=null)
		{
			return areaDestination;
		}else{
			return areaCurrent;
		}
	}

	private void mouseDown()
	{
		// Input is ignored while the controller blocks interaction.
		if (controller.mayInteract) {
			if(areaDestination != null)
			{
				areaDestination.mouseDown();
			}else{
				areaCurrent.mouseDown();
			}
		}
	}
	private void mouseDrag()
	{
		if (controller.mayInteract) {
			if(areaDestination != null)
			{
				areaDestination.mouseDrag();
			}else{
				areaCurrent.mouseDrag();
			}
		}
	}
}
