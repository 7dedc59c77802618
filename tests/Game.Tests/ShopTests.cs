/*
 * Tests for the shops, purchases, item stores and the backpack, run in the city against canned
 * server answers. Purchases go unpaid unless a test sets
 * StandardPurchasingModule.AnswerPaidForTest, so unpaid paths show a cancelled panel and send no
 * purchase_product request. Paid paths are checked through that request's product id. Helpers open
 * popups from HUD buttons, from the tourist centre, or through PopupsManager, and each waits until
 * its component exists and then half a second more. The constructor clears IAP and video state,
 * and ready makes each load wait for a fresh IAPManager.
 */
using System.IO;
using GameServer;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

// Shops, in-app purchases (billing stand-in unpaid unless a test says paid), the item stores, buying items and the backpack.
public class ShopTests : CityTest
{
	public ShopTests()
	{
		// Static state survives between test instances. Clearing IAPManager.Instance makes ready
		// false until the loaded city creates a new manager.
		CurrencyManager.SeenVideosToday = CurrencyManager.MaxVideosPerDay = 0;
		IAPManager.Instance = null;
	}

	/// <summary>
	/// The city counts as ready for this class only once IAPManager.Instance is set again.
	/// </summary>
	protected override bool ready()
	{
		return IAPManager.Instance != null;
	}

	ServerRequest[] requests(string endpoint)
	{
		return Server.Requests.Where(r => r.Endpoint == endpoint).ToArray();
	}

	// The older shops: no button or code of the game opens them, so the tests show them as a button would.
	static T open<T>(string popup) where T : Component
	{
		// The popup is shown directly by name, then the helper waits up to 15 s for its component.
		PopupsManager.Instance.ShowPopup(popup);
		return shown<T>();
	}

	static T shown<T>() where T : Component
	{
		// RunUntil can return while the popup is still opening, so the half second after it covers
		// the 0.4 s window mentioned below.
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<T>() != null, 15));
		// PopupsManager takes no other popup for 0.4 s after one opened.
		EngineLoop.Run(0.5f);
		return Object.FindObjectOfType<T>();
	}

	// A HUD button of the city's menu, then the popup it opens.
	static T menu<T>(string button) where T : Component
	{
		tap(GameObject.Find("CityMenu/" + button));
		return shown<T>();
	}

	// The tourist centre from its pin, then one of its store buttons.
	static T touristCenter<T>(string button) where T : Component
	{
		// The centre's store buttons are looked up by path after the pin is tapped. Each appears
		// only once the centre's popup exists.
		tap(pin(PinPointTypes.TOURIST_CENTER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TouristCenter/" + button) != null, 15));
		EngineLoop.Run(1);
		tap(GameObject.Find("TouristCenter/" + button));
		return shown<T>();
	}

	// A tap on the button, then a moment.
	static void click(Component button)
	{
		tap(button.gameObject);
		EngineLoop.Run(0.1f);
	}

	static ShopItemScript[] rows(GameObject container)
	{
		// Hidden template rows share the container, so only active rows count.
		return container.GetComponentsInChildren<ShopItemScript>().Where(r => r.gameObject.activeSelf).ToArray();
	}

	ShopPopupScript shop(string tab)
	{
		// Both tabs open the same popup, with the HUD button deciding which tab starts active. The
		// helper then waits for its loading container to hide.
		var popup = menu<ShopPopupScript>(tab == "coins" ? "CoinShopButton" : "TicketShopButton");
		Assert.True(EngineLoop.RunUntil(() => !popup.LoadingContainer.activeSelf, 10));
		return popup;
	}

	[Fact]
	public void ShopPopupListsThePacksOnTheTabAsked()
	{
		load();
		var popup = shop("tickets");
		// The ticket tab is active, and its items container sits at z 0, in front. Switching to
		// coins moves that container back to z 10.
		Assert.Same(popup.ActiveTabSprite, popup.TicketsTab.sprite);
		Assert.Equal(0, popup.TicketItemsContainer.transform.localPosition.z);
		var ticket = rows(popup.TicketItemsContainer).Single();
		// The single ticket pack shows its name, amount, price and a purple "Best value" ribbon.
		// The second coin pack has the green ribbon.
		Assert.Equal(new[] { "Ticket book", "10 tickets", "$0.01", "Best value" }, new[] { ticket.ItemNameText.text, ticket.ItemAmountText.text, ticket.ItemPriceText.text, ticket.ItemRibbonText.text });
		Assert.True(ticket.ItemPurpleRibbon.activeSelf);
		var coins = rows(popup.CoinItemsContainer);
		Assert.Equal(new[] { "Pile of coins", "Bag of coins" }, coins.Select(r => r.ItemNameText.text));
		Assert.True(coins[1].ItemGreenRibbon.activeSelf);

		click(popup.CoinsTab);
		Assert.Same(popup.ActiveTabSprite, popup.CoinsTab.sprite);
		Assert.Equal(10, popup.TicketItemsContainer.transform.localPosition.z);
		click(popup.GetComponentInChildren<CloseShopButtonScript>());
		// Unity's overloaded == makes the destroyed popup compare equal to null.
		Assert.True(EngineLoop.RunUntil(() => popup == null, 3));
	}

	[Fact]
	public void UnpaidPurchaseShowsCancelledAndGrantsNothing()
	{
		load();
		var popup = shop("coins");
		// Without payment the cancelled panel opens and stays open until its close button sets the
		// animator's close flag. Coins stay at 500, and no purchase request is sent.
		tap(rows(popup.CoinItemsContainer)[0].GetComponentInChildren<ShopItemBuyButtonScript>().gameObject);
		Assert.True(popup.PurchaseCancelledContainer.activeSelf);
		Assert.False(popup.PurchaseCancelledContainer.GetComponent<Animator>().GetBool("close"));
		tap(popup.PurchaseCancelledContainer.transform.Find("CloseButton").gameObject);
		Assert.True(popup.PurchaseCancelledContainer.GetComponent<Animator>().GetBool("close"));
		Assert.Empty(requests("purchase_product.php"));
		Assert.Equal(500, CurrencyManager.Coins);
	}

	[Fact]
	public void UnpaidRestoreFromSettingsGrantsNothing()
	{
		PlayerPrefs.SetInt("Settings_IntroOverlay", 1);
		load();
		var restore = menu<SettingsPopup>("SettingsButton").GetComponentInChildren<RestorePurchasesSettings>();
		tap(restore.gameObject);
		// The restore control's animator is off right after the tap and is back on a second later.
		// Nothing is bought or credited.
		Assert.False(restore.GetComponent<Animator>().enabled);
		EngineLoop.Run(1);
		Assert.True(restore.GetComponent<Animator>().enabled);
		Assert.Empty(requests("purchase_product.php"));
		Assert.Equal(500, CurrencyManager.Coins);
	}

	[Fact]
	public void PaidPurchaseIsCreditedByTheServer()
	{
		load();
		var popup = shop("coins");
		// Payment is switched on after the shop loads, and the currency answer is raised to 1000.
		// The coins then come only from the refresh that follows the server-side purchase.
		StandardPurchasingModule.AnswerPaidForTest = true;
		Server.Answer("get_user_currency", changed("get_user_currency", "\"coins\":\"500\"", "\"coins\":\"1000\""));
		click(rows(popup.CoinItemsContainer)[0].GetComponentInChildren<ShopItemBuyButtonScript>());
		Assert.True(EngineLoop.RunUntil(() => CurrencyManager.Coins == 1000, 5));
		Assert.Equal("coins_small", requests("purchase_product.php").Single().Fields["p"]);
		EngineLoop.Run(1);
		// One second after the purchase, the completed panel is at y 0 and the cancelled panel is
		// hidden.
		Assert.Equal(0, popup.PurchaseCompletedContainer.transform.position.y, 2);
		Assert.False(popup.PurchaseCancelledContainer.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => CurrencyManager.Instance.currencyText.text == "1000", 5));
	}

	[Fact]
	public void FreeVideoWithoutAdsSaysThereAreNone()
	{
		load();
		var popup = shop("coins");
		click(popup.FreeTab);
		Assert.Same(popup.ActiveTabSprite, popup.FreeTab.sprite);
		var buttons = popup.FreeItemsContainer.GetComponentsInChildren<ShopItemFreeButton>();
		// The offerwall button is tapped first. The video button then opens a popup titled "No
		// videos" and hands on no result.
		click(buttons.Single(b => b.ButtonType == FreeButtonType.Offerwall));
		click(buttons.Single(b => b.ButtonType == FreeButtonType.Video));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TextPopupScript>() != null, 3));
		EngineLoop.Run(0.5f);
		Assert.Equal("No videos", Object.FindObjectOfType<TextPopupScript>().TitleText.text);
		Assert.Null(ParameterPassing.GetResultBundle());
		Assert.False(popup.GetComponentInChildren<ShopPopupFreeNotifications>().Animator.enabled);
	}

	// The low-tickets warning shows only when the tickets pay for none of the items (5 and 12 tickets).
	[Theory]
	[InlineData("20", false)]
	[InlineData("4", true)]
	public void OlderCoinShopConfirmsButFindsNoProduct(string tickets, bool warned)
	{
		// Both answers that carry tickets are edited, so the count stays the same whichever one
		// the game reads last.
		foreach (string endpoint in new[] { "get_city_data", "get_user_currency" })
			Server.Answer(endpoint, changed(endpoint, "\"tickets\":\"20\"", "\"tickets\":\"" + tickets + "\""));
		load();
		var coinShop = open<CoinShopController>("CoinShopPopup");
		Assert.True(EngineLoop.RunUntil(() => coinShop.Container.activeSelf, 5));
		var tiles = coinShop.ShopItemsContainer.GetComponentsInChildren<CoinShopItemScript>().Where(t => t.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { "Pile of coins", "Bag of coins" }, tiles.Select(t => t.ItemNameText.text));
		// The cheapest coin item costs 5 tickets, so 4 tickets trigger the warning and 20 do not.
		Assert.Equal(warned, coinShop.warningLowTicketsPopUp.activeSelf);
		click(tiles[1].ItemBuyButton.GetComponent<CoinShopBuyButton>());
		var confirmation = coinShop.popUpBuyConfirmation.GetComponent<BuyConfirmationPopupScript>();
		Assert.Equal("Bag of coins", confirmation.ItemNameText.text);
		// The confirmation shows no real price. Confirming closes it, shows no bought panel, and
		// sends no purchase.
		Assert.Equal("TODO", confirmation.ItemPriceText.text);
		click(confirmation.buyButton);
		Assert.False(coinShop.popUpBuyConfirmation.activeSelf);
		Assert.False(coinShop.popUpItemBought.activeSelf);
		Assert.Empty(requests("purchase_product.php"));
	}

	[Fact]
	public void OlderTicketShopHasNoStoreProductToBuy()
	{
		load();
		// Even when payment is allowed, the ticket tiles show "Error" as their cost. Confirming
		// leaves the confirmation open and sends no purchase.
		StandardPurchasingModule.AnswerPaidForTest = true;
		var ticketShop = open<TicketShopController>("TicketShopPopup");
		Assert.True(EngineLoop.RunUntil(() => ticketShop.Container.activeSelf, 5));
		var tiles = ticketShop.ShopItemsContainer.GetComponentsInChildren<TicketShopItemScript>().Where(t => t.gameObject.activeSelf).ToArray();
		Assert.Equal(new[] { "Ticket book", "Ticket pile" }, tiles.Select(t => t.ItemNameText.text));
		Assert.Equal("Error", tiles[0].ItemCostText.text);
		click(tiles[0].ItemBuyButton.GetComponent<TicketShopBuyButton>());
		var confirmation = ticketShop.popUpBuyConfirmation.GetComponent<BuyTicketsConfirmationPopupScript>();
		Assert.Equal("ERROR", confirmation.ItemPriceText.text);
		click(confirmation.buyButton);
		Assert.True(ticketShop.popUpBuyConfirmation.activeSelf);
		Assert.False(ticketShop.popUpItemBought.activeSelf);
		Assert.Empty(requests("purchase_product.php"));
	}

	[Theory]
	[InlineData(true)]
	[InlineData(false)]
	public void NotEnoughPopupOffersPacksAndClosesWhenPaid(bool coins)
	{
		load();
		string popupName = coins ? "NotEnoughCoinsPopup" : "NotEnoughTicketsPopup";
		// The missing amount is passed in directly: 50 coins or 5 tickets. It is sent as field a
		// of the product lookup.
		if (coins)
			CurrencyManager.ShowInsufficientCoinsPopUp(50);
		else
			CurrencyManager.ShowInsufficientTicketsPopUp(5);
		Assert.True(EngineLoop.RunUntil(() => opened(popupName) && GameObject.Find(popupName + "/Container") != null, 5));
		var root = GameObject.Find(popupName);
		Assert.Equal(coins ? "50" : "5", requests(coins ? "get_coins_product_by_amount.php" : "get_ticket_product_by_amount.php").Single().Fields["a"]);
		// The popup shows the current balance (500 coins or 20 tickets) beside the smallest pack
		// and a second pack priced "$0.01".
		Assert.Equal(coins ? "500" : "20", root.transform.Find("Container/CurrentAmount").GetComponent<TMPro.TextMeshPro>().text);
		Assert.Equal(coins ? "Pile of coins" : "Ticket book", root.transform.Find("Container/Enough/Name").GetComponent<TMPro.TextMeshPro>().text);
		Assert.Equal("$0.01", root.transform.Find("Container/Valueable/Price").GetComponent<TMPro.TextMeshPro>().text);

		// The unpaid buy opens the cancelled panel and sends nothing. The paid buy of the second
		// pack sends its medium product and closes the popup.
		tap(root.transform.Find("Container/Enough/BuyButton").gameObject);
		var cancelled = root.transform.Find("PurchaseCancelled").gameObject;
		Assert.True(cancelled.activeSelf);
		Assert.Empty(requests("purchase_product.php"));
		tap(cancelled.transform.Find("CloseButton").gameObject);
		Assert.True(cancelled.GetComponent<Animator>().GetBool("close"));

		StandardPurchasingModule.AnswerPaidForTest = true;
		click(root.transform.Find("Container/Valueable/BuyButton"));
		Assert.True(EngineLoop.RunUntil(() => !opened(popupName), 5));
		Assert.Equal(coins ? "coins_medium" : "tickets_medium", requests("purchase_product.php").Single().Fields["p"]);
	}

	[Theory]
	[InlineData(0)]
	[InlineData(1)]
	[InlineData(2)]
	public void StoreBuysTheSelectedItemAndHandlesTheCode(int code)
	{
		// Each case answers buy_item with a different result code: 0 succeeds, 1 means no room, 2
		// means too few coins.
		Server.Answer("buy_item", "{\"success\":true,\"code\":" + code + ",\"data\":null}");
		load();
		var store = touristCenter<StoreController>("StoreButton");
		Assert.True(EngineLoop.RunUntil(() => store.itemsLink.GetComponentsInChildren<StoreItemScript>().Length == 2, 5));
		var request = requests("get_store.php").Single();
		// The store request carries the player's weather as its integer value.
		Assert.Equal(((int)Player.weather).ToString(), request.Fields["weather"]);
		Assert.False(store.PremiumItems[0].activeSelf);

		click(store.RecommendedItems[0].GetComponent<StoreItemScript>());
		Assert.Equal("Umbrella", store.SelectedItemName.text);
		Assert.Equal("120", store.SelectedItemPrice.text);
		click(store.BuyButtonActive.GetComponent<StoreBuyButton>());
		var confirmation = store.popUpBuyConfirmation.GetComponent<StoreBuyConfirmationPopupScript>();
		Assert.Equal("Umbrella", confirmation.ItemNameText.text);
		// Coins are set to 100 just before confirming. Against the Umbrella's price of 120, that
		// leaves 120 - 100 = 20 missing, which is the amount code 2 asks the coin shop for.
		CurrencyManager.Coins = 100;
		click(confirmation.buyButton);
		Assert.True(EngineLoop.RunUntil(() => requests("buy_item.php").Length == 1, 5));
		Assert.Equal("21", requests("buy_item.php")[0].Fields["i"]);
		EngineLoop.Run(0.5f);
		// Only code 0 shows item 21 and asks for achievements to be refreshed, and only code 1
		// shows the no-space panel.
		if (code == 0)
		{
			Assert.NotNull(GameObject.Find("ReceivedItemScript (21)"));
			Assert.Equal("1", ParameterPassing.GetResultBundle()["refresh_achievements"]);
		}
		Assert.Equal(code == 1, store.popUpInsufficientSpace.activeSelf);
		if (code == 2)
		{
			Assert.True(EngineLoop.RunUntil(() => opened("NotEnoughCoinsPopup"), 5));
			Assert.True(EngineLoop.RunUntil(() => requests("get_coins_product_by_amount.php").Length == 1, 5));
			Assert.Equal("20", requests("get_coins_product_by_amount.php")[0].Fields["a"]);
		}
	}

	// The older weather store's answer: one umbrella tile.
	const string WeatherStoreAnswer = "{\"success\":true,\"code\":0,\"data\":[{\"id\":\"21\",\"item_id\":\"21\",\"image_url\":\"{server}/image_game.png\",\"pivot_x\":\"0.5\",\"pivot_y\":\"0.5\",\"item_bought\":\"0\"}]}";

	[Fact]
	public void WeatherStoreTileBoughtThroughBuyItemPopupIsRemoved()
	{
		// The edited answers report 10 owned items and next backpack 3. The tile's item is
		// therefore preceded by an offer of the bigger backpack.
		Server.Answer("get_store", WeatherStoreAnswer);
		// A full backpack: the bigger one is offered first, then the centre's own currency piece refreshes and the tile's item follows.
		foreach (string endpoint in new[] { "get_city_data", "get_user_currency" })
			Server.Answer(endpoint, changed(endpoint, "\"owned_items_size\":\"2\",\"next_backpack_id\":\"2\"", "\"owned_items_size\":\"10\",\"next_backpack_id\":\"3\""));
		load();
		var store = touristCenter<TouristCenterStorePopup>("WeatherStoreButton");
		Assert.True(EngineLoop.RunUntil(() => store.ItemObjects.Count == 1, 5));
		// This store sends the weather as field wt, not weather.
		Assert.Equal(((int)Player.weather).ToString(), requests("get_store.php").Single().Fields["wt"]);
		Assert.Equal("500", store.Coins.text);

		click(store.ItemObjects[21].GetComponent<TouristCenterStoreItem>());
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup") && GameObject.Find("BuyItemPopup/BuyButton") != null, 5));
		var buy = GameObject.Find("BuyItemPopup").GetComponent<BuyItemPopup>();
		Assert.Equal("Your backpack is full. Buy a bigger backpack to make room.", buy.ItemDescriptionText.text);
		// The currency answer is raised to a capacity of 20 before the backpack is bought. That
		// refresh lets the popup go on to offer the umbrella.
		Server.Answer("get_user_currency", changed("get_user_currency", "\"backpack_capacity\":\"10\"", "\"backpack_capacity\":\"20\""));
		click(buy.BuyButton.GetComponent<BuyItemPopupBuyButton>());
		Assert.True(EngineLoop.RunUntil(() => buy.ItemDescriptionText.text == "Keeps you dry in the rain.", 5));
		Assert.Equal("120", buy.ItemPriceText.text);
		EngineLoop.Run(0.5f);
		click(buy.BuyButton.GetComponent<BuyItemPopupBuyButton>());
		Assert.True(EngineLoop.RunUntil(() => !opened("BuyItemPopup"), 5));
		// The two purchases arrive in order, backpack 3 and then item 21. The last one sends ac as
		// "0", and afterwards the store drops the tile from ItemObjects.
		Assert.Equal(new[] { "3", "21" }, requests("buy_item.php").Select(r => r.Fields["i"]));
		Assert.Equal("0", requests("buy_item.php").Last().Fields["ac"]);
		Assert.True(EngineLoop.RunUntil(() => store.ItemObjects[21] == null, 3));
	}

	[Fact]
	public void FullBackpackOffersTheNextBackpackFirst()
	{
		foreach (string endpoint in new[] { "get_city_data", "get_user_currency" })
			Server.Answer(endpoint, changed(endpoint, "\"owned_items_size\":\"2\",\"next_backpack_id\":\"2\"", "\"owned_items_size\":\"10\",\"next_backpack_id\":\"3\""));
		load();
		tap(menu<EnergyPopupScript>("EnergyButton").SunEnergyItemButton.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup") && GameObject.Find("BuyItemPopup/BuyButton") != null, 5));
		// The energy item's info (17) is fetched first, then the backpack's (3) when the bag turns
		// out to be full.
		Assert.Equal(new[] { "17", "3" }, requests("get_item_info.php").Select(r => r.Fields["i"]));
		var buy = GameObject.Find("BuyItemPopup").GetComponent<BuyItemPopup>();
		Assert.Equal("Your backpack is full. Buy a bigger backpack to make room.", buy.ItemDescriptionText.text);

		Server.Answer("get_user_currency", changed("get_user_currency", "\"backpack_capacity\":\"10\"", "\"backpack_capacity\":\"20\""));
		click(buy.BuyButton.GetComponent<BuyItemPopupBuyButton>());
		// After the backpack is bought, item 17's info is fetched a third time and the popup
		// returns to describing the item.
		Assert.True(EngineLoop.RunUntil(() => requests("get_item_info.php").Length == 3, 5));
		Assert.Equal("3", requests("buy_item.php").Single().Fields["i"]);
		Assert.Equal("17", requests("get_item_info.php")[2].Fields["i"]);
		Assert.True(EngineLoop.RunUntil(() => buy.ItemDescriptionText.text == "Keeps you dry in the rain.", 3));
	}

	// The packages' countdown button, two hours to go, tapped: the popup out of its loading state.
	ItemsPackagePopup openPackages()
	{
		// A time left of 7200 s, two hours, shows as "01:59:" once the countdown has ticked.
		Server.Answer("get_city_data", changed("get_city_data", "\"item_package_time_left\":\"0\"", "\"item_package_time_left\":\"7200\""));
		load();
		var button = CurrencyManager.Instance.ItemsPackageButton;
		Assert.True(EngineLoop.RunUntil(() => button.gameObject.activeSelf, 5));
		Assert.StartsWith("01:59:", button.TimerText.text);

		click(button);
		Assert.True(EngineLoop.RunUntil(() => opened("ItemsPackagePopup"), 5));
		var popup = GameObject.Find("ItemsPackagePopup").GetComponent<ItemsPackagePopup>();
		// The popup is ready once its scroll content is enabled, and by then loading has to be
		// hidden.
		Assert.True(EngineLoop.RunUntil(() => popup.ScrollContent.enabled, 5));
		Assert.False(popup.LoadingContainer.activeSelf);
		return popup;
	}

	[Fact]
	public void PackageCountdownOpensThePackagesAndAPaidPackageShowsItsItem()
	{
		var popup = openPackages();
		// The content scrolls on its own until its x is past -7.9.
		Assert.True(EngineLoop.RunUntil(() => popup.ScrollContent.transform.localPosition.x < -7.9f, 3));

		StandardPurchasingModule.AnswerPaidForTest = true;
		// The paid second package sends package_medium and hands on item 94. A hide callback is
		// set on the completed panel.
		click(popup.ItemsPackages[1].BuyButton);
		Assert.True(EngineLoop.RunUntil(() => requests("purchase_product.php").Length == 1, 5));
		Assert.Equal("package_medium", requests("purchase_product.php")[0].Fields["p"]);
		Assert.True(EngineLoop.RunUntil(() => ParameterPassing.GetResultBundle() != null, 3));
		Assert.Equal("94", ParameterPassing.GetResultBundle()["only_show_item"]);
		Assert.NotNull(popup.PurchaseCompletedContainer.HideCallback);
	}

	// One package for the popup's two slots: the popup still leaves its loading state.
	[Fact]
	public void SinglePackageStillOpensThePackagesPopup()
	{
		// Removing the second package leaves one for the popup's two slots, and the popup must
		// still finish loading.
		Server.Answer("get_item_packages", changed("get_item_packages", ",{\"id\":\"2\",\"image_url\":\"{server}/image_game.png\"}", ""));
		openPackages();
	}

	BackpackController backpack()
	{
		var controller = menu<BackpackController>("Backpack");
		// The canned backpack holds nine stacks, so the helper waits for nine active cells.
		Assert.True(EngineLoop.RunUntil(() => cells(controller).Length == 9, 5));
		return controller;
	}

	static BackpackItem[] cells(BackpackController controller)
	{
		return controller.ItemsContainer.GetComponentsInChildren<BackpackItem>().Where(c => c.gameObject.activeSelf).ToArray();
	}

	[Fact]
	public void BackpackListsTheItemsAndScrolls()
	{
		load();
		var controller = backpack();
		Assert.Equal(1, PlayerPrefs.GetInt("BACKPACK_OPENED"));
		// Nine of ten slots are used, so the upgrade icon shows. A stack of three reads "3 x", and
		// a single item shows no amount.
		Assert.Equal("9/10", controller.UpgradeBackpackObject.CurrentItemsText.text);
		Assert.True(controller.UpgradeBackpackObject.UpgradeIcon.activeSelf);
		var sandwich = cells(controller)[1];
		Assert.Equal("Sandwich", sandwich.ItemName.text);
		Assert.Equal("3 x", sandwich.ItemAmountText.text);
		Assert.Equal("", cells(controller)[0].ItemAmountText.text);

		var list = controller.ItemsContainer.GetComponent<ListScrollScript>();
		Assert.True(EngineLoop.RunUntil(() => list.enabled, 5));
		Assert.True(list.MaxScroll > 0);
		var camera = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
		// The press starts on the fifth cell, drags 2000 px up while held, and releases. The list
		// must come to rest clamped at MaxScroll once its offset is converted to world units.
		var from = camera.WorldToScreenPoint(cells(controller)[4].transform.position);
		Input.SetMouse(from, true);
		EngineLoop.Step();
		Input.SetMouse(from + new Vector3(0, 2000, 0), true);
		EngineLoop.Step();
		Input.SetMouse(from + new Vector3(0, 2000, 0), false);
		EngineLoop.Run(2);
		Assert.Equal(list.MaxScroll, (list.transform.localPosition.y - list.OrigScroll) * list.transform.parent.lossyScale.y, 2);
	}

	[Fact]
	public void SellingAnItemReloadsTheBackpack()
	{
		load();
		var controller = backpack();
		// The first cell is item 21, which sells for 60 and cannot be used. Selling it sends one
		// sell request and reloads the backpack.
		click(cells(controller)[0]);
		Assert.True(EngineLoop.RunUntil(() => opened("BackpackItemPopup") && GameObject.Find("BackpackItemPopup/SellButton") != null, 5));
		var item = GameObject.Find("BackpackItemPopup").GetComponent<BackpackItemPopUp>();
		Assert.Equal("21", requests("get_item_info.php").Single().Fields["i"]);
		Assert.Equal("60", item.ItemPriceText.text);
		Assert.False(item.UseButton.activeSelf);
		click(item.SellButton.GetComponent<BackpackSellButton>());
		Assert.True(EngineLoop.RunUntil(() => requests("get_user_backpack.php").Length == 2, 5));
		Assert.Equal("21", requests("sell_item.php").Single().Fields["i"]);
		Assert.False(opened("BackpackItemPopup"));
	}

	[Fact]
	public void LotteryTicketFromTheBackpackOpensTriss()
	{
		load();
		var controller = backpack();
		// The third cell is a lottery ticket. Using it consumes item 24, sets item_bought, and
		// opens the Triss popup.
		tap(cells(controller)[2].gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("BackpackItemPopup") && GameObject.Find("BackpackItemPopup/UseButton") != null, 5));
		var item = GameObject.Find("BackpackItemPopup").GetComponent<BackpackItemPopUp>();
		Assert.Equal("Lottery ticket", item.ItemNameText.text);
		Assert.False(item.EnergyAmountContainer.activeSelf);
		EngineLoop.Run(0.5f);
		tap(item.UseButton);
		Assert.True(EngineLoop.RunUntil(() => opened("TrissPopup"), 5));
		Assert.Equal("24", requests("consume_item.php").Single().Fields["i"]);
		Assert.Equal("1", ParameterPassing.GetResultBundle()["item_bought"]);
	}

	[Fact]
	public void BackpackUpgradeOffersTheNextBag()
	{
		load();
		var controller = backpack();
		// The upgrade button asks for the info of item 3 for the buy popup.
		click(controller.UpgradeBackpackObject.GetComponentInChildren<BackpackUpgradeButton>());
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup"), 5));
		Assert.True(EngineLoop.RunUntil(() => requests("get_item_info.php").Length == 1, 5));
		Assert.Equal("3", requests("get_item_info.php")[0].Fields["i"]);
	}

	[Fact]
	public void ReceivedItemFliesToTheBagAndHandsOnTheResults()
	{
		// A result queued before the load is shown as a received item. A tap sends it to the bag,
		// clears the results, and triggers at least two currency refreshes.
		ParameterPassing.PutResult("only_show_item", "21");
		load();
		var received = Object.FindObjectOfType<ReceivedItemScript>();
		Assert.True(EngineLoop.RunUntil(() => received.ItemContainer.activeSelf, 5));
		Assert.Equal("Umbrella", received.ItemName.text);
		ParameterPassing.PutResult("refresh_currency", "1");
		int refreshes = requests("get_user_currency.php").Length;
		tap(received.ItemObject);
		Assert.True(EngineLoop.RunUntil(() => received == null, 5));
		Assert.Null(ParameterPassing.GetResultBundle());
		Assert.True(requests("get_user_currency.php").Length >= refreshes + 2);
	}

	[Theory]
	[InlineData(ReceivedItemType.COINS)]
	[InlineData(ReceivedItemType.TICKETS)]
	public void ReceivedCoinsAndTicketsShowerThenRefreshTheCurrency(ReceivedItemType type)
	{
		// The coins or tickets result of 40 refreshes the currency and shows a summary reading
		// "+40".
		ParameterPassing.PutResult(type == ReceivedItemType.COINS ? "only_show_cash" : "only_show_tickets", "40");
		load();
		int refreshes = requests("get_user_currency.php").Length;
		var received = Object.FindObjectOfType<ReceivedItemScript>();
		var summary = type == ReceivedItemType.COINS ? received.ReceivedCoins.CoinsSummary : received.ReceivedTickets.TicketsSummary;
		Assert.True(EngineLoop.RunUntil(() => requests("get_user_currency.php").Length > refreshes, 8));
		Assert.True(EngineLoop.RunUntil(() => summary.activeSelf, 8));
		Assert.Equal("+40", (type == ReceivedItemType.COINS ? received.ReceivedCoins.CoinsText : received.ReceivedTickets.TicketsText).text);
	}
}
