// Stand-in for the Prime31 plug-ins (Flurry analytics, Google Cloud Messaging, Utils): analytics are dropped, push registration answers at once with a made-up token.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Prime31
{
	public static class FlurryAnalytics
	{
		public static void startSession(string apiKey)
		{
		}

		public static void logEvent(string eventName, bool isTimed = false)
		{
		}

		public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
		{
		}
	}

	public static class GoogleCloudMessaging
	{
		public static void register(string gcmSenderId)
		{
			// Raised inside register(), so only handlers subscribed beforehand see it; the real
			// plug-in answers later through its manager object.
			GoogleCloudMessagingManager.RaiseRegistrationSucceeded("stand-in-token-" + gcmSenderId);
		}
	}

	public class GoogleCloudMessagingManager : MonoBehaviour
	{
		public static event Action<Dictionary<string, object>> notificationReceivedEvent;
		public static event Action<string> registrationSucceededEvent;
		public static event Action<string> registrationFailedEvent;
		public static event Action<string> unregistrationFailedEvent;
		public static event Action unregistrationSucceededEvent;

		internal static void RaiseRegistrationSucceeded(string registrationId)
		{
			if (registrationSucceededEvent != null)
			{
				registrationSucceededEvent(registrationId);
			}
		}

		static GoogleCloudMessagingManager()
		{
			EngineLoop.Resetting += () =>
			{
				notificationReceivedEvent = null;
				registrationSucceededEvent = null;
				registrationFailedEvent = null;
				unregistrationFailedEvent = null;
				unregistrationSucceededEvent = null;
			};
		}
	}

	public static class Utils
	{
		public static void logObject(object obj)
		{
			Debug.Log(MiniJSON.Json.Serialize(obj));
		}
	}
}
