/*
 * Sets up the solitaire table and recomputes move highlights. Start deals sprites from Resources
 * into eight columns, creating the slot row, stack slots and linked KungenCard chains.
 * updateAllCards, called by cards on activation changes, counts free empty and stack slots to
 * bound how long a run may move, then tints aces, slots and cards that accept the activated card
 * and sets their numberOfCardsAddable. A cash counter with sounds and a few coroutines complete
 * it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Prime31;

public class KungenController : MonoBehaviour {

	// general
	[HideInInspector] public bool mayClick = true;
	/// <summary>
	/// When false, Start shuffles the sprites before dealing; when true, sprites are dealt in load
	/// order and each column gets at most six cards.
	/// </summary>
	private bool isDebugMode = true;

	// texts
	public GUIText cashText;
	private int currentCash;

	// sounds
	public AudioSource soundCash;
	public AudioSource soundError;
	public AudioSource soundSucccess;
	public AudioSource soundShuffleCards;
	public AudioSource soundPutCard;
	
	// init cards
	public GameObject cardLink;
	public GameObject cardEmpty;
	public GameObject cardAce;
	public GameObject cardStack;

	float currentTime;

	int[] keys;

	// define the right sizes for the cards
	[HideInInspector] public float cameraPositionX; 
	[HideInInspector] public float cameraPositionY; 
	[HideInInspector] public float cameraWidth;
	[HideInInspector] public float cameraHeight;
	private bool isFadingOut;

	/// <summary>
	/// Vertical step between stacked cards as a fraction of camera height.
	/// </summary>
	[HideInInspector] public float yMarginDistance = 0.05f;

	[HideInInspector] public ScrambleArea lastSelectedArea;
	
	/// <summary>
	/// The one card currently chosen by a tap; null when none is.
	/// </summary>
	public KungenCard activatedCard;
	public KungenCard activatedCardOld;

	void Awake () {
	}

	// Use this for initialization
	void Start () {
		Player.isLoadingNewSceneASync = false;
		this.soundShuffleCards.Play ();

		Camera cam = Camera.main;
		float height = 2f * cam.orthographicSize;
		float width = height * cam.aspect;
		this.cameraHeight = height;
		this.cameraWidth = width;
		this.cameraPositionX = UnityEngine.Camera.main.transform.position.x;
		this.cameraPositionY = UnityEngine.Camera.main.transform.position.y;

		// Text shows "$" and the count, placed at bottom centre with x 0.5 and y 0.075.
		this.cashText = (GUIText)Instantiate (this.cashText);
		this.cashText.text = "$" + this.currentCash;
		this.cashText.transform.position = new Vector3(0.5f, 0.075f, 0f);
		
		// deal cards
		Sprite[] cards = Resources.LoadAll<Sprite>("GlobalResources/KungenGame/");
		if (!isDebugMode) {
			this.reshuffle(cards);
		}

		// Dealing needs at least as many sprites as dealt cards, since each dealt card takes the
		// next one in order.
		int[] cardPile = new int[]{7, 7, 7, 7, 6, 6 , 6, 6};
		int indexCards = 0;
		for (int i = 0; i < cardPile.Length; i++) {
			// Column x spreads eight columns an eighth of the screen width apart around the
			// camera; i = 0 gives -0.4375 of the width and i = 7 gives +0.4375.
			int lengthPile = cardPile[i];

			// deal card for empty
			float width_deal = this.cameraPositionX + cameraWidth*((i - 3.5f)*0.125f);
			GameObject temp_new_empty;
			// The top row has empty slots over columns 0 to 3 and aces over columns 4 to 7.
			if (i < 4) {
				temp_new_empty = (GameObject)Instantiate (cardEmpty);
			} else {
				temp_new_empty = (GameObject)Instantiate (cardAce);
			}
			temp_new_empty.transform.position = new Vector3(width_deal, this.cameraPositionY + cameraHeight*(0.39f), 0.0f);
			
			KungenCard currentCard = null;
			for (int j = 0; j < lengthPile; j++) {
				
				// Column 0 skips its last two places, so it gets 5 cards.
				if (i == 0 && j >= lengthPile-2) {
					continue;
				}
				
				GameObject temp_new_deal = (GameObject)Instantiate (cardLink);
				// Each column gets a stack slot under its first card; columns 6 and 7 keep an
				// empty stack slot and are left without cards.
				if (j == 0) {
					GameObject temp_new_stack = (GameObject)Instantiate (cardStack);
					temp_new_stack.transform.position = new Vector3(width_deal, this.cameraPositionY + cameraHeight*(0.185f - (this.yMarginDistance * j)), 0.0f);
					
					KungenCard firstCard = temp_new_deal.GetComponent<KungenCard>();
					KungenStack stack = temp_new_stack.GetComponent<KungenStack>();
					stack.card = firstCard;
					firstCard.cardSpotOld = stack.gameObject;
					
					if ((i == 0 && j >= lengthPile-2) || i >= 6) {
						stack.card = null;
						break;
					}
				}

				// Debug mode caps every column at six cards, indices 0 to 5.
				if (this.isDebugMode) {
					if (i < 4) {
						if (j > 5) continue;
					} else {
						if (j > 5) continue;
					}
				}

				SpriteRenderer sprite = temp_new_deal.GetComponent<SpriteRenderer>();
				sprite.sprite = cards[indexCards++];

				// get value of sprite name
				int dividerPosition = sprite.sprite.name.IndexOf("_");
				// The sprite name is split at the first "_": "hearts_12" gives set "hearts" and
				// number 12; a name without "_" makes Substring throw.
				string setName = sprite.sprite.name.Substring(0, dividerPosition);
				string numberString = sprite.sprite.name.Substring(dividerPosition+1);
				int number = Int32.Parse(numberString);

				KungenCard card = temp_new_deal.GetComponent<KungenCard>();
				card.setVariables(setName, number);
				
				// apply position
				temp_new_deal.transform.position = new Vector3(width_deal, this.cameraPositionY + cameraHeight*((0.185f) - (this.yMarginDistance * j)), 0.0f);
				
				// render other cards okay ( background shizzle )
				sprite.sortingOrder = j;
				// Deeper cards get higher sorting orders, so each card draws over the one it lies
				// on.
				card.sortingOrder = j;
				
				// create double link list
				if (currentCard != null) {
					// Each new card is linked on top of the previous card of the same column.
					currentCard.cardAbove = card;
					card.cardBelow = currentCard;
				}
				
				// set current
				currentCard = card;
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	}

	/// <summary>
	/// With no activated card every highlight is cleared and numberOfCardsAddable is reset to 0;
	/// otherwise targets for the activated card are tinted, and numberOfCardsAddable is only ever
	/// raised here.
	/// </summary>
	public void updateAllCards() {

		int availableEmptyPlaces = 0;
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("AceCard")) {
			KungenAce ace = go.GetComponent<KungenAce>();
			if (this.activatedCard == null) {
				ace.deColorize();
			} else {
				if (ace.nextNumber == this.activatedCard.number) {
					if (ace.setName == string.Empty || ace.setName == this.activatedCard.set) {
						ace.colorize();

					}
				}
			}
		}

		// update all empty cards
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("EmptyCard")) {
			KungenEmpty empty = go.GetComponent<KungenEmpty>();

			if (empty.card == null) {
				availableEmptyPlaces++;
			}

			if (this.activatedCard == null) {
				go.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			} else {
				if (empty.card == null) {
					go.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
				}
			}
		}

		// update all stacks
		int maxMove = availableEmptyPlaces;
		// maxMove starts at the number of free empty slots and grows by free + 1 for each empty
		// stack slot met; with 1 free slot the first empty stack gives 3.
		foreach(GameObject go in GameObject.FindGameObjectsWithTag("StackCard")) {
			KungenStack stack = go.GetComponent<KungenStack>();

			if (stack.card == null) {
				maxMove += availableEmptyPlaces + 1;

				if (this.activatedCard != null) {
					int count = 1;
					KungenCard currentCard = this.activatedCard;
					// Walking down from the activated card while each next card is one higher and
					// of the other color; with maxMove 3 over 5 red, 6 black, 7 red, 8 black, the
					// counts reach 1, 2, 3 giving 2, 3, 4, and count 4 stops the walk, leaving 4.
					while (count <= 13) {
						KungenCard cardBelow = null;
						
						if (currentCard.cardBelow != null) {
							cardBelow = currentCard.cardBelow;
							if (cardBelow.number == (currentCard.number + 1) && cardBelow.color != currentCard.color) {
								
								// okay then lets check if its possible and pointless to drag this stack
								if (maxMove >= count) {
									stack.numberOfCardsAddable = (count)+1;
									print(cardBelow.number + ", " + cardBelow.color + " ," + cardBelow.set);
									print ("Max num stack: " + stack.numberOfCardsAddable + " Count: " + count);
								} else {
									break;
								}
							} else {
								break;
							}
						} else {
							break;
						}
						
						currentCard = cardBelow;
						count++;
					}
				}			
			}

			if (this.activatedCard == null) {
				go.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
			} else {
				if (stack.card == null) {
					go.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
				} 
			}
		}

		// update all cards
		foreach (GameObject go in GameObject.FindGameObjectsWithTag("Card")) {
			KungenCard card = go.GetComponent<KungenCard>();

			if (this.activatedCard == null) {
				go.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
				card.numberOfCardsAddable = 0;
			} else {
				// A top card one higher and of the other color can take the activated card alone.
				if (card.cardAbove == null && card.number == (this.activatedCard.number + 1) && card.color != this.activatedCard.color) {
					go.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
					card.numberOfCardsAddable = 1;
				}

				// please check the card line as well
				if (card.cardAbove == null && this.activatedCard != card) {
					// The activated card's run is walked down until a card fits onto this card;
					// e.g. 5 red on 6 black, target 7 red: at count 1 the 6 fits, so 2 cards may
					// move, provided maxMove is at least 1.
					int count = 1;
					KungenCard currentCard = this.activatedCard;
					while (count <= 13) {
						KungenCard cardBelow = null;

						if (currentCard.cardBelow != null) {
							cardBelow = currentCard.cardBelow;
							if (cardBelow.number == (currentCard.number + 1) && cardBelow.color != currentCard.color) {

								// okay then lets check if its possible and pointless to drag this stack
								if (cardBelow.number == (card.number - 1) && cardBelow.color != card.color && maxMove >= count) {
									card.gameObject.GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
									card.numberOfCardsAddable = (count)+1;
									print(cardBelow.number + ", " + cardBelow.color + " ," + cardBelow.set);
									print ("Max move: " + maxMove + " Count: " + count);
									break;
								}
							} else {
								break;
							}
						} else {
							break;
						}

						currentCard = cardBelow;
						count++;
					}
				}			
			}

		}
	}

	/// <summary>
	/// After a 1.75 s delay, a local alpha falls from 1 at one unit per second; clearing
	/// isFadingOut ends the loop early.
	/// </summary>
	IEnumerator fadeOut(){

		this.isFadingOut = true;

		// animation delay
		yield return Yielders.Get(1.75f);
		
		// animating
		float alphaValue = 1.0f;
		while(alphaValue > 0.0f){
			
			// stop corutine if you have to
			if (!this.isFadingOut){
				break;
			}
			
			/** animating **/
			alphaValue -= (1.0f * Time.deltaTime);
			
			yield return null;
		}
		
		this.isFadingOut = false;
	}
	
	/// <summary>
	/// Null or empty gives an empty string; "hEARTS" gives "Hearts".
	/// </summary>
	string toLowerAndFirstUpper(string s) {
		if (string.IsNullOrEmpty(s))
			return string.Empty;
		return char.ToUpper(s[0]) + s.Substring(1).ToLower();
	}

	/// <summary>
	/// Re-enables clicks 2.5 s after being started.
	/// </summary>
	IEnumerator restartGame() {
		yield return Yielders.Get(2.5f);
		this.mayClick = true;
	}

	void OnGUI() {
	}
	
	public void addCash(int cash) {

		this.currentCash += cash;
		this.cashText.text = "$" + this.currentCash;

		// Positive amounts play the cash sound; zero or negative ones play the error sound.
		if (cash > 0) {
			this.soundCash.Play ();
		} else {
			this.soundError.Play ();
		}
	}

	
	/// <summary>
	/// Each position t swaps with a random index from t to the end, since the integer Range
	/// excludes its maximum.
	/// </summary>
	void reshuffle(Sprite[] strings) {
		for (int t = 0; t < strings.Length; t++) {
			Sprite tmp = strings[t];
			int r = UnityEngine.Random.Range(t, strings.Length);
			strings[t] = strings[r];
			strings[r] = tmp;
		}
	}
	
}
