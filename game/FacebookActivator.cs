using UnityEngine;
using System.Collections;

/// <summary>
/// Facebook activator.
/// Reports app activation to Facebook through the FacebookMethods class,
/// on start up and again when the app resumes from pause.
///
/// FacebookActivator is a singleton that is kept across scene loads.
/// </summary>
public class FacebookActivator : MonoBehaviour
{
    private static FacebookActivator instance = null;
    private bool allowResume;

    public static FacebookActivator Instance { get { return instance; }}

    void Awake()
    {
        if (instance != null && instance != this) {
			Destroy(gameObject);
			return;
		} else {
			instance = this;
		}

        DontDestroyOnLoad(gameObject);

        FacebookMethods.ActivateApp();
    }

    void Start()
    {
        // Resume events in the first two seconds are ignored, so the activation reported in Awake
        // is not repeated right away.
        StartCoroutine(slowAllowResume());
    }

    private IEnumerator slowAllowResume()
    {
        yield return Yielders.Get(2f);
        allowResume = true;
    }

    void OnApplicationPause(bool pauseStatus)
    {
        // when the app is regained from pause state, re-check activation
        if (!pauseStatus && allowResume)
        {
            ResetAppBadgeIcon();
            FacebookMethods.ActivateApp();
        }
    }

    private void ResetAppBadgeIcon()
    {
        
    }
    
}
