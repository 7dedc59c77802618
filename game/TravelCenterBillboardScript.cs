/*
 * Holds one transport mode's TravelWay list and turns it into ticket objects. Rendering greys out
 * and disables the tab button for an empty list, or enables it otherwise; either way the button
 * then slides into place. Otherwise it clones TicketPrefab once per entry, 0.2 seconds apart. The
 * callback fires when rendering ends, which TravelCenter uses to chain the tabs. RefreshTravelWays
 * later updates the tickets made by the last render.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;

public class TravelCenterBillboardScript : MonoBehaviour {
	public TravelCenter TravelCenter;

	/// <summary>
	/// Vertical gap between tickets in local units: ticket i sits at the prefab's y plus i times
	/// this, e.g. i = 2 is 6.6 lower.
	/// </summary>
	public float ticketDiffY = -3.3f;

	public GameObject TicketPrefab;
	public GameObject BillboardButton;

	public Sprite ButtonActiveSprite;
	public Sprite ButtonInactiveSprite;

	/// <summary>
	/// The list is shared with TravelCenter, which updates its entries in place on refresh.
	/// </summary>
	private IList<TravelWay> travelWays;
	/// <summary>
	/// Starts out null and is only filled by rendering, so RefreshTravelWays needs a render to have
	/// begun first.
	/// </summary>
	private IList<TravelCenterItemScript> items;

	public void SetTravelWays(IList<TravelWay> travelWays, Action callback, bool render = true) {
		this.travelWays = travelWays;

		if(render) {
			StartCoroutine(renderTravelWays(callback));
		}
	}

	public void RefreshTravelWays() {
		foreach(TravelCenterItemScript item in items) {
			item.Refresh();
		}
	}

	private IEnumerator renderTravelWays(Action callback) {
		items = new List<TravelCenterItemScript>();
		
		if (travelWays.Count == 0) {
			BillboardButton.GetComponentInChildren<CircleCollider2D>().enabled = false;
			BillboardButton.GetComponentInChildren<SpriteRenderer>().sprite = ButtonInactiveSprite;
			gameObject.transform.localPosition = new Vector3(gameObject.transform.localPosition.x, gameObject.transform.localPosition.y, -100);
			StartCoroutine(showBillboardButton());
		}
		else {
			BillboardButton.GetComponentInChildren<CircleCollider2D>().enabled = true;
			BillboardButton.GetComponentInChildren<SpriteRenderer>().sprite = ButtonActiveSprite;
			StartCoroutine(showBillboardButton());

			int i = 0;

			foreach(TravelWay travelWay in travelWays) {
				yield return Yielders.Get(0.2f);
				
				GameObject ticket = (GameObject)GameObject.Instantiate(TicketPrefab);
				ticket.SetActive(true);
				ticket.GetComponent<TravelCenterItemScript>().TravelCenter = TravelCenter;
				ticket.GetComponent<TravelCenterItemScript>().SetTravelWay(travelWay, loadFlag: true);
				ticket.gameObject.name = "Ticket " + (i + 1);
				ticket.transform.parent = TicketPrefab.transform.parent;
				ticket.transform.localScale = TicketPrefab.transform.localScale;
				Vector3 position = TicketPrefab.transform.localPosition;
				position.y += i * ticketDiffY;
				ticket.transform.localPosition = position;
				
				items.Add(ticket.GetComponent<TravelCenterItemScript>());
				
				i++;
			}
		}

		// Called directly, so the callback must not be null when rendering; TravelCenter passes
		// null only with render false.
		callback();
	}

	/// <summary>
	/// After one second, slides the button to a local y of 0 over one more second. Each frame it
	/// lerps from the current position, so the motion eases out before the final snap.
	/// </summary>
	private IEnumerator showBillboardButton() {
		yield return Yielders.Get(1f);

		float startTime = Time.time;
		float animationTime = 1f;
		
		Vector3 toPosition = new Vector3(
			BillboardButton.transform.localPosition.x,
			0f,
			BillboardButton.transform.localPosition.z);
		
		while (Time.time < startTime + animationTime) {
			BillboardButton.transform.localPosition = Vector3.Lerp(BillboardButton.transform.localPosition, toPosition, (Time.time - startTime) / animationTime);
			
			yield return null;
		}
		
		BillboardButton.transform.localPosition = toPosition;
	}
}
