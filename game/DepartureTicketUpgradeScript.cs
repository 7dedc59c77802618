/*
 * Opens the priority-purchase popup in its reduced city-view scale when this object is clicked.
 */
using UnityEngine;

public class DepartureTicketUpgradeScript : MonoBehaviour {

	public DepartureSystemScript DepartureSystem;

	void Clicked() {
		DepartureSystem.ShowPurchasePrio(true);
	}

}
