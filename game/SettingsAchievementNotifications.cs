/*
 * Shows the unclaimed achievement count on a badge every 60 frames. The animator is reopened
 * whenever it is closed or disabled. When the count is zero it is closed, then disabled after a
 * second.
 */
using System.Collections;
using UnityEngine;
using TMPro;

public class SettingsAchievementNotifications : MonoBehaviour
{
    public TextMeshPro Text;

    public Animator Animator;

    private bool visible;
	
	// Update is called once per frame
	void Update () 
	{
		if (Time.frameCount % 60 == 0)
		{
            var count = 0;
            // Check achievments
            if (AchievementsManager.Instance != null)
            {
				count += AchievementsManager.Instance.UnclaimedCount;
            }

            if (count > 0)
			{
				Text.text = "" + count;
				if (!visible || Animator.GetBool("close") || !Animator.enabled)
				{
					visible = true;
					Animator.enabled = true;
					Animator.SetBool("close", false);
				}
			}
			else if (visible || !Animator.GetBool("close"))
			{
				visible = false;
				Animator.SetBool("close", true);
				StartCoroutine(disableAnimator());
			}
		}
	}

    private IEnumerator disableAnimator()
    {
        // The close animation takes about one second
        yield return Yielders.Get(1f);
        Animator.enabled = false;
    }
}
