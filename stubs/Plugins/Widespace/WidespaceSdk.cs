// Stand-in for the Widespace Android SDK's Java side (com.ixsavel.widespacesdk.Widespace): it has no ad, so each ShowWidespaceAd call gets onAdLoadFailed back.
using System.Collections;
using UnityEngine;

namespace Widespace
{
	// The host puts it beside the interstitial ad; it reads the Android bridge's calls and, a moment later (the SDK's
	// round trip), answers as the SDK does through UnitySendMessage to WidespaceAndroidManager.
	public class WidespaceSdk : MonoBehaviour
	{
		int seen;

		void Awake()
		{
			seen = AndroidJavaObject.Calls.Count;
		}

		void Update()
		{
			for (; seen < AndroidJavaObject.Calls.Count; seen++)
			{
				if (AndroidJavaObject.Calls[seen].Contains(".ShowWidespaceAd("))
				{
					StartCoroutine(noFill());
				}
			}
		}

		IEnumerator noFill()
		{
			yield return new WaitForSeconds(2f);
			GameObject manager = GameObject.Find("WidespaceAndroidManager");
			if (manager != null)
			{
				manager.SendMessage("onAdLoadFailed", string.Empty);
			}
		}
	}
}
