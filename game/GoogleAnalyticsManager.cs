/*
 * Keeps one analytics object alive across scene loads and logs screen views. Instance instantiates
 * the prefab from Resources on first use; Awake stores the new component.
 */
using UnityEngine;

public class GoogleAnalyticsManager : MonoBehaviour {
	public GoogleAnalyticsV4 GoogleAnalytics;
	
	private static GoogleAnalyticsManager instance;
	
	public static GoogleAnalyticsManager Instance
	{
		get
		{
			if(instance == null)
			{
				GameObject go = (GameObject) Instantiate(Resources.Load<GameObject>("GlobalResources/Analytics/GoogleAnalyticsManager"));
				instance = go.GetComponent<GoogleAnalyticsManager>();
			}
			
			return instance;
		}
	}
	
	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
	}

	public void LogView(string name)
	{
		GoogleAnalytics.LogScreen(name);
	}
}
