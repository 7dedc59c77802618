/*
 * Forwards a click to its ticket item, which opens the priority upgrade popup.
 */
using UnityEngine;

public class TravelCenterItemPrioButtonScript : MonoBehaviour
{
	public TravelCenterItemScript TravelCenterItem;

	void Clicked() {
		TravelCenterItem.Upgrade();
	}
}
