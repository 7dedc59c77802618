// Stand-in for Google Analytics for Unity (V4): screen views are dropped.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	public void LogScreen(string title)
	{
	}
}
