/*
 * Runs the shop popup. On Start it slides the content into view, requests the catalogue through
 * Shop, and opens the coins or tickets tab. Once loading succeeds, render clones a row template
 * for each item, stacks the rows downward and fills them through ShopItemScript, then hides the
 * loading overlay. While a purchase runs, item rows call ShowLoading, HideLoading and the result
 * panels, and Close slides the content back out before destroying the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShopPopupScript : MonoBehaviour
{
	public GameObject Content;
	/// <summary>
	/// Where Content sits before the slide-in; hideAnimation returns it here.
	/// </summary>
	private Vector3 originalContentPosition;

	public GameObject LoadingContainer;

	public GameObject PurchaseCancelledContainer;

	public ShopPurchaseCompletedScript PurchaseCompletedContainer;

	public GameObject CoinsItemTemplate;
	public GameObject TicketsItemTemplate;
	public GameObject CoinItemsContainer;
	public GameObject TicketItemsContainer;
	public GameObject FreeItemsContainer;

	public SpriteRenderer CoinsTab;
	public SpriteRenderer TicketsTab;
	public SpriteRenderer FreeTab;

	public Sprite InactiveTabSprite;
	public Sprite ActiveTabSprite;

	public Sprite[] CoinShopItemSprites;
	public Sprite[] TicketShopItemSprites;

	private Shop shop;
	private bool ShowingLoadingAnim;
	private Vector3 originalLoadingScale;
	/// <summary>
	/// Vertical gap between consecutive item rows, in local units.
	/// </summary>
	private float itemYDiff = 1.825f;

	private void Start()
	{
		// Both values are captured before any animation moves or shrinks them, so later restores
		// use the scene's starting state.
		originalContentPosition = Content.transform.localPosition;
		originalLoadingScale = LoadingContainer.transform.localScale;

		StartCoroutine(showAnimation());

		loadStore();

		var bundle = ParameterPassing.GetParameterBundle();
		// A "store_tab" value of "coins" opens the coins tab, and any other value opens tickets.
		// The bundle is then cleared so it is not applied again.
		if (bundle != null && bundle.ContainsKey("store_tab"))
		{
			if (bundle["store_tab"].Equals("coins"))
			{
				ShowCoinsTab();
			}
			else
			{
				ShowTicketsTab();
			}
			ParameterPassing.ClearParameters();
		}
		else
		{
			ShowCoinsTab();
		}
	}

	public void ShowFreeTab()
	{
		// Switching a tab swaps the tab sprites and sets container depths: the active item
		// container goes to z 0, in front, and the others to z 10.
		FreeTab.sprite = ActiveTabSprite;
		TicketsTab.sprite = InactiveTabSprite;
		CoinsTab.sprite = InactiveTabSprite;

		TicketItemsContainer.transform.localPosition = new Vector3(TicketItemsContainer.transform.localPosition.x, TicketItemsContainer.transform.localPosition.y, 10); // move to background
		FreeItemsContainer.transform.localPosition = new Vector3(TicketItemsContainer.transform.localPosition.x, TicketItemsContainer.transform.localPosition.y, 0);
		CoinItemsContainer.transform.localPosition = new Vector3(CoinItemsContainer.transform.localPosition.x, CoinItemsContainer.transform.localPosition.y, 10); // move to background
	}

	public void ShowCoinsTab()
	{
		CoinsTab.sprite = ActiveTabSprite;
		TicketsTab.sprite = InactiveTabSprite;
		FreeTab.sprite = InactiveTabSprite;

		TicketItemsContainer.transform.localPosition = new Vector3(TicketItemsContainer.transform.localPosition.x, TicketItemsContainer.transform.localPosition.y, 10); // move to background
		FreeItemsContainer.transform.localPosition = new Vector3(TicketItemsContainer.transform.localPosition.x, TicketItemsContainer.transform.localPosition.y, 10); // move to background
		CoinItemsContainer.transform.localPosition = new Vector3(CoinItemsContainer.transform.localPosition.x, CoinItemsContainer.transform.localPosition.y, 0);
	}

	public void ShowTicketsTab()
	{
		TicketsTab.sprite = ActiveTabSprite;
		CoinsTab.sprite = InactiveTabSprite;
		FreeTab.sprite = InactiveTabSprite;

		TicketItemsContainer.transform.localPosition = new Vector3(TicketItemsContainer.transform.localPosition.x, TicketItemsContainer.transform.localPosition.y, 0);
		FreeItemsContainer.transform.localPosition = new Vector3(TicketItemsContainer.transform.localPosition.x, TicketItemsContainer.transform.localPosition.y, 10); // move to background
		CoinItemsContainer.transform.localPosition = new Vector3(CoinItemsContainer.transform.localPosition.x, CoinItemsContainer.transform.localPosition.y, 10); // move to background
	}

	public void HideLoading()
	{
		// The overlay slides to y -10 while shrinking to zero over 0.58 s, and is then
		// deactivated; ShowLoading undoes both changes.
		Vector3 toPosition = new Vector3(0, -10, LoadingContainer.gameObject.transform.localPosition.z);
		StartCoroutine(HideLoadingAnimation(toPosition));
	}


	public IEnumerator HideLoadingAnimation(Vector3 ToPosition)
	{
		float animTime = 0.58f;
		LeanTween.move(LoadingContainer.gameObject, ToPosition, animTime).setEase(LeanTweenType.easeInOutCubic);
		LeanTween.scale(LoadingContainer.gameObject, Vector3.zero, animTime).setEase(LeanTweenType.easeOutCubic);
		yield return Yielders.Get(animTime);

		LoadingContainer.SetActive(false);
	}

	public void ShowLoading()
	{
		LoadingContainer.SetActive(true);
		// Recentres the overlay at world x and y zero, since HideLoading left it below the screen.
		LoadingContainer.gameObject.transform.position = new Vector3(0, 0, LoadingContainer.gameObject.transform.position.z);
		// Restores the scale, because HideLoading shrank it to zero.
		LoadingContainer.gameObject.transform.localScale = originalLoadingScale;
	}

	public void HidePurchaseCancelled()
	{
		PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", true);
	}

	public void ShowPurchaseCancelled()
	{
		// The container is activated before its animator is told to open. HidePurchaseCancelled
		// only plays the close state and does not deactivate it.
		PurchaseCancelledContainer.SetActive(true);
		PurchaseCancelledContainer.GetComponent<Animator>().SetBool("close", false);
	}

	public void ShowPurchaseCompleted()
	{
		StartCoroutine(PurchaseCompletedContainer.Show());
	}

	public void Close()
	{
		StartCoroutine(hideAnimation());
	}

	private IEnumerator showAnimation()
	{
		yield return Yielders.Get(0.1f);

		float showTime = 0.5f;
		float showStartTime = Time.time;

		// After a 0.1 s pause, each frame lerps from the current position toward zero by a
		// fraction that grows to 1 over 0.5 s. Each step closes a growing share of the remaining
		// distance, and the final assignment snaps the content exactly into place.
		while (Time.time < showStartTime + showTime)
		{
			Content.transform.localPosition = Vector3.Lerp(Content.transform.localPosition, Vector3.zero, (Time.time - showStartTime) / showTime);
			yield return null;
		}
		Content.transform.localPosition = Vector3.zero;
	}

	private IEnumerator hideAnimation()
	{
		float showTime = 0.5f;
		float showStartTime = Time.time;

		while (Time.time < showStartTime + showTime)
		{
			Content.transform.localPosition = Vector3.Lerp(Content.transform.localPosition, originalContentPosition, (Time.time - showStartTime) / showTime);
			yield return null;
		}
		Content.transform.localPosition = originalContentPosition;
		yield return null;

		Destroy(this.gameObject);
	}

	private void loadStore()
	{
		// The overlay is shown before the request and stays up if loading fails, since only render
		// hides it.
		ShowLoading();
		shop = new Shop();
		shop.Load((success) =>
		{
			if (success)
			{
				StartCoroutine(render());
			}
			else
			{
				Debug.LogError("Could not load Shop");
			}
		});
	}

	private IEnumerator render()
	{
		// Rows are clones of the template, parented to the matching container and stacked downward
		// from the template's position, with row i placed itemYDiff × i lower. With the template
		// at y 2.0, the third row (i = 2) lands at 2.0 - 3.65 = -1.65.
		if (shop.CoinShopItems.Count > 0)
		{
			for (int i = 0; i < shop.CoinShopItems.Count; i++)
			{
				var si = shop.CoinShopItems[i];

				GameObject csiClone = Instantiate(CoinsItemTemplate);
				csiClone.SetActive(true);
				csiClone.transform.parent = CoinItemsContainer.transform;

				var x = CoinsItemTemplate.transform.localPosition.x;
				var y = CoinsItemTemplate.transform.localPosition.y - (i * itemYDiff);
				var z = CoinsItemTemplate.transform.localPosition.z;
				csiClone.transform.localPosition = new Vector3(x, y, z);
				csiClone.transform.localScale = CoinsItemTemplate.transform.localScale;

				ShopItemScript csiScript = csiClone.GetComponent<ShopItemScript>();
				// Sprites are picked by row index, so CoinShopItemSprites needs at least as many
				// entries as there are coin items.
				csiScript.ItemImage.sprite = CoinShopItemSprites[i];
				csiScript.SetCoinShopItem(si);
			}
			yield return null; // prevent fluctuations in CoinsItemTemplate's y transform (container uses layout group)
		}

		if (shop.TicketShopItems.Count > 0)
		{
			for (int i = 0; i < shop.TicketShopItems.Count; i++)
			{
				var si = shop.TicketShopItems[i];

				GameObject tsiClone = Instantiate(TicketsItemTemplate);
				tsiClone.SetActive(true);
				tsiClone.transform.parent = TicketItemsContainer.transform;

				var x = TicketsItemTemplate.transform.localPosition.x;
				var y = TicketsItemTemplate.transform.localPosition.y - (i * itemYDiff);
				var z = TicketsItemTemplate.transform.localPosition.z;
				tsiClone.transform.localPosition = new Vector3(x, y, z);
				tsiClone.transform.localScale = TicketsItemTemplate.transform.localScale;

				ShopItemScript tsiScript = tsiClone.GetComponent<ShopItemScript>();
				tsiScript.ItemImage.sprite = TicketShopItemSprites[i];
				tsiScript.SetTicketShopItem(si);
			}
			yield return null; // prevent fluctuations in TicketsItemTemplate's y transform (container uses layout group)
		}

		// Reached only after both lists are laid out, so the overlay covers the shop until every
		// row exists.
		HideLoading();
	}
}
