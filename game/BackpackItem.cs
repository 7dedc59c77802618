/*
 * Shows one backpack entry: its name and amount at once, then its image after a delay that grows
 * with its grid position. A click opens the detail popup for its item id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

using MiniJSON;
using TMPro;

public class BackpackItem : MonoBehaviour {

	public GameObject ItemPopUp;
	public GameObject LoadingIcon;
	public AsyncImageScript ItemImage;
	public TextMeshPro ItemName;
	public TextMeshPro ItemAmountText;

	public Item item;

	Vector3 touchPosDown;
	float maxDistanceThisClick;
	bool mayClick = false;

	public void Awake()
	{
		gameObject.GetComponent<AlphaScript> ().Animate (0.0f, 1.0f, 0.2f);
	}

	public IEnumerator SetItem(int orderPosition)
	{
		ItemName.text = item.LocalName; 
		ItemAmountText.text = "" + item.Amount + " x";
		if (item.Amount == 1) {
			ItemAmountText.text = "";
		}

		// Position 3 waits 0.4 + 0.3 = 0.7 s, so the images load one after another.
		yield return new WaitForSeconds (0.4f + orderPosition * 0.1f);

		ItemImage.LoadImage (item.ImageUrl, () => {
			LoadingIcon.SetActive (false);
		});
	}
		
	void Clicked() {
		BackpackItemPopUp.ShowBackpackItemPopup (item.Id);
	}
}
