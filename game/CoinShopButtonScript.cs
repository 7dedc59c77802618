/*
 * A shop button that opens the shop popup on the coins tab and shows a "free" badge while the
 * player still has daily videos left. Start sets the badge's first state. Update rechecks the
 * video count every 60 frames and fades the badge in through AlphaScript, or hides it.
 */
using UnityEngine;

public class CoinShopButtonScript : MonoBehaviour
{
	public SpriteRenderer FreeSprite;
	
	private void Clicked()
	{
		// The tab is passed through ParameterPassing before the popup opens, so the shop can read
		// it on load.
		ParameterPassing.PutParameter("store_tab", "coins");
		PopupsManager.Instance.ShowPopup("ShopPopUpScene", true, false);
	}

	// Use this for initialization
	void Start () {
		if (FreeSprite != null) {
			if (CurrencyManager.SeenVideosToday < CurrencyManager.MaxVideosPerDay && !FreeSprite.enabled) {
				FreeSprite.GetComponent<AlphaScript>().alpha = 0;
				FreeSprite.enabled = true;
				FreeSprite.GetComponent<AlphaScript>().Animate(0, 1, 0.5f);
			} else if (FreeSprite.enabled) {
				FreeSprite.GetComponent<AlphaScript>().alpha = 0;
				FreeSprite.enabled = false;
			}
		}
	}

	void Update() {
		if (FreeSprite != null) {
			// Checks about once a second at 60 fps instead of on every frame.
			if (Time.frameCount % 60 == 0) {
				if ((CurrencyManager.SeenVideosToday < CurrencyManager.MaxVideosPerDay) && (!FreeSprite.enabled || FreeSprite.GetComponent<AlphaScript>().alpha == 0)) {
					FreeSprite.enabled = true;
					FreeSprite.GetComponent<AlphaScript>().Animate(0, 1, 0.5f);
				} else if ((CurrencyManager.SeenVideosToday >= CurrencyManager.MaxVideosPerDay) && FreeSprite.enabled) {
					FreeSprite.GetComponent<AlphaScript>().alpha = 0;
					FreeSprite.enabled = false;
				}
			}
		}
	}
}
