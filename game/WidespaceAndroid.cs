using UnityEngine;

/// <summary>
/// Class to handle logic for Android based platforms
/// </summary>
public class WidespaceAndroid : MonoBehaviour
{
    /// <summary>
    /// Is this device a tablet
    /// </summary>
    public static bool IsTablet;
    /// <summary>
    /// Did the plugin init execute
    /// </summary>
    public static bool Initialized;
    /// <summary>
    /// Object with the Android plugin
    /// </summary>
    public static AndroidJavaObject _plugin;
    /// <summary>
    /// Object for the current Android activity
    /// </summary>
    public static AndroidJavaObject _currentActivity;

    /// <summary>
    /// Init this instance.
    /// </summary>
    static WidespaceAndroid()
    {
        // The static constructor runs once, on first use of the class. Off Android it leaves
        // _plugin and _currentActivity null.
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        // Disposing the class wrapper releases only the local reference; the fetched activity
        // stays held by the static field.
        using (var actClass = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            _currentActivity = actClass.GetStatic<AndroidJavaObject>("currentActivity");
        }

        using (var pluginClass = new AndroidJavaClass("com.ixsavel.widespacesdk.Widespace"))
        {
            _plugin = pluginClass.CallStatic<AndroidJavaObject>("getInstance");
        }
    }

    /// <summary>
    /// Init this instance
    /// </summary>
    public static void Init()
    {
    }

    /// <summary>
    /// Show the ad
    /// </summary>
    /// <param name="adType">the type of ad is given by this parameter. This parameter is of WidespaceAdTypes.</param>
    /// <param name="zoneId">zone id is assigned by Widespace. This will be provided by them.</param>
    public static void ShowAd(WidespaceAdTypes adType, string zoneId)
    {
        if (Application.platform != RuntimePlatform.Android)
        {
            return;
        }

        Debug.Log("Should show Widespace ad");
        
        // JNI calls need the calling thread attached to the Java VM.
        AndroidJNI.AttachCurrentThread();
        // The ad type crosses to Java as its int value.
        _plugin.Call("ShowWidespaceAd", _currentActivity, (int)adType, zoneId);
    }
}
