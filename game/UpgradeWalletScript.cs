using UnityEngine;
using System.Collections;

/// <summary>
/// Wallet shop button whose icon reflects whether a wallet is owned and upgradable.
/// </summary>
public class UpgradeWalletScript : MonoBehaviour
{
	public AsyncImageScript WalletIcon;
	public GameObject ButtonActiveItems;
	public GameObject ButtonBackground;
	public GameObject PlusIcon;
	public GameObject UpgradeIcon;
	public GameObject HaveMaximumWalletIcon;

	public long NextWalletId;

	/// <summary>
	/// Sets up the shop button with the correct icon.
	/// </summary>
	public void SetUpWalletButton(bool haveWallet, bool haveMaxiumWallet, string imageUrl)
	{
		// disable collider
		GetComponent<Collider2D>().enabled = false;

		// disable all icons
		PlusIcon.SetActive(false);
		UpgradeIcon.SetActive(false);
		HaveMaximumWalletIcon.SetActive(false);
		WalletIcon.LoadImage(imageUrl, null, 1f);

		if (!haveWallet)
		{
			// enable shopping icon, collider after a delay
			PlusIcon.SetActive(true);
			// The two-second delay comes from SetColliderActive.
			StartCoroutine(SetColliderActive());
		}
		else
		{
			if (haveMaxiumWallet)
			{
				// disable animator (idle anim for clicking attention)
				HaveMaximumWalletIcon.SetActive(true);
				// At the maximum wallet the collider is never re-enabled, so the button stays
				// inert.
				ButtonActiveItems.SetActive(false);
				ButtonBackground.SetActive(false);
				GetComponent<Animator>().enabled = false;
			}
			else
			{
				StartCoroutine(SetColliderActive());
				UpgradeIcon.SetActive(true);
			}
		}
	}

	public IEnumerator SetColliderActive()
	{
		yield return Yielders.Get(2f);
		GetComponent<Collider2D>().enabled = true;
	}

	public void Clicked()
	{
		// open popup
		BuyItemPopup.ShowBuyItemPopup(NextWalletId, false, false, false);

	}

	/// <summary>
	/// Treats the upgraded wallet as the maximum one: the button stays non-clickable and the
	/// animation stops.
	/// </summary>
	public void WalletUpgraded(string NextWalletImageUrl)
	{
		WalletIcon.LoadImage(NextWalletImageUrl, null, 1f);
		HaveMaximumWalletIcon.SetActive(true);
		ButtonActiveItems.SetActive(false);
		ButtonBackground.SetActive(false);
		UpgradeIcon.SetActive(false);
		GetComponent<Animator>().enabled = false;
		GetComponent<Collider2D>().enabled = false; // disable while loading image
	}
}
