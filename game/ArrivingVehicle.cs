/*
 * Forwards the vehicle's finished signal to its ArrivingToCity controller.
 */
using UnityEngine;
using MiniJSON;

public class ArrivingVehicle : MonoBehaviour {
	public ArrivingToCity ArrivingController;
	public void TransportationDone() {
		ArrivingController.TransportationDone ();
	}
}
