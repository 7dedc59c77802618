/*
 * An empty top-row slot: releasing the mouse over it moves the activated card into it if it is
 * free, and it tints yellow while a card overlaps it and it holds none. Occupancy is the card
 * field, which KungenCard sets on drops and clears through removeOldSpot.
 */
using UnityEngine;
using Prime31;

public class KungenEmpty : MonoBehaviour {

	public KungenCard card;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// A press over the slot has no effect; only a release does.
		if(Input.GetMouseButtonDown(0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
			}
		} else if (Input.GetMouseButtonUp(0)) {
			Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
			RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
			if (hit.collider != null && hit.collider.transform == this.transform) {
				mouseUp();
			}

		}
	}

	/// <summary>
	/// Only a free slot with an activated card acts; the card moves here, leaves its old spot and
	/// link below, records this slot, and deActivate refreshes all highlights.
	/// </summary>
	public void mouseUp() {
		GameObject KungenHandler = GameObject.Find ("KungenHandler");
		KungenController controller = KungenHandler.GetComponent<KungenController>();
		if (this.card == null && controller.activatedCard != null) {
			controller.activatedCard.transform.position = this.gameObject.transform.position;
			
			controller.activatedCard.removeOldSpot();
			controller.activatedCard.removeOldReferences();
			
			controller.activatedCard.cardSpotOld = this.gameObject;
			this.card = controller.activatedCard;

			controller.activatedCard.deActivate();
		}
	}

	/// <summary>
	/// Highlighting only applies while the slot holds no card.
	/// </summary>
	void OnTriggerEnter2D(Collider2D otherObj) {
		if (otherObj.gameObject.tag == "Card" && card == null) {
			GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
		}
	}
	
	void OnTriggerExit2D(Collider2D otherObj) {
		if (otherObj.gameObject.tag == "Card" && card == null) {
			GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
		}
	}
}
