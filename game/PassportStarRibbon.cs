using UnityEngine;
using TMPro;

// Ribbon of the player's own passport showing the stars collected; the glow shows while a star or
// souvenir waits to be claimed.
public class PassportStarRibbon : MonoBehaviour
{
	public TextMeshPro StarsText;
	public GameObject UnclaimedGlow;

	public void Refresh()
	{
		if (StarsText != null)
		{
			StarsText.text = CurrencyManager.Stars + "";
		}
		if (UnclaimedGlow != null)
		{
			UnclaimedGlow.SetActive(CurrencyManager.UnclaimedStars > 0 || CurrencyManager.UnclaimedSouvenirs > 0);
		}
	}
}
