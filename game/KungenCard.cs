/*
 * Each card in the solitaire layout is handled here: its input, drag-and-drop, tap-to-activate and
 * its links to neighbouring cards. Every card polls the mouse in Update and routes presses, drags
 * and releases to mouseDown, mouseDrag and mouseUp, which forward to the topmost card of a short
 * run. Trigger callbacks record the slot or card under a dragged card in cardSpot, and mouseUp
 * drops the card there or snaps it back. A tap toggles the card as the controller's activatedCard,
 * and controller.updateAllCards then highlights targets and fills numberOfCardsAddable, which a
 * later release on a highlighted card uses to move a whole run.
 */
using UnityEngine;
using UnityEngine.UI;
using Prime31;

public class KungenCard : MonoBehaviour {

	// default class variables
	public int number;
	/// <summary>
	/// Suit name; setVariables derives color from it, and ace matching compares it with
	/// KungenAce.setName.
	/// </summary>
	public string set = string.Empty;
	[HideInInspector] public string color = string.Empty;
	public int sortingOrder = 1;

	/// <summary>
	/// Set when mouseDown picks this card up and cleared on release; while true, Update routes
	/// held-button frames to mouseDrag and releases to mouseUp.
	/// </summary>
	public bool isSelected;
	public bool isClickable = true;

	/// <summary>
	/// Drop target last recorded by the trigger callbacks, an empty slot, stack slot, ace or
	/// another card; mouseUp reads it and OnTriggerExit2D clears it when the card leaves that
	/// object.
	/// </summary>
	private GameObject cardSpot;
	/// <summary>
	/// Slot the card currently rests on; removeOldSpot frees it before the card moves elsewhere.
	/// </summary>
	public GameObject cardSpotOld;

	private Vector3 originalPosition;

	/// <summary>
	/// Seconds since the last press on this card; isDoubleClick stays true for 0.2 s after a press,
	/// so a second press inside that window sends the card to a matching ace.
	/// </summary>
	private float timePassed;
	private bool isDoubleClick = true;

	// sounds
	public AudioSource soundPutCard;

	// double link list
	public KungenCard cardAbove;
	/// <summary>
	/// cardAbove is the card lying on this one and cardBelow the one this lies on; both are null at
	/// the ends of a column.
	/// </summary>
	public KungenCard cardBelow;

	// define the right sizes for the cards
	[HideInInspector] public float cameraPositionX; 
	[HideInInspector] public float cameraPositionY; 
	[HideInInspector] public float cameraWidth;
	[HideInInspector] public float cameraHeight;

	public Vector3 touchPosOriginal;
	public bool isActivated;
	/// <summary>
	/// Frame counter behind the periodic collider switch in Update.
	/// </summary>
	private int countBeforeReset;
	/// <summary>
	/// Set by KungenController.updateAllCards to the length of the run that may be dropped on this
	/// card; above 0, mouseUp moves that run here instead of doing a normal drop.
	/// </summary>
	public int numberOfCardsAddable;

	private KungenController controller;

	// Use this for initialization
	void Start () {

		// get the defaults of size
		Camera cam = Camera.main;
		float height = 2f * cam.orthographicSize;
		float width = height * cam.aspect;

		// apply the defaults of size
		cameraHeight = height;
		cameraWidth = width;
		cameraPositionX = UnityEngine.Camera.main.transform.position.x;
		cameraPositionY = UnityEngine.Camera.main.transform.position.y;

		// get controller
		GameObject KungenHandler = GameObject.Find ("KungenHandler");
		// The controller is found by object name, so a scene needs an object called
		// "KungenHandler" carrying a KungenController.
		this.controller = KungenHandler.GetComponent<KungenController>();

	}

	public void setVariables(string setName, int numberName) {
		this.set = setName;
		this.number = numberName;

		if (this.set == "hearts" || this.set == "diamonds") {
			this.color = "red";
		} else {
			this.color = "black";
		}
	}

	// Update is called once per frame
	void Update () {

		timePassed += Time.deltaTime;
		// After 0.2 s without a new press the double-click window closes.
		if (timePassed >= 0.2f) {
			isDoubleClick = false;
		}

		// let's make these cards clickable again :-)
		countBeforeReset++;
		BoxCollider2D collider = this.gameObject.GetComponent<BoxCollider2D>();
		// The collider is a trigger on every frame except one frame in 1000 while the card is not
		// selected, when it briefly becomes solid and the count restarts.
		if (countBeforeReset >= (1000) && !isSelected) {
			collider.isTrigger = false;
			countBeforeReset = 0;
		} else {
			collider.isTrigger = true;
		}

		// Every card runs this, but only the card under the pointer reacts to the press; a release
		// reaches every selected card and every non-clickable one.
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				mouseDown(0);
			}
		} else if (Input.GetMouseButton(0) && isSelected) {
			mouseDrag(0);
		} else if (Input.GetMouseButtonUp(0)) {
			if (isSelected || !isClickable) {
				mouseUp(0);
			}
		}

	}
	
	/// <summary>
	/// A press on a buried card is passed up through cardAbove; recursiveCount goes 1, 2, 3 along
	/// the way, so only a card with at most two cards above it reaches the top card, and with three
	/// or more above nothing is picked up.
	/// </summary>
	public void mouseDown(int recursiveCount) {
		if (!isClickable) return;

		if (this.cardAbove != null) {
			recursiveCount++;

			if (recursiveCount <= 2) {
				this.cardAbove.mouseDown(recursiveCount);
			}
		} else {
			// A second press within 0.2 s sends the top card to the first ace whose nextNumber
			// equals this number and whose setName is empty or this suit.
			if (isDoubleClick) {
				GameObject[] aceCards = GameObject.FindGameObjectsWithTag("AceCard");
				foreach (GameObject go in aceCards) {
					KungenAce ace = go.GetComponent<KungenAce>();
					if (ace.nextNumber == number) {
						if (ace.setName == string.Empty || ace.setName == set) {
							removeOldSpot();
							ace.addCard(this);
							isSelected = false;
							base.gameObject.transform.position = ace.gameObject.transform.position;
							if (cardBelow != null) {
								cardBelow.cardAbove = null;
							}
							deActivate();
							cardSpotOld = null;
							soundPutCard.Play ();

							return;
						}
					}
				}
			}

			// Pressing records the start point in world space, from the first touch if any, else
			// the mouse; drag and release compare against it to tell taps from moves.
			touchPosOriginal = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
			timePassed = 0;
			isDoubleClick = true;
			isSelected = true;
			// With no activated card the card is raised to order 100 to draw above the rest; the
			// saved order is restored on release.
			if (controller.activatedCard == null) {
				sortingOrder = GetComponent<Renderer>().sortingOrder;
				GetComponent<Renderer>().sortingOrder = 100;
			}

			originalPosition = this.transform.position; 
		}
	}
	
	public void mouseDrag(int recursiveCount) {
		if (!isClickable) return;

		if (this.cardAbove != null) {
			recursiveCount++;

			if (recursiveCount <= 2) {
				this.cardAbove.mouseDrag(recursiveCount);
			}
		} else {

			Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);

			float currentDistance = 0.01f;
			// Moves of 0.01 or less on both axes are ignored, so a tap does not start a drag or
			// clear the activation.
			if (Mathf.Abs(touchPosOriginal.x - touchPos.x) <= currentDistance && Mathf.Abs(touchPosOriginal.y - touchPos.y) <= currentDistance) {
				return;
			}

			// Dragging cancels any activation, this card's too, before the card follows the
			// pointer in x and y with z kept.
			if (controller.activatedCard != null) {
				controller.activatedCard.deActivate();
			}

			this.deActivate();

			Vector3 pos = gameObject.transform.position;
			pos.x = touchPos.x;
			pos.y = touchPos.y;
			gameObject.transform.position = pos;
		}
	}

	/// <summary>
	/// Clears only the link the card below holds to this card; this card's own cardBelow is left as
	/// it is.
	/// </summary>
	public void removeOldReferences() {
		if (cardBelow != null) {
			cardBelow.cardAbove = null;
		}
	}

	/// <summary>
	/// Frees an empty or stack slot recorded in cardSpotOld; cardSpotOld itself is not reset here.
	/// </summary>
	public void removeOldSpot() {
		if (cardSpotOld != null) {
			KungenEmpty oldEmptyCard = cardSpotOld.GetComponent<KungenEmpty>();
			if (oldEmptyCard != null) {
				oldEmptyCard.card = null;
			}
			KungenStack oldStackCard = cardSpotOld.GetComponent<KungenStack>();
			if (oldStackCard != null) {
				oldStackCard.card = null;
			}
		}
	}

	public void mouseUp(int recursiveCount) {
		// A non-clickable card only passes a release made over itself on to the ace it rests on,
		// if cardSpotOld is an ace.
		if (!isClickable) {
			if (cardSpotOld != null) {
				KungenAce oldAce = cardSpotOld.GetComponent<KungenAce>();
				if (oldAce != null) {
					Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
					RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
					if (hit.collider != null && hit.collider.transform == this.transform) {
						oldAce.mouseUp();
					}
				}
			}

			return;
		}
		// Only a top card handles a release.
		if (this.cardAbove != null) {
			return;
		}

		// Run drop onto this highlighted card; e.g. activated 5 red on 6 black, this card 7 red:
		// updateAllCards set 2, the first pass puts the 6 at one margin below this card and links
		// it, then the 5 goes two margins below, with sorting orders one and two above this card.
		if (numberOfCardsAddable > 0) {
			int count = 1;
			// i counts down from the run length. Each pass walks (i - 1) steps down from the
			// activated card, so the deepest card is placed first, directly on this card. Example
			// with 3: the first pass walks 2 steps down and sits at offset 1; the last pass is the
			// activated card itself, at offset 3.
			for (int i = numberOfCardsAddable; i >= 1; i--) {
				KungenCard newCard = controller.activatedCard;
				for (int x = 1; x < i; x++) {
					newCard = newCard.cardBelow;
				}

				if (i == numberOfCardsAddable) {
					newCard.removeOldSpot();
					newCard.cardSpotOld = gameObject;
					newCard.removeOldReferences();

					// set empty
					newCard.cardBelow = this;
					this.cardAbove = newCard;
				}
				if (i == 0) {
					newCard.isSelected = false;
				}

				newCard.transform.position = new Vector3(transform.position.x, 
				                                         transform.position.y - (cameraHeight * (controller.yMarginDistance * count)),
				                                         transform.position.z );
				
				// create rendering card effect
				newCard.gameObject.GetComponent<Renderer>().sortingOrder = gameObject.GetComponent<Renderer>().sortingOrder + count;
				
				count++;
			}


			// Deactivating calls updateAllCards with no activated card, which puts
			// numberOfCardsAddable of every card back to 0.
			if (controller.activatedCard != null) {
				isSelected = false;
				controller.activatedCard.deActivate();
			}
			soundPutCard.Play ();

			return;
			
		}
		
		// Normal release: drop, snap back, or toggle activation.
		isSelected = false;
		GetComponent<Renderer>().sortingOrder = sortingOrder;
		
		Vector3 touchPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
		
		float currentDistance = 0.05f;
		// A drop needs a recorded cardSpot and a move of more than 0.05 on either axis; otherwise
		// the card returns to where the press began.
		if (cardSpot != null && 
		    (Mathf.Abs(touchPosOriginal.x - touchPos.x) > currentDistance || Mathf.Abs(touchPosOriginal.y - touchPos.y) > currentDistance)) {
			cardSpot.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			this.transform.position = cardSpot.transform.position;

			// remove from old spot
			removeOldSpot();

			// set new
			KungenEmpty emptyCard = cardSpot.GetComponent<KungenEmpty>();
			if (emptyCard != null) {
				emptyCard.card = this;
			}
			KungenStack stackCard = cardSpot.GetComponent<KungenStack>();
			if (stackCard != null) {
				stackCard.card = this;
			}
			KungenAce ace = cardSpot.gameObject.GetComponent<KungenAce>();
			if (ace != null) {
				ace.card = this;
				ace.addCard(this);

			}

			// remove old reference
			if (cardBelow != null) {
				cardBelow.cardAbove = null;
				cardBelow = null;
			}

			// support for double link list
			KungenCard belowCard = cardSpot.GetComponent<KungenCard>();
			// Dropped on another card: both links are set, the card sits one margin lower than the
			// card below and draws one order above it.
			if (belowCard != null) {
				belowCard.cardAbove = this;
				cardBelow = belowCard;

				// stack it underneath
				GameObject KungenHandler = GameObject.Find ("KungenHandler");
				KungenController controller = KungenHandler.GetComponent<KungenController>();
				this.transform.position = new Vector3(transform.position.x, 
				                                      transform.position.y - (cameraHeight * controller.yMarginDistance),
				                                      transform.position.z );

				// create rendering card effect
				GetComponent<Renderer>().sortingOrder = belowCard.gameObject.GetComponent<Renderer>().sortingOrder + 1;
			}

			soundPutCard.Play ();

			// set new cardspot
			cardSpotOld = cardSpot;

		} else {
			// A release within 0.05 of the press on both axes counts as a tap and flips
			// activation: if this card was active, isActivated becomes false first, so the
			// deActivate call on it does nothing and the else branch clears the controller; if
			// another card was active, that card is deactivated and this one becomes
			// activatedCard.
			this.transform.position = originalPosition;

			touchPos = Camera.main.ScreenToWorldPoint(Input.touchCount > 0 ? (Vector3)Input.touches[0].position : Input.mousePosition);
			if (Mathf.Abs(touchPosOriginal.x - touchPos.x) <= currentDistance && Mathf.Abs(touchPosOriginal.y - touchPos.y) <= currentDistance) {
				isActivated = !isActivated;

				GameObject KungenHandler = GameObject.Find ("KungenHandler");
				KungenController controller = KungenHandler.GetComponent<KungenController>();

				if (controller.activatedCard != null) {
					controller.activatedCard.deActivate();
				}

				if (isActivated) {
					GetComponent<Renderer>().material.color = new Color(1f, 0.5f, 1f, 1f);
					controller.activatedCard = this;
				} else {
					GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
					controller.activatedCard = null;
				}

				controller.updateAllCards();

			}
		}
	}

	/// <summary>
	/// Does nothing unless this card is active; otherwise clears the tint and the controller's
	/// activatedCard and refreshes every highlight.
	/// </summary>
	public void deActivate() {
		if (isActivated) {
			isActivated = false;
			GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			GameObject KungenHandler = GameObject.Find ("KungenHandler");
			KungenController controller = KungenHandler.GetComponent<KungenController>();
			controller.activatedCard = null;
			controller.updateAllCards();
		}
	}

	/// <summary>
	/// A free empty or stack slot, an ace whose nextNumber and suit accept this card, or a top card
	/// one higher of the other color becomes the drop target; the last needs this card selected and
	/// is tinted yellow.
	/// </summary>
	void OnTriggerEnter2D(Collider2D otherObj) {

		if (otherObj.gameObject.tag == "EmptyCard") {
			KungenEmpty emptyCard = otherObj.gameObject.GetComponent<KungenEmpty>();
			if (emptyCard.card == null) {
				cardSpot = otherObj.gameObject;
			}
		} else if (otherObj.gameObject.tag == "StackCard") {
			KungenStack stackCard = otherObj.gameObject.GetComponent<KungenStack>();
			if (stackCard.card == null) {
				cardSpot = otherObj.gameObject;
			}
		} else if (otherObj.gameObject.tag == "AceCard") {
			KungenAce aceCard = otherObj.gameObject.GetComponent<KungenAce>();
			if (aceCard.nextNumber == number) {
				if (aceCard.setName == string.Empty || aceCard.setName == set) {
					cardSpot = otherObj.gameObject;
					aceCard.colorize();
				}
			}
		} else if (otherObj.gameObject.tag == "Card") {
			KungenCard otherCard = otherObj.gameObject.GetComponent<KungenCard>();
			if (otherCard.number == number + 1 && otherCard.color != color && isSelected && otherCard.cardAbove == null) {
				cardSpot = otherObj.gameObject;
				otherObj.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
			}
		}
	}

	/// <summary>
	/// While overlapping, an empty slot stays yellow and remains the target if it is free or
	/// already holds this card, and a matching ace is re-highlighted every frame.
	/// </summary>
	void OnTriggerStay2D(Collider2D otherObj) {
		if (otherObj.gameObject.tag == "EmptyCard") {
			otherObj.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);

			KungenEmpty emptyCard = otherObj.gameObject.GetComponent<KungenEmpty>();
			if (emptyCard.card == null || emptyCard.card == this) {
				cardSpot = otherObj.gameObject;
			}
		} else if (otherObj.gameObject.tag == "AceCard") {
			KungenAce aceCard = otherObj.gameObject.GetComponent<KungenAce>();
			if (aceCard.nextNumber == number) {
				if (aceCard.setName == string.Empty || aceCard.setName == set) {
					cardSpot = otherObj.gameObject;
					aceCard.colorize();
				}
			}
		}
	}

	/// <summary>
	/// On leaving, the matching target is forgotten and its highlight removed; aces and cards are
	/// only handled when they would have accepted this card.
	/// </summary>
	void OnTriggerExit2D(Collider2D otherObj) {
		if (otherObj.gameObject.tag == "EmptyCard") {
			otherObj.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			if (otherObj.gameObject == cardSpot) {
				cardSpot = null;
			}
		} else if (otherObj.gameObject.tag == "StackCard") {
			otherObj.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			if (otherObj.gameObject == cardSpot) {
				cardSpot = null;
			}
		} else if (otherObj.gameObject.tag == "AceCard") {			
			KungenAce aceCard = otherObj.gameObject.GetComponent<KungenAce>();

			if (aceCard.nextNumber == number) {
				if (otherObj.gameObject == cardSpot) {
					cardSpot = null;
				}

				aceCard.deColorize();
			}

		} else if (otherObj.gameObject.tag == "Card") {
			KungenCard otherCard = otherObj.gameObject.GetComponent<KungenCard>();
			if (otherCard.number == number + 1 && otherCard.color != color) {
				if (otherObj.gameObject == cardSpot) {
					cardSpot = null;
				}
				otherObj.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			}
		}
	}

}
