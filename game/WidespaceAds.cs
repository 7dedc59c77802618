using UnityEngine;

/// <summary>
/// Main class of this asset
/// </summary>
public class WidespaceAds : MonoBehaviour
{
    /// <summary>
    /// Called when an ad is loaded.
    /// </summary>
    public static event System.Action onAdLoadedEvent;
    /// <summary>
    /// Called when an ad is failed to load.
    /// </summary>
    public static event System.Action onAdLoadFailedEvent;
    /// <summary>
    /// Called when an ad is closed.
    /// </summary>
    public static event System.Action onAdClosedEvent;

    /// <summary>
    /// These relay the manager's events to this class's own subscribers.
    /// </summary>
    static void adLoaded()
    {
        if (onAdLoadedEvent != null)
        {
            onAdLoadedEvent();
        }
    }

    static void adLoadFailed()
    {
        if (onAdLoadFailedEvent != null)
        {
            onAdLoadFailedEvent();
        }
    }

    static void adClosed()
    {
        if (onAdClosedEvent != null)
        {
            onAdClosedEvent();
        }
    }

    /// <summary>
    /// Call this method to initialize ads on Android.
    /// </summary>
    public static void Init()
    {
        // Each Init call adds the handlers again, so calling it twice fires every event twice.
        WidespaceAndroidManager.onAdLoadedEvent += adLoaded;
        WidespaceAndroidManager.onAdLoadFailedEvent += adLoadFailed;
        WidespaceAndroidManager.onAdClosedEvent += adClosed;
        
        // Calling this empty method triggers WidespaceAndroid's static constructor, which fetches
        // the activity and plugin.
        WidespaceAndroid.Init();
    }

    /// <summary>
    /// Does nothing.
    /// </summary>
    /// <param name="zoneId">zone id is assigned by Widespace. This will be provided by them.</param>
    public static void InitGPS(string zoneId)
    {
    }

    /// <summary>
    /// Shows an ad
    /// </summary>
    public static void ShowAd()
    {
        if (Application.isEditor)
        {
            // Reports failure at once in the editor so callers waiting for a result still get one.
            adLoadFailed();
            Debug.LogWarning("Not showing ads in editor");
            return;
        }

        if (WidespaceAndroid.IsTablet)
        {
            WidespaceAndroid.ShowAd(WidespaceAdTypes.Halfscreen, "YOUR_TABLET_ZONE_ID");
        }
        else
        {
            WidespaceAndroid.ShowAd(WidespaceAdTypes.Takeover, "YOUR_PHONE_ZONE_ID");
        }
    }
}
