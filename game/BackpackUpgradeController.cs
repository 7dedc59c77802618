/*
 * Shows the current bag's fill, image and whether an upgrade exists, as set by BackpackController
 * after each load. When asked, it opens the buy popup for the next bag.
 */
using UnityEngine;

using UnityEngine.UI;
using TMPro;

using MiniJSON;

public class BackpackUpgradeController : MonoBehaviour 
{
	public TextMeshPro CurrentItemsText;
	public AsyncImageScript BagImage;
	public GameObject UpgradeIcon;
	public GameObject BackpackFullIcon;
	public GameObject CheckMarkIcon;

	public bool HasNextBag = false;
	public long NextBagId = 0;

	public void SetCurrentBackpack(string backpackImageUrl, bool hasNextBag, long nextBackPackId, int currentFill, int backpackMaxCapacity)
	{
		HasNextBag = hasNextBag;
		NextBagId = nextBackPackId;

		CurrentItemsText.text = currentFill + "/" + backpackMaxCapacity;

		// With 12 of 12 items, the text reads "12/12" in red and the full icon is shown; with 11
		// of 12, the text stays white.
		if (currentFill >= backpackMaxCapacity) {
			CurrentItemsText.color = new Color (0.78f, 0.0f, 0.0f);
			BackpackFullIcon.SetActive (true);
		} else {
			CurrentItemsText.color = new Color (1.0f, 1.0f, 1.0f);
			BackpackFullIcon.SetActive (false);
		}

		if (hasNextBag) {
			UpgradeIcon.SetActive (true);
			CheckMarkIcon.SetActive (false);
		} else {
			UpgradeIcon.SetActive (false);
			CheckMarkIcon.SetActive (true);
		}

		BagImage.transform.localScale = new Vector3 (1.0f, 1.0f, 1.0f);
		BagImage.LoadImage (backpackImageUrl, null);
	}

	public void UpgradeBackpack()
	{
		// Without a next bag, the click does nothing, and the check mark is shown in place of the
		// upgrade icon.
		if (HasNextBag) {
			BuyItemPopup.ShowBuyItemPopup (NextBagId, false, true, false);
		}
	}
}
