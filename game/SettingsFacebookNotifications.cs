/*
 * Every 60 frames shows the pending Facebook request count on a badge. The animator opens or
 * closes only when visibility flips.
 */
using UnityEngine;
using TMPro;

public class SettingsFacebookNotifications : MonoBehaviour
{
    public TextMeshPro Text;

    public Animator Animator;

    private bool visible;
    
	// Update is called once per frame
	void Update () 
	{
		if (Time.frameCount % 60 == 0)
		{
            var count = 0L;
			count += CurrencyManager.FacebookRequests;
            if (count > 0)
			{
				// The text is refreshed on every poll while the count is positive.
				Text.text = "" + count;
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
		}
	}
}
