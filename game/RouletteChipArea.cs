/*
 * Manages one roulette betting spot. A click places a bet when the controller allows it and a chip
 * slot is free: the chosen chip value comes out of the controller's cash, goes into value, and
 * sets hasChanged. Update then rebuilds the chip sprites, throttled to once per 0.25 s, by
 * splitting value into 100, 25, 10, 5 and 1 chips laid out in up to ten slots. startFadeOutChips
 * zeroes the stake, fades the chips and then destroys them.
 */
using UnityEngine;
using System.Collections;

public class RouletteChipArea : MonoBehaviour {
    public string typeName = "numbers";
	public int[] numbers;
	public GameObject chipLink;
	[HideInInspector] public int value;
	public bool isVertical = true;
	public bool isSmall = true;

	private RouletteController controller;
	/// <summary>
	/// Up to ten chip objects, one per slot; the slot index also sets each chip's position.
	/// </summary>
	private GameObject[] chips;
	private int[] chipValues;

	public Sprite chipLink1;
	public Sprite chipLink5;
	public Sprite chipLink10;
	public Sprite chipLink25;
	public Sprite chipLink100;

	private float timePassed;
	private bool hasChanged;
	private float alphaValue = 1;

	void Start () {
		GameObject go = GameObject.Find("RouletteHandler");
		controller = go.GetComponent<RouletteController>();
		chips = new GameObject[10];
		chipValues = new int[10];
	}
	
	void Update () {
		timePassed += Time.deltaTime;
		// timePassed keeps growing while nothing changes, so the first change after a quiet spell
		// rebuilds at once; later rebuilds come at most every 0.25 s.
		if (timePassed > 0.25f && hasChanged) {
			timePassed = 0;

			// Remove children first
			for (int i = 0; i < chips.Length; i++) {
				if (chips[i] != null) {
					Destroy(chips[i]);
				}
			}
			chips = new GameObject[10];
			chipValues = new int[10];

			// Then add children again
			int tempValue = value;
			// Greedy split from the largest chip down; integer division makes each test the same
			// as tempValue >= tempChip, so 137 becomes 100, 25, 10, 1, 1.
			int tempChip = 100;
			while (tempValue / tempChip >= 1) {
				addChip(tempChip);
				tempValue -= tempChip;
			}
            tempChip = 25;
            while ( tempValue / tempChip >= 1 ) {
                addChip( tempChip );
                tempValue -= tempChip;
            }
			tempChip = 10;
			while (tempValue / tempChip >= 1) {
				addChip(tempChip);
				tempValue -= tempChip;
			}
			tempChip = 5;
			while (tempValue / tempChip >= 1) {
				addChip(tempChip);
				tempValue -= tempChip;
			}
			tempChip = 1;
			while (tempValue / tempChip >= 1) {
				addChip(tempChip);
				tempValue -= tempChip;
			}
		
			hasChanged = false;
		}

		if(Input.GetMouseButtonDown(0)) {
			// Clicks are raycast through Camera.main.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			var rayHit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
		
			if (rayHit.collider != null) {
				if (rayHit.collider.transform == transform) {
					mouseDown();
				}
			}
		}
	}

	public void startFadeOutChips() {
		// value is zeroed at once so the next bet starts from nothing; hasChanged is not set, so
		// Update leaves the fading chips alone.
		value = 0;
		StartCoroutine(fadeOutChips());
	}

	private IEnumerator fadeOutChips() {
		// Waits one frame before fading starts.
		yield return null;

		// Fade out all chips.
		while (alphaValue >= 0) {
			// At 1.33 per second, alpha falls from 1 to below zero in about 0.75 s, which ends the
			// loop.
			alphaValue -= Time.deltaTime * 1.33f;

			for (int i = 0; i < chips.Length; i++) {
				if (chips[i] != null) {
					SpriteRenderer spriteRenderer = chips[i].GetComponent<SpriteRenderer>();
					spriteRenderer.material.color = new Color(1f, 1f, 1f, alphaValue);				
				}
			}

			yield return null;
		}

		// Remove children first
		for (int i = 0; i < chips.Length; i++) {
			if (chips[i] != null) {
				Destroy(chips[i]);
			}
		}
		// Restored so the next fade starts fully opaque.
		alphaValue = 1;

		chips = new GameObject[10];
		chipValues = new int[10];
	}

	private void addChip(int valueToAdd) {
		GameObject chip = Instantiate(chipLink) as GameObject;
		Sprite chipSprite = null;
		// Only the five known chip values get a sprite; any other leaves it null.
		if (valueToAdd == 100) {
			chipSprite = chipLink100;
		}
        else if( valueToAdd == 25 ) {
            chipSprite = chipLink25;
        }
        else if( valueToAdd == 10 ) {
			chipSprite = chipLink10;
		}
		else if (valueToAdd == 5) {
			chipSprite = chipLink5;
		}
		else if (valueToAdd == 1) {
			chipSprite = chipLink1;
		}

		chip.GetComponent<SpriteRenderer>().sprite = chipSprite;

		// Set in first free spot.
		for (int i = 0; i < chips.Length; i++) {
			if (chips[i] == null) {
				chips[i] = chip;
				chipValues[i] = valueToAdd;

				// Calculate placement based on spot.
				if (!isVertical) {
					if (isSmall) {
						chip.transform.position = new Vector3( gameObject.transform.position.x - 0.25f + 0.075f * i, gameObject.transform.position.y, gameObject.transform.position.z );
					} else {
						chip.transform.position = new Vector3( gameObject.transform.position.x - 0.5f + 0.1f * i, gameObject.transform.position.y, gameObject.transform.position.z );
					}
				}
				else {
					if (isSmall) {
						chip.transform.position = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y - 0.2f + 0.075f * i, gameObject.transform.position.z );
					} else {
						chip.transform.position = new Vector3( gameObject.transform.position.x, gameObject.transform.position.y - 0.4f + 0.1f * i, gameObject.transform.position.z );
					}
				}
				// Only the first free slot is filled.
				break;
			}
		}
	}

	/// <summary>
	/// Raises the stake without touching cash or hasChanged.
	/// </summary>
	public void addValue(int valueToAdd) {
		value += valueToAdd;
	}

	public void mouseDown() {
		// A bet is allowed only with a chip value selected, the wheel idle, enough cash and earlier
		// bets settled.
		if (controller.markerValueChosen > 0 && 
			!controller.isSpinning &&
			controller.cashTotal >= controller.markerValueChosen &&
			controller.hasFinishedGoingThroughBets) {
			// Check if free spot.
			bool hasRoom = false;
			// Room is judged from the chip objects currently drawn.
			for (int i = 0; i < chips.Length; i++) {
				if (chips[i] == null) {
					hasRoom = true;
					break;
				}
			}
			if (!hasRoom) {
				controller.soundError.Play();
				return;
			}

			controller.soundLayChip.Play();
			// Cash is deducted by adding a negative amount before the stake grows; hasChanged
			// leaves the visual rebuild to Update.
			controller.addCash(-controller.markerValueChosen);
			addValue(controller.markerValueChosen);
			hasChanged = true;
		}
	}
}
