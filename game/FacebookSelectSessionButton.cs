/*
 * On click, calls the linked popup's choice that matches ConnectType; any other value does
 * nothing.
 */
using UnityEngine;

public class FacebookSelectSessionButton : MonoBehaviour {
	
	public FbConnectType ConnectType;
	public FacebookSelectSession SelectSession;

	void Clicked () {
		if(ConnectType == FbConnectType.Server) {
			SelectSession.KeepServerUser();
		} else if(ConnectType == FbConnectType.Device) {
			SelectSession.KeepDeviceUser();
		}
	}
}
