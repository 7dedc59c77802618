/*
 * Forwards a click on this object to the priority-purchase popup's PurchasePrio request.
 */
using UnityEngine;

public class DeparturePurchasePrioButtonScript : MonoBehaviour {

	public DeparturePurchasePrioScript PurchasePrio;

	void Clicked() {
		PurchasePrio.PurchasePrio();
	}

}
