// Stand-in for Facebook Audience Network: no ad ever fills; LoadAd reports the error through the failure callback.
using UnityEngine;

namespace AudienceNetwork
{
	public delegate void FBInterstitialAdBridgeCallback();
	public delegate void FBInterstitialAdBridgeErrorCallback(string error);
	public delegate void FBNativeAdBridgeCallback();
	public delegate void FBNativeAdBridgeErrorCallback(string error);

	public class InterstitialAd
	{
		public InterstitialAd(string placementId)
		{
		}

		public FBInterstitialAdBridgeCallback InterstitialAdDidLoad { get; set; }
		public FBInterstitialAdBridgeErrorCallback InterstitialAdDidFailWithError { get; set; }
		public FBInterstitialAdBridgeCallback InterstitialAdDidClose { get; set; }

		public void Register(GameObject gameObject)
		{
		}

		public void LoadAd()
		{
			if (InterstitialAdDidFailWithError != null)
			{
				InterstitialAdDidFailWithError("No fill");
			}
		}

		/// <summary>
		/// Always false, since no ad ever loads here; the SDK returns true when it shows a loaded
		/// ad.
		/// </summary>
		public bool Show()
		{
			return false;
		}
	}

	public class NativeAd
	{
		public NativeAd(string placementId)
		{
		}

		public string Title
		{
			get { return null; }
		}

		public string Subtitle
		{
			get { return null; }
		}

		public string Body
		{
			get { return null; }
		}

		public string CallToAction
		{
			get { return null; }
		}

		public string CoverImageURL
		{
			get { return null; }
		}

		public FBNativeAdBridgeCallback NativeAdDidLoad { get; set; }
		public FBNativeAdBridgeErrorCallback NativeAdDidFailWithError { get; set; }
		public FBNativeAdBridgeCallback NativeAdWillLogImpression { get; set; }
		public FBNativeAdBridgeCallback NativeAdDidClick { get; set; }

		public void RegisterGameObjectForImpression(GameObject gameObject, Collider[] clickableColliders, Camera camera = null)
		{
		}

		public void LoadAd()
		{
			if (NativeAdDidFailWithError != null)
			{
				NativeAdDidFailWithError("No fill");
			}
		}

		public void ExternalLogImpression()
		{
		}

		public void ExternalClick()
		{
		}

		public void Dispose()
		{
		}
	}
}
