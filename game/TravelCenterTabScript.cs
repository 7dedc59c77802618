/*
 * Lays out one transport type's routes as ticket cards in a two-column grid and toggles the tab.
 * An empty list deactivates the tab through its PopUpTabScript. Otherwise each route gets a card
 * instance bound to the travel center, parented to content, and placed by its index.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TravelCenterTabScript : MonoBehaviour {
	public TravelCenterScript TravelCenter;
	public GameObject content;
	public string travelType;
	private IList<TravelWay> travelWays;
	public GameObject TicketPrefab;
	public float ticketDiffX = 8.33f;
	public float ticketDiffY = -3.3f;

	// Use this for initialization
	void Start () {

	}
	
	// Update is called once per frame
	void Update () {
	
	}

	public void SetTravelWays(IList<TravelWay> travelWays) {
		this.travelWays = travelWays;
		renderTravelWays();
	}

	private void renderTravelWays() {
		if (travelWays.Count == 0) {
			GetComponent<PopUpTabScript>().SetTabActive(false);
		} else {
			int i = 0;
			foreach (TravelWay t in travelWays) {
				GameObject item = Instantiate(TicketPrefab) as GameObject;
				item.GetComponent<TravelCenterPopUpTicket>().TravelCenter = TravelCenter;
				item.GetComponent<TravelCenterPopUpTicket>().SetTravelWay(t);
				item.gameObject.name = "Ticket " + (i + 1);
				item.transform.parent = content.transform;
				// Setting the parent keeps the world scale, so the local scale is reset to the
				// prefab's.
				item.transform.localScale = TicketPrefab.transform.localScale;
				// Even indexes go to x 0 and odd ones to ticketDiffX. Indexes 0 and 1 sit at y 0,
				// and every index from 2 on sits at ticketDiffY. For example, i = 3 gives x 8.33
				// and y -3.3 with the default values. A z of -0.1 draws the cards in front.
				Vector3 pos = new Vector3(0, 0, -.1f);
				pos.x = (i % 2 == 0) ? 0 : ticketDiffX;
				pos.y = (i >= 2) ? ticketDiffY : 0;
				item.transform.localPosition = pos;
				i++;
			}
			GetComponent<PopUpTabScript>().SetTabActive(true);
		}
	}
}
