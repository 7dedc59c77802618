/*
 * Handles taps on the shop's free-reward buttons. An offerwall button opens the offerwall, and a
 * video button plays a rewarded video or explains in a popup why none is available.
 */
using I2.Loc;
using UnityEngine;

public class ShopItemFreeButton : MonoBehaviour
{
	public FreeButtonType ButtonType;

	private void Clicked()
	{
		if (ButtonType == FreeButtonType.Offerwall)
		{
			BpSupersonicManager.Instance.ShowOfferwall();
		}
		else if (ButtonType == FreeButtonType.Video)
		{
			// don't allow to click when videos are gone for the day
			if (CurrencyManager.SeenVideosToday >= CurrencyManager.MaxVideosPerDay
				|| !Supersonic.Agent.isRewardedVideoAvailable())
			{
				// This popup also appears when a video fails to start, and its close callback does
				// nothing.
				TextPopupScript.Show(ScriptLocalization.Get("Store/STORE_VIDEOS_NONE_TITLE"), ScriptLocalization.Get("Store/STORE_VIDEOS_NONE_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"), () =>
				{
				});
				
			}
			else
			{
				// try showing
				if (!BpSupersonicManager.Instance.Show())
				{
					TextPopupScript.Show(ScriptLocalization.Get("Store/STORE_VIDEOS_NONE_TITLE"), ScriptLocalization.Get("Store/STORE_VIDEOS_NONE_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"), () =>
					{
					});
				}
			}
		}

	}
}
