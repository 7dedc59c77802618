/*
 * Shows a badge with today's remaining rewarded videos, sampled every 60th frame. It animates open
 * or closed only when the count changes.
 */
using TMPro;
using UnityEngine;

public class ShopPopupFreeNotifications : MonoBehaviour
{
	public TextMeshPro Text;
	public Animator Animator;

	private bool visible = false;
	/// <summary>
	/// Starts at -1 so that the first check, with a count of zero or more, counts as a change.
	/// </summary>
	private long lastCount = -1;

	private void Update()
	{
		if (Time.frameCount % 60 == 0)
		{
			long remainingVideos = CurrencyManager.MaxVideosPerDay - CurrencyManager.SeenVideosToday;
			if (!Supersonic.Agent.isRewardedVideoAvailable())
				remainingVideos = 0;

			if (lastCount != remainingVideos)
			{
				if (remainingVideos > 0)
				{
					TextMeshProAnimator.Init(Text.gameObject, remainingVideos);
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

				lastCount = remainingVideos;
			}
		}
	}
}
