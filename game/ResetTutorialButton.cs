/*
 * Handles a click by showing the achievements popup through its static Show call.
 */
using UnityEngine;

public class ResetTutorialButton : MonoBehaviour
{
	void Clicked ()
	{
		AchievementsPopup.Show();
	}
}
