/*
 * Every 60 frames checks the unclaimed achievement count. Only when it has changed, it animates
 * the badge text to the new count and opens or closes the animator.
 */
using UnityEngine;
using TMPro;

public class SettingsTotalNotifications : MonoBehaviour
{
    public TextMeshPro Text;

    public Animator Animator;

    private bool visible;
	
	/// <summary>
	/// Starting at -1 makes the first poll always count as a change.
	/// </summary>
	private long lastCount = -1;
	
	// Update is called once per frame
	void Update () 
	{
		if (Time.frameCount % 60 == 0)
		{
            // Stays zero when no achievements manager exists, which closes a visible badge.
            var count = 0L;
            // Check achievments
            if (AchievementsManager.Instance != null)
            {
				count += AchievementsManager.Instance.UnclaimedCount;
            }

            if (lastCount != count)
            {
                if (count > 0)
                {
                    TextMeshProAnimator.Init(Text.gameObject, count, 1f);
                    if (!visible)
                    {
                        visible = !visible;
                        Animator.enabled = true;
                        Animator.SetBool("close", false);
                    }
                }
                else if (visible)
                {
                    visible = !visible;
                    Animator.SetBool("close", true);
                }
                lastCount = count;
            }
		}
	}
}
