using UnityEngine;

/// <summary>
/// Class to act as a listener and a bridge to the Widespace plugin in android
/// </summary>
public class WidespaceAndroidManager : MonoBehaviour
{
    /// <summary>
    /// If the unity script is already attached this prevents run-time error.
    /// </summary>
    static WidespaceAndroidManager()
    {
        // Runs on first use of the class, such as subscribing to its events, and creates the
        // object that receives the plugin's callbacks.
        try
        {
            var obj = new GameObject("WidespaceAndroidManager");
            obj.AddComponent<WidespaceAndroidManager>();
            // Kept across scene loads so callbacks arriving after a scene change still find a
            // receiver.
            DontDestroyOnLoad(obj);
        }
        catch (UnityException)
        {
            Debug.LogWarning("It looks like you have the WidespaceAndroidManager on a GameObject in your scene. Please remove the script from your scene.");
        }
    }

    /// <summary>
    /// Event executed when an ad is loaded
    /// </summary>
    public static event System.Action onAdLoadedEvent;
    /// <summary>
    /// Event executed when an ad failes to load
    /// </summary>
    public static event System.Action onAdLoadFailedEvent;
    /// <summary>
    /// Event executed when an ad is closed
    /// </summary>
    public static event System.Action onAdClosedEvent;

    /// <summary>
    /// This is called from the Widespace SDK when an ad is loaded.
    /// </summary>
    /// <param name="empty">result of the action as a string but here empty string.</param>
    public void onAdLoaded(string empty)
    {
        Debug.Log("Widespace ad: onAdLoaded");
        // With no subscriber the callback is only logged and otherwise dropped.
        if (onAdLoadedEvent != null)
        {
            onAdLoadedEvent();
        }
        else
        {
            Debug.Log("Widespace ad: onAdLoaded IS NULL");
        }
    }

    /// <summary>
    /// This is called from the Widespace SDK when an ad is failed to load.
    /// </summary>
    /// <param name="empty">result of the action as a string but here empty string.</param>
    public void onAdLoadFailed(string empty)
    {
        Debug.Log("Widespace ad: onAdLoadFailed");
        if (onAdLoadFailedEvent != null)
        {
            onAdLoadFailedEvent();
        }
        else
        {
            Debug.Log("Widespace ad: onAdLoadFailedEvent IS NULL");
        }
    }

    /// <summary>
    /// This is called from the Widespace SDK when an ad is closed.
    /// </summary>
    /// <param name="empty">result of the action as a string but here empty string.</param>
    public void onAdClosed(string empty)
    {
        Debug.Log("Widespace ad: onAdClosed");
        if (onAdClosedEvent != null)
        {
            onAdClosedEvent();
        }
        else
        {
            Debug.Log("Widespace ad: onAdClosedEvent IS NULL");
        }
    }

    public void onAdTabletResult(string res)
    {
        Debug.Log("Widespace ad: onAdTabletResult");
        // Only the exact string "1" marks a tablet; any other value sets false. Until this arrives
        // IsTablet stays false, so ShowAd picks the phone format.
        WidespaceAndroid.IsTablet = res.Equals("1");
    }
}
