// Stand-in for the Supersonic ads SDK: no video or offerwall is ever available; initialising rewarded video reports failure.
using System;
using System.Collections.Generic;
using UnityEngine;

public interface SupersonicIAgent
{
	void start();
	void onPause();
	void onResume();
	void shouldTrackNetworkState(bool track);
	void initRewardedVideo(string appKey, string userId);
	bool isRewardedVideoAvailable();
	void showRewardedVideo();
	void initOfferwall(string appKey, string userId);
	void showOfferwall();
}

public class Supersonic
{
	static readonly SupersonicIAgent agent = new NoAdsAgent();

	public static SupersonicIAgent Agent
	{
		get { return agent; }
	}

	class NoAdsAgent : SupersonicIAgent
	{
		public void start()
		{
		}

		public void onPause()
		{
		}

		public void onResume()
		{
		}

		public void shouldTrackNetworkState(bool track)
		{
		}

		public void initRewardedVideo(string appKey, string userId)
		{
			// Fires inside initRewardedVideo, so only handlers subscribed beforehand see it,
			// whereas the SDK reports later through its event object.
			SupersonicEvents.RaiseRewardedVideoInitFail(new SupersonicError(508, "No ads available"));
		}

		public bool isRewardedVideoAvailable()
		{
			return false;
		}

		public void showRewardedVideo()
		{
		}

		public void initOfferwall(string appKey, string userId)
		{
		}

		public void showOfferwall()
		{
		}
	}
}

public class SupersonicError
{
	readonly int code;
	readonly string description;

	public SupersonicError(int errorCode, string errorDescription)
	{
		code = errorCode;
		description = errorDescription;
	}

	public int getCode()
	{
		return code;
	}

	public string getDescription()
	{
		return description;
	}

	public override string ToString()
	{
		return code + " : " + description;
	}
}

public class SupersonicPlacement
{
}

public class SupersonicEvents : MonoBehaviour
{
	/// <summary>
	/// Only onRewardedVideoInitFailEvent can be raised here, through RaiseRewardedVideoInitFail;
	/// the SDK raises the others as ads load, open, reward and close.
	/// </summary>
	public static event Action onRewardedVideoInitSuccessEvent;
	public static event Action<SupersonicError> onRewardedVideoInitFailEvent;
	public static event Action onRewardedVideoAdOpenedEvent;
	public static event Action<SupersonicPlacement> onRewardedVideoAdRewardedEvent;
	public static event Action onRewardedVideoAdClosedEvent;
	public static event Action<bool> onVideoAvailabilityChangedEvent;
	public static event Action onVideoStartEvent;
	public static event Action onVideoEndEvent;
	public static event Action<Dictionary<string, object>> onOfferwallAdCreditedEvent;

	static SupersonicEvents()
	{
		EngineLoop.Resetting += () =>
		{
			onRewardedVideoInitSuccessEvent = null;
			onRewardedVideoInitFailEvent = null;
			onRewardedVideoAdOpenedEvent = null;
			onRewardedVideoAdRewardedEvent = null;
			onRewardedVideoAdClosedEvent = null;
			onVideoAvailabilityChangedEvent = null;
			onVideoStartEvent = null;
			onVideoEndEvent = null;
			onOfferwallAdCreditedEvent = null;
		};
	}

	internal static void RaiseRewardedVideoInitFail(SupersonicError error)
	{
		if (onRewardedVideoInitFailEvent != null)
		{
			onRewardedVideoInitFailEvent(error);
		}
	}
}
