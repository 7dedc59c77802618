/*
 * Shows a popup comparing the server's saved data with the device's data (location name and star
 * count) so the player can choose which to keep. Either choice plays the close animation and
 * passes the stored callback to Backpacker.ConnectToFacebook with the matching FbConnectType. The
 * popup destroys itself two seconds later.
 */
using UnityEngine;
using System.Collections;
using TMPro;
using System;
using System.Collections.Generic;

public class FacebookSelectSession : MonoBehaviour {
	
	public TextMeshPro ServerLocationName;
	public TextMeshPro ServerDate;
	public TextMeshPro ServerStars;
	
	public TextMeshPro DeviceLocationName;
	public TextMeshPro DeviceStars;
	
	private Action<bool> saveCallback;
	
	public static void Show(Action<bool> saveCallback, IDictionary serverUserObj) {
		GameObject clone = Instantiate(Resources.Load<GameObject>("GlobalResources/Facebook/FacebookSelectSession"));
		FacebookSelectSession script = clone.GetComponent<FacebookSelectSession>();
		script.SetData(saveCallback, serverUserObj);
	}
	
	public void SetData(Action<bool> saveCallback, IDictionary serverUserObj) {
		this.saveCallback = saveCallback;
		
		ServerLocationName.text = serverUserObj["location_name"] + string.Empty;
		ServerStars.text = serverUserObj["stars"] + string.Empty;
		// last_change_date must parse as a whole number of seconds; otherwise long.Parse throws
		// before the device fields are filled.
		ServerDate.text = timeFromUnixTimestamp(long.Parse(serverUserObj["last_change_date"] + string.Empty)).ToShortDateString();
		
		DeviceStars.text = serverUserObj["device_stars"] + string.Empty;
		DeviceLocationName.text = serverUserObj["device_location_name"] + string.Empty;
	}
	
	/// <summary>
	/// Adds seconds, converted to 100 ns ticks, to 1 January 1970. Example: 86400 becomes
	/// 864,000,000,000 ticks, giving 2 January 1970.
	/// </summary>
	private DateTime timeFromUnixTimestamp(long unixTimestamp) {
		// Unix timestamp is seconds past epoch
		DateTime dateTime = new DateTime(1970, 1, 1);
		
		// Ticks are 100 ns vs milliseconds
		long ticksSinceEpoch = unixTimestamp * 10000000;
		
		return new DateTime(dateTime.Ticks + ticksSinceEpoch);
	}
	
	public void KeepDeviceUser() {
		
		GetComponent<Animator>().SetBool ("close", true);
		
		Backpacker.ConnectToFacebook(saveCallback, FbConnectType.Device);
		// The delay lets the close animation play before destruction.
		StartCoroutine(slowDestroy());
	}
	
	public void KeepServerUser() {
		GetComponent<Animator>().SetBool ("close", true);
		
		Backpacker.ConnectToFacebook(saveCallback, FbConnectType.Server);
		StartCoroutine(slowDestroy());
	}
	
	IEnumerator slowDestroy() {
		yield return Yielders.Get(2);
		Destroy(gameObject);
	}
}
