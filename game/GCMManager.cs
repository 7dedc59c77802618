/*
 * Keeps one persistent object that connects the Google Cloud Messaging plugin's static events to
 * the game backend. Awake keeps the first instance alive across scene loads and destroys any later
 * copy, while OnEnable and OnDisable attach and detach the handlers. Register asks the plugin to
 * register only when the notification setting is 1. The plugin then reports back: a registration
 * id goes to Backpacker.RegisterGcm, an unregistration success calls Backpacker.UnregisterGcm, and
 * failures and incoming notifications are only logged.
 */
using UnityEngine;
using System.Collections.Generic;
using Prime31;
using MiniJSON;
using System;

public class GCMManager : MonoBehaviour {
	public static string SenderId = "YOUR_GCM_SENDER_ID";
	
	#region singleton
	static GCMManager instance;
	public static GCMManager Instance {
		get {
			return instance;
		}
	}
	
	void Awake() {
		// Destroy takes effect at the end of the frame, so a duplicate still runs OnEnable and
		// briefly subscribes. Its OnDisable removes those handlers when it is destroyed.
		if (instance != null && instance != this) {
			Destroy(gameObject);
		} else {
        	instance = this;

			DontDestroyOnLoad(gameObject);
		}
	}
	#endregion

	void OnEnable() {
		GoogleCloudMessagingManager.notificationReceivedEvent += notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent += registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent += unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent += registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent += unregistrationSucceededEvent;
	}

	#region EASY NOTIFICATIONS
	static Action<bool> aff;
	static Action<bool> afg;
	#endregion

	public void Register() {
		if (BackpackerManager.GetNotificationSetting() == 1) {
			GoogleCloudMessaging.register(SenderId);
		}
	}

	/// <summary>
	/// The plugin events are static and outlive this object. Without these removals, a destroyed
	/// instance's handlers would stay attached and keep being called.
	/// </summary>
	void OnDisable() {
		// Remove all the event handlers
		GoogleCloudMessagingManager.notificationReceivedEvent -= notificationReceivedEvent;
		GoogleCloudMessagingManager.registrationSucceededEvent -= registrationSucceededEvent;
		GoogleCloudMessagingManager.unregistrationFailedEvent -= unregistrationFailedEvent;
		GoogleCloudMessagingManager.registrationFailedEvent -= registrationFailedEvent;
		GoogleCloudMessagingManager.unregistrationSucceededEvent -= unregistrationSucceededEvent;
	}
	
	
	void notificationReceivedEvent(Dictionary<string,object> dict) {
		Debug.Log("notificationReceivedEvent");
		Utils.logObject(dict);
	}
	
	
	void registrationSucceededEvent(string registrationId) {
		Debug.Log("registrationSucceededEvent: " + registrationId);

		Backpacker.RegisterGcm(registrationId, delegate (bool success) {
			Debug.Log("Registered gcm");
		});
	}
	
	
	void unregistrationFailedEvent(string error) {
		Debug.Log("unregistrationFailedEvent: " + error);
	}
	
	
	void registrationFailedEvent(string error) {
		Debug.Log("registrationFailedEvent: " + error);
	}
	
	
	void unregistrationSucceededEvent() {
		Debug.Log("UnregistrationSucceededEvent");

		Backpacker.UnregisterGcm(delegate (bool success) {
			Debug.Log("Unregister gcm");
		});
	}

	#region ApplicationFocus
	void OnApplicationFocus(bool focused) {
	}

	private void scheduleNotifications() {
	}
	#endregion
}
