using UnityEngine;

/// <summary>
/// A foundation pile that accepts cards of one set in ascending order from 1.
/// </summary>
public class KungenAce : MonoBehaviour {
	[HideInInspector]
	public KungenCard card;

	/// <summary>
	/// The card number this pile accepts next; it also sets the cash paid and the sort order.
	/// </summary>
	public int nextNumber=1;

	public string setName=string.Empty;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		//listen to mouse button clicks::
		if (Input.GetMouseButtonDown (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, float.PositiveInfinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
			}
		}else if (Input.GetMouseButtonUp (0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection (ray, float.PositiveInfinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				mouseUp();
			}
		}
	}

	/// <summary>
	/// On release over this pile, places the controller's activated card if its set and number fit.
	/// </summary>
	public void mouseUp()
	{
		GameObject go=GameObject.Find ("KungenHandler");
		KungenController kungenController=go.GetComponent<KungenController>();
		//if an activatedCard is ongoing, check if it has the data to be directly added to here.
		if (kungenController.activatedCard!=null){
			//data can only be added if there's no set yet OR the set is the same as the one to be added
			if (setName==string.Empty ||
			    setName==kungenController.activatedCard.set){

				//and if the nextNumber of the card's here are the correct ones.
				if (nextNumber==kungenController.activatedCard.number){
					//add it here, and register it here
					kungenController.activatedCard.transform.position=this.gameObject.transform.position;
					// The old spot is released before addCard sets cardSpotOld to this pile.
					kungenController.activatedCard.removeOldSpot();
					//set the card here to be newly added
					addCard(kungenController.activatedCard);
					//remove the references in the card, and moving the reference into here
					kungenController.activatedCard.removeOldReferences();
					//then let the card deActivate this whole process..
					kungenController.activatedCard.deActivate();
				}
			}
		}
	}
	
	/// <summary>
	/// Pays cash equal to the card number, e.g. placing card 3 adds 3 and moves nextNumber to 4.
	/// </summary>
	public void addCard(KungenCard addedCard)
	{
		//register this card in the ace
		this.card = addedCard;
		//get the Kungen Controller
		GameObject go=GameObject.Find ("KungenHandler");
		KungenController kungenController=go.GetComponent<KungenController>();
		//we want to add cash here
		kungenController.addCash (nextNumber);
		//and then increment the nextNumber
		this.nextNumber++;
		//and need to change the set to the same as the card's
		this.setName=card.set;
		//also need to move it to front
		card.GetComponent<Renderer>().sortingOrder=this.nextNumber;
		// Placed cards can no longer be picked up.
		card.isClickable=false;
		//finally, register the cardSpotOld to be this
		this.card.cardSpotOld=this.gameObject;

	}

	/// <summary>
	/// Highlights the top card, or the empty pile when no card is placed.
	/// </summary>
	public void colorize()
	{
		//colorize the card if there's a card
		if(card==null){
			gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 0, 1.0f);
		}else{
			card.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 0, 1.0f);
		}
	}
	public void deColorize()
	{
		//restore its color
		if(card==null){
			gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f);
		}else{
			card.gameObject.GetComponent<Renderer>().material.color = new Color(1, 1, 1, 1.0f);
		}
	}

	void OnTriggerEnter2D(Collider2D otherObj){

	}
	void OnTriggerExit2D(Collider2D otherObj){

	}
}
