/*
 * Each click shows the daily rewards popup for a static day counter and then advances it, so
 * successive clicks show days 1, 2, 3.
 */
using UnityEngine;

public class SettingsButton : MonoBehaviour
{
	public static int day = 1;

	public void Clicked()
	{
		DailyRewardsPopup.Show(day);
		day++;
	}
}
