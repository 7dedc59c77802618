/*
 * Builds the shop, store, purchase, item-package and backpack popups in code by registering one
 * builder delegate per scene name with EngineLoop. Register only hands the delegates over and
 * builds nothing itself. Each scene builder creates a root through Scenes.Popup or Scenes.Root,
 * adds the scene's controller, creates child objects and stores them in that controller's fields,
 * and calls root.SetActive(true) only after every field is assigned. Buttons and sub-panels get
 * back-references to their controller, so a tap reaches the controller without any lookup. Shared
 * helpers (Panel, Cancelled, Completed, ShopItem, StoreSlots, StoreItem, Sprites) keep the
 * repeated layouts identical across the popups.
 */
using UnityEngine;

// The shops, item store, buy-item, item packages and backpack popups, wired as the editor would.
public static class ShopScenes
{
	/// <summary>
	/// Eleven scene names are mapped here. Both not-enough names share the NotEnough builder
	/// through lambdas that differ only in the flag. These string keys must match the names other
	/// code opens, for example the "ItemsPackagePopup" set in PackageButton.
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("ShopPopUpScene", ShopPopup);
		EngineLoop.RegisterScene("CoinShopPopup", CoinShop);
		EngineLoop.RegisterScene("TicketShopPopup", TicketShop);
		EngineLoop.RegisterScene("NotEnoughCoinsPopup", () => NotEnough(true));
		EngineLoop.RegisterScene("NotEnoughTicketsPopup", () => NotEnough(false));
		EngineLoop.RegisterScene("StorePopup", Store);
		EngineLoop.RegisterScene("TouristCenterStorePopup", WeatherStore);
		EngineLoop.RegisterScene("BuyItemPopup", BuyItem);
		EngineLoop.RegisterScene("ItemsPackagePopup", ItemsPackage);
		EngineLoop.RegisterScene("BackpackPopup", Backpack);
		EngineLoop.RegisterScene("BackpackItemPopup", BackpackItemPopup);
	}

	/// <summary>
	/// Gives each slot its own new Sprite, so no two entries share an instance. A count of 0
	/// returns an empty array, and a negative count throws OverflowException at the array
	/// allocation. The builders call it with 4 for each shop tab's item sprites and 3 for the
	/// not-enough product images.
	/// </summary>
	static Sprite[] Sprites(int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = new Sprite();
		return sprites;
	}

	/// <summary>
	/// Creates a named child through Scenes.Child with false as the third argument, adds an
	/// Animator and returns the child. Cancelled and ItemsPackage use it for their
	/// purchase-cancelled panels.
	/// </summary>
	static GameObject Panel(GameObject parent, string name)
	{
		var go = Scenes.Child(parent, name, false);
		go.AddComponent<Animator>();
		return go;
	}

	// The purchase-cancelled panel with its close button (HidePurchaseCancelled on the popup's root).
	static GameObject Cancelled(GameObject root)
	{
		var go = Panel(root, "PurchaseCancelled");
		// The close button's target is given as the root object plus a method name, not as a
		// component reference. In NotEnough, Cancelled runs before the popup script is added to
		// root, so no component instance exists yet when this line runs.
		MethodButton.Add(CityScenes.Button(go, "CloseButton", new Vector3(0, -3, -2)), root, "HidePurchaseCancelled");
		return go;
	}

	// The "thank you" panel waiting below the screen, with its particles and close button.
	static ShopPurchaseCompletedScript Completed(GameObject parent)
	{
		var go = Scenes.Child(parent, "PurchaseCompleted");
		go.transform.localPosition = new Vector3(0, -10, -3);
		go.AddComponent<Animator>();
		var completed = go.AddComponent<ShopPurchaseCompletedScript>();
		completed.SuccessParticles = Scenes.Child(go, "Particles").AddComponent<ParticleSystem>();
		// The close button gets ShopPurchaseCompletedClose, which points back at the panel's
		// script. The method returns that script rather than the GameObject, so callers can store
		// it directly in PurchaseCompletedContainer.
		CityScenes.Button(go, "CloseButton", new Vector3(0, -2, -1)).AddComponent<ShopPurchaseCompletedClose>().PurchaseCompletedContainer = completed;
		return completed;
	}

	// Root "ShopPopUpScene": ShopPopupScript with coin, ticket and free tabs, one row template each, and its panels.
	static void ShopPopup()
	{
		// ShopPopup is the only builder here that starts from Scenes.Root instead of Scenes.Popup.
		var root = Scenes.Root("ShopPopUpScene");
		var shop = root.AddComponent<ShopPopupScript>();
		// The chained assignment stores Content on the script and keeps it in a local. Every tab,
		// container and close button below hangs under it, so the (0, -15, 0) offset moves them
		// all together.
		var content = shop.Content = Scenes.Child(root, "Content");
		content.transform.localPosition = new Vector3(0, -15, 0);
		shop.LoadingContainer = Scenes.Child(root, "Loading");
		shop.PurchaseCancelledContainer = Cancelled(root);
		shop.PurchaseCompletedContainer = Completed(root);
		shop.ActiveTabSprite = new Sprite();
		shop.InactiveTabSprite = new Sprite();
		shop.CoinShopItemSprites = Sprites(4);
		shop.TicketShopItemSprites = Sprites(4);

		// The tabs sit in one row at y 4 and x -2, 0 and 2. Each tab's script points back at shop,
		// and shop keeps the SpriteRenderer found on each tab button. The two tab sprites assigned
		// above are the only tab sprites set.
		var coinsTab = CityScenes.Button(content, "CoinsTab", new Vector3(-2, 4, -1));
		coinsTab.AddComponent<ShopCoinsTabButtonScript>().ShopPopup = shop;
		shop.CoinsTab = coinsTab.GetComponent<SpriteRenderer>();
		var ticketsTab = CityScenes.Button(content, "TicketsTab", new Vector3(0, 4, -1));
		ticketsTab.AddComponent<ShopTicketsTabButtonScript>().ShopPopup = shop;
		shop.TicketsTab = ticketsTab.GetComponent<SpriteRenderer>();
		var freeTab = CityScenes.Button(content, "FreeTab", new Vector3(2, 4, -1));
		freeTab.AddComponent<ShopFreeTabButtonScript>().ShopPopup = shop;
		shop.FreeTab = freeTab.GetComponent<SpriteRenderer>();
		// The free-items badge hangs under FreeTab, so it moves with that tab. Its Animator is
		// added and then disabled, so the badge is built without its animator running.
		var badge = Scenes.Child(freeTab, "FreeNotifications").AddComponent<ShopPopupFreeNotifications>();
		badge.Text = CityScenes.Text(badge.gameObject, "Count");
		badge.Animator = badge.gameObject.AddComponent<Animator>();
		badge.Animator.enabled = false;

		// Only the coin and ticket containers get a row template from ShopItem. The free container
		// instead gets two fixed buttons, Offerwall at y 2 and Video at y 0, told apart only by
		// ButtonType.
		shop.CoinItemsContainer = Scenes.Child(content, "CoinItems");
		shop.TicketItemsContainer = Scenes.Child(content, "TicketItems");
		shop.FreeItemsContainer = Scenes.Child(content, "FreeItems");
		shop.CoinsItemTemplate = ShopItem(shop, shop.CoinItemsContainer, "CoinsItem");
		shop.TicketsItemTemplate = ShopItem(shop, shop.TicketItemsContainer, "TicketsItem");
		CityScenes.Button(shop.FreeItemsContainer, "Offerwall", new Vector3(0, 2, -1)).AddComponent<ShopItemFreeButton>().ButtonType = FreeButtonType.Offerwall;
		CityScenes.Button(shop.FreeItemsContainer, "Video", new Vector3(0, 0, -1)).AddComponent<ShopItemFreeButton>().ButtonType = FreeButtonType.Video;
		CityScenes.Button(content, "CloseButton", new Vector3(2.4f, 4.8f, -1)).AddComponent<CloseShopButtonScript>().ShopPopup = shop;
		root.SetActive(true);
	}

	/// <summary>
	/// Builds one row template at (0, 2, -1) inside container and returns it, and the caller stores
	/// it as the tab's item template. The row links to shop, and its buy button links back to the
	/// row's ShopItemScript.
	/// </summary>
	static GameObject ShopItem(ShopPopupScript shop, GameObject container, string name)
	{
		var go = Scenes.Child(container, name, false);
		go.transform.localPosition = new Vector3(0, 2, -1);
		var item = go.AddComponent<ShopItemScript>();
		item.ShopPopup = shop;
		item.ItemNameText = CityScenes.Text(go, "Name");
		item.ItemAmountText = CityScenes.Text(go, "Amount");
		item.ItemPriceText = CityScenes.Text(go, "Price");
		item.ItemImage = Scenes.Child(go, "Image").AddComponent<SpriteRenderer>();
		// Both ribbons are created with false, and one RibbonText serves either ribbon.
		item.ItemGreenRibbon = Scenes.Child(go, "GreenRibbon", false);
		item.ItemPurpleRibbon = Scenes.Child(go, "PurpleRibbon", false);
		item.ItemRibbonText = CityScenes.Text(go, "RibbonText");
		CityScenes.Button(go, "BuyButton", new Vector3(2, 0, -1)).AddComponent<ShopItemBuyButtonScript>().ShopItem = item;
		return go;
	}

	// Root "CoinShopPopup": the older coin shop, its tile template, confirmation, bought and low-tickets panels.
	static void CoinShop()
	{
		var root = Scenes.Popup("CoinShopPopup");
		var shop = root.AddComponent<CoinShopController>();
		shop.activeBuyButtonSprite = new Sprite();
		shop.inactiveBuyButtonSprite = new Sprite();
		// Container is created with false, and the items, template and panels below are all
		// created under it or under root.
		shop.Container = Scenes.Child(root, "Container", false);
		// The tiles' columns (5.55 apart) fit the screen's width.
		shop.ShopItemsContainer = Scenes.Child(shop.Container, "Items", new Vector3(-2.2f, 1, 0));
		// The 0.4 scale shrinks spacing inside Items. The 5.55 column gap becomes 5.55 × 0.4 =
		// 2.22 units, so columns starting at x -2.2 fall at about -2.2, 0.02 and 2.24.
		shop.ShopItemsContainer.transform.localScale = Vector3.one * 0.4f;
		// The tile is created with false inside Items and stored as CoinShopItemPrefab. The
		// template therefore lives in the same scaled space as the tiles made from it.
		var tile = Scenes.Child(shop.ShopItemsContainer, "CoinShopItem", false);
		var item = tile.AddComponent<CoinShopItemScript>();
		item.Controller = shop;
		item.ItemNameText = CityScenes.Text(tile, "Name");
		item.ItemCostGainText = CityScenes.Text(tile, "CostGain");
		item.ItemImage = Scenes.Child(tile, "Image").AddComponent<SpriteRenderer>();
		// The buy button is kept as a GameObject on the tile, and its CoinShopBuyButton points
		// back at the tile's item script.
		item.ItemBuyButton = CityScenes.Button(tile, "BuyButton", new Vector3(0, -1, -1));
		item.ItemBuyButton.AddComponent<CoinShopBuyButton>().coinShopItem = item;
		item.ItemTicketCostText = CityScenes.Text(tile, "TicketCost");
		item.ItemTagImage = Scenes.Child(tile, "Tag");
		// TagText is a child of the Tag object, so the text moves with the tag.
		item.ItemTagText = CityScenes.Text(item.ItemTagImage, "TagText");
		shop.CoinShopItemPrefab = tile;
		// The coin shop is the only shop here with a low-tickets warning panel; TicketShop builds
		// none.
		shop.warningLowTicketsPopUp = Scenes.Child(root, "LowTicketsWarning", false);

		// The confirmation is linked both ways: the controller holds the panel object, the panel
		// script holds the controller, and the final buy button and the panel script reference
		// each other.
		shop.popUpBuyConfirmation = Scenes.Child(root, "BuyConfirmation", false);
		var confirmation = shop.popUpBuyConfirmation.AddComponent<BuyConfirmationPopupScript>();
		confirmation.CoinShopController = shop;
		confirmation.ItemNameText = CityScenes.Text(shop.popUpBuyConfirmation, "Name");
		confirmation.ItemCoinsText = CityScenes.Text(shop.popUpBuyConfirmation, "Coins");
		confirmation.ItemPriceText = CityScenes.Text(shop.popUpBuyConfirmation, "Price");
		confirmation.ItemSprite = Scenes.Child(shop.popUpBuyConfirmation, "Image").AddComponent<SpriteRenderer>();
		confirmation.buyButton = CityScenes.Button(shop.popUpBuyConfirmation, "BuyButton", new Vector3(0, -2, -2)).AddComponent<CoinShopBuyButtonFinal>();
		confirmation.buyButton.BuyConfirmation = confirmation;

		// The bought panel only points back at the controller. It has no button of its own here.
		shop.popUpItemBought = Scenes.Child(root, "ItemBought", false);
		var bought = shop.popUpItemBought.AddComponent<CoinsBoughtPopupScript>();
		bought.CoinShopController = shop;
		bought.ItemNameText = CityScenes.Text(shop.popUpItemBought, "Name");
		bought.ItemCoinsText = CityScenes.Text(shop.popUpItemBought, "Coins");
		bought.ItemSprite = Scenes.Child(shop.popUpItemBought, "Image").AddComponent<SpriteRenderer>();
		root.SetActive(true);
	}

	// Root "TicketShopPopup": the older ticket shop, its tile template, confirmation and bought panels.
	static void TicketShop()
	{
		// Mirrors CoinShop with ticket names. Here the tile shows Cost rather than TicketCost, and
		// the shop has no low-tickets panel.
		var root = Scenes.Popup("TicketShopPopup");
		var shop = root.AddComponent<TicketShopController>();
		shop.activeBuyButtonSprite = new Sprite();
		shop.inactiveBuyButtonSprite = new Sprite();
		shop.Container = Scenes.Child(root, "Container", false);
		// The tiles' columns (6.94 apart) fit the screen's width.
		shop.ShopItemsContainer = Scenes.Child(shop.Container, "Items", new Vector3(-2.2f, 1, 0));
		// The scale is 0.32 instead of 0.4, and 6.94 × 0.32 ≈ 2.22, so both shops end with nearly
		// the same on-screen column gap.
		shop.ShopItemsContainer.transform.localScale = Vector3.one * 0.32f;
		var tile = Scenes.Child(shop.ShopItemsContainer, "TicketShopItem", false);
		var item = tile.AddComponent<TicketShopItemScript>();
		item.Controller = shop;
		item.ItemNameText = CityScenes.Text(tile, "Name");
		item.ItemTicketGainText = CityScenes.Text(tile, "TicketGain");
		item.ItemImage = Scenes.Child(tile, "Image").AddComponent<SpriteRenderer>();
		item.ItemBuyButton = CityScenes.Button(tile, "BuyButton", new Vector3(0, -1, -1));
		item.ItemBuyButton.AddComponent<TicketShopBuyButton>().ticketShopItem = item;
		item.ItemCostText = CityScenes.Text(tile, "Cost");
		item.ItemTagImage = Scenes.Child(tile, "Tag");
		item.ItemTagText = CityScenes.Text(item.ItemTagImage, "TagText");
		shop.TicketShopItemPrefab = tile;

		shop.popUpBuyConfirmation = Scenes.Child(root, "BuyConfirmation", false);
		var confirmation = shop.popUpBuyConfirmation.AddComponent<BuyTicketsConfirmationPopupScript>();
		confirmation.TicketShopController = shop;
		confirmation.ItemNameText = CityScenes.Text(shop.popUpBuyConfirmation, "Name");
		confirmation.ItemTicketsText = CityScenes.Text(shop.popUpBuyConfirmation, "Tickets");
		confirmation.ItemPriceText = CityScenes.Text(shop.popUpBuyConfirmation, "Price");
		confirmation.ItemSprite = Scenes.Child(shop.popUpBuyConfirmation, "Image").AddComponent<SpriteRenderer>();
		confirmation.buyButton = CityScenes.Button(shop.popUpBuyConfirmation, "BuyButton", new Vector3(0, -2, -2)).AddComponent<TicketShopBuyButtonFinal>();
		confirmation.buyButton.BuyConfirmation = confirmation;

		shop.popUpItemBought = Scenes.Child(root, "ItemBought", false);
		var bought = shop.popUpItemBought.AddComponent<TicketsBoughtPopupScript>();
		bought.TicketShopController = shop;
		bought.ItemNameText = CityScenes.Text(shop.popUpItemBought, "Name");
		bought.ItemTicketsText = CityScenes.Text(shop.popUpItemBought, "Tickets");
		bought.ItemSprite = Scenes.Child(shop.popUpItemBought, "Image").AddComponent<SpriteRenderer>();
		root.SetActive(true);
	}

	// Roots "NotEnoughCoinsPopup" / "NotEnoughTicketsPopup": the two offers (enough, valueable) with their buy buttons.
	static void NotEnough(bool coins)
	{
		// The container, loading cover, panels, current-amount text and both offer groups are
		// built before the branch, so both variants share one layout. Only the script type and the
		// Coins or Tickets field names differ between the branches.
		var root = Scenes.Popup(coins ? "NotEnoughCoinsPopup" : "NotEnoughTicketsPopup");
		var container = Scenes.Child(root, "Container", false);
		var loading = Scenes.Child(root, "Loading", false);
		var cancelled = Cancelled(root);
		var completed = Completed(root);
		var current = CityScenes.Text(container, "CurrentAmount");
		var enough = Scenes.Child(container, "Enough");
		var valueable = Scenes.Child(container, "Valueable");
		// The enough offer's button sits at x -2 and the valueable offer's at x 2. Each is a child
		// of its offer group.
		var enoughButton = CityScenes.Button(enough, "BuyButton", new Vector3(-2, -2, -1));
		var valueableButton = CityScenes.Button(valueable, "BuyButton", new Vector3(2, -2, -1));
		if (coins)
		{
			var popup = root.AddComponent<NotEnoughCoinsPopupScript>();
			popup.Container = container;
			popup.LoadingContainer = loading;
			popup.PurchaseCancelledContainer = cancelled;
			popup.PurchaseCompletedContainer = completed;
			popup.CurrentAmountText = current;
			popup.ProductImages = Sprites(3);
			popup.EnoughItemNameText = CityScenes.Text(enough, "Name");
			popup.EnoughItemCoinsText = CityScenes.Text(enough, "Coins");
			popup.EnoughItemPriceText = CityScenes.Text(enough, "Price");
			popup.EnoughItemSprite = Scenes.Child(enough, "Image").AddComponent<SpriteRenderer>();
			popup.ValueableItemNameText = CityScenes.Text(valueable, "Name");
			popup.ValueableItemCoinsText = CityScenes.Text(valueable, "Coins");
			popup.ValueableItemPriceText = CityScenes.Text(valueable, "Price");
			popup.ValueableItemSprite = Scenes.Child(valueable, "Image").AddComponent<SpriteRenderer>();
			var buy = enoughButton.AddComponent<NotEnoughCoinsBuyButtonScript>();
			buy.NotEnoughCoinsPopup = popup;
			// Only the enough button sets isEnoughButton. The valueable button leaves it
			// untouched, and that difference is all that tells the two buttons apart.
			buy.isEnoughButton = true;
			valueableButton.AddComponent<NotEnoughCoinsBuyButtonScript>().NotEnoughCoinsPopup = popup;
		}
		else
		{
			var popup = root.AddComponent<NotEnoughTicketsPopupScript>();
			popup.Container = container;
			popup.LoadingContainer = loading;
			popup.PurchaseCancelledContainer = cancelled;
			popup.PurchaseCompletedContainer = completed;
			popup.CurrentAmountText = current;
			popup.ProductImages = Sprites(3);
			popup.EnoughItemNameText = CityScenes.Text(enough, "Name");
			popup.EnoughItemTicketsText = CityScenes.Text(enough, "Tickets");
			popup.EnoughItemPriceText = CityScenes.Text(enough, "Price");
			popup.EnoughItemSprite = Scenes.Child(enough, "Image").AddComponent<SpriteRenderer>();
			popup.ValueableItemNameText = CityScenes.Text(valueable, "Name");
			popup.ValueableItemTicketsText = CityScenes.Text(valueable, "Tickets");
			popup.ValueableItemPriceText = CityScenes.Text(valueable, "Price");
			popup.ValueableItemSprite = Scenes.Child(valueable, "Image").AddComponent<SpriteRenderer>();
			var buy = enoughButton.AddComponent<NotEnoughTicketsBuyButtonScript>();
			buy.NotEnoughTicketsPopup = popup;
			buy.isEnoughButton = true;
			valueableButton.AddComponent<NotEnoughTicketsBuyButtonScript>().NotEnoughTicketsPopup = popup;
		}
		root.SetActive(true);
	}

	// Root "StorePopup": StoreController with its recommended, popular and premium slots, the grid template,
	// the selected-item panel and the confirmation, no-space and no-coins panels.
	static void Store()
	{
		var root = Scenes.Popup("StorePopup");
		var store = root.AddComponent<StoreController>();
		var content = store.Content = Scenes.Child(root, "Content", false);
		// Three rows of three slots each. StoreSlots picks each row's height from its name.
		store.RecommendedItems = StoreSlots(store, content, "Recommended", 3);
		store.PopularItems = StoreSlots(store, content, "Popular", 3);
		store.PremiumItems = StoreSlots(store, content, "Premium", 3);
		store.itemsLink = Scenes.Child(content, "Items");
		// itemsLink is both the grid's parent and its drag area, so moving one means moving the
		// other.
		store.itemDragAreaGo = store.itemsLink;
		// The grid template is built at the origin through StoreItem and deactivated at once.
		// StoreItem's button helper is not given an inactive flag.
		store.storeItemLink = StoreItem(store, store.itemsLink, "StoreItem", Vector3.zero);
		store.storeItemLink.SetActive(false);

		var selected = Scenes.Child(content, "Selected");
		store.SelectedItemName = CityScenes.Text(selected, "Name");
		store.SelectedItemDescription = CityScenes.Text(selected, "Description");
		store.SelectedItemPrice = CityScenes.Text(selected, "Price");
		// SelectedItemImage is stored as a GameObject, and its SpriteRenderer is added separately
		// on the next line. The same holds for SelectedItemTypeImage.
		store.SelectedItemImage = Scenes.Child(selected, "Image");
		store.SelectedItemImage.AddComponent<SpriteRenderer>();
		store.SelectedItemCoinsImage = Scenes.Child(selected, "Coins", false);
		store.SelectedItemTypeImage = Scenes.Child(selected, "Type", false);
		store.SelectedItemTypeImage.AddComponent<SpriteRenderer>();
		// The active buy button, created with false, and the plain BuyButtonInactive child both
		// exist side by side. Only the active one gets a StoreBuyButton linked to store.
		store.BuyButtonActive = CityScenes.Button(selected, "BuyButton", new Vector3(2, 0, -1), false);
		store.BuyButtonActive.AddComponent<StoreBuyButton>().Controller = store;
		store.BuyButtonInactive = Scenes.Child(selected, "BuyButtonInactive");

		store.popUpInsufficientSpace = Scenes.Child(root, "InsufficientSpace", false);
		store.popUpInsufficientCoins = Scenes.Child(root, "InsufficientCoins", false);
		var popup = store.popUpBuyConfirmation = Scenes.Child(root, "BuyConfirmation", false);
		var confirmation = popup.AddComponent<StoreBuyConfirmationPopupScript>();
		confirmation.Controller = store;
		confirmation.ItemNameText = CityScenes.Text(popup, "Name");
		confirmation.ItemPriceText = CityScenes.Text(popup, "Price");
		confirmation.ItemSprite = Scenes.Child(popup, "Image").AddComponent<SpriteRenderer>();
		confirmation.buyButton = CityScenes.Button(popup, "BuyButton", new Vector3(0, -2, -2)).AddComponent<StoreBuyButtonFinal>();
		confirmation.buyButton.BuyConfirmation = confirmation;
		root.SetActive(true);
	}

	/// <summary>
	/// Slot names are name plus index, for example "Popular0" to "Popular2". x is -2 + i × 2,
	/// giving -2, 0 and 2. y is 4 for "Recommended", 2 for "Popular" and 0 for any other name, such
	/// as "Premium". Every slot is deactivated, and a count of 0 returns an empty array.
	/// </summary>
	static GameObject[] StoreSlots(StoreController store, GameObject content, string name, int count)
	{
		var slots = new GameObject[count];
		for (int i = 0; i < count; i++)
		{
			slots[i] = StoreItem(store, content, name + i, new Vector3(-2 + i * 2, name == "Recommended" ? 4 : name == "Popular" ? 2 : 0, -1));
			slots[i].SetActive(false);
		}
		return slots;
	}

	static GameObject StoreItem(StoreController store, GameObject parent, string name, Vector3 localPosition)
	{
		// StoreItem builds a button holding a StoreItemScript linked to store, with image, type,
		// name and cost children. Both the slots and the grid template use it.
		var go = CityScenes.Button(parent, name, localPosition);
		var item = go.AddComponent<StoreItemScript>();
		item.Controller = store;
		item.ItemImageObject = Scenes.Child(go, "Image").AddComponent<SpriteRenderer>();
		item.ItemTypeImageObject = Scenes.Child(go, "Type").AddComponent<SpriteRenderer>();
		item.ItemNameText = CityScenes.Text(go, "Name");
		item.ItemCostText = CityScenes.Text(go, "Cost");
		return go;
	}

	// Root "TouristCenterStorePopup": the older weather store with its coin label, slots and tile template.
	static void WeatherStore()
	{
		var root = Scenes.Popup("TouristCenterStorePopup");
		var store = root.AddComponent<TouristCenterStorePopup>();
		store.Coins = CityScenes.Text(root, "Coins");
		store.ShopContainer = Scenes.Child(root, "Shop", false);
		store.ItemsContainer = Scenes.Child(store.ShopContainer, "Items");
		// Four positions form a 2 × 2 grid: (-2, 1), (2, 1), (-2, -2) and (2, -2), all at z -1.
		store.Positions = new[] { new Vector3(-2, 1, -1), new Vector3(2, 1, -1), new Vector3(-2, -2, -1), new Vector3(2, -2, -1) };
		// The tile template sits at the origin inside Items, is created with false, and takes its
		// image from CityScenes.Image on the tile itself.
		var tile = CityScenes.Button(store.ItemsContainer, "Item", Vector3.zero, false);
		tile.AddComponent<TouristCenterStoreItem>().Image = CityScenes.Image(tile);
		store.ItemTemplate = tile;
		root.SetActive(true);
	}

	// Root "BuyItemPopup": BuyItemPopup with the item slot, description, price, loading cover and buy button.
	static void BuyItem()
	{
		var root = Scenes.Popup("BuyItemPopup");
		var popup = root.AddComponent<BuyItemPopup>();
		// The item slot reuses SleepScenes.StreetItem on a child named "Item", so it has the same
		// buy, bought and amount symbols as the street's protection items.
		popup.ItemContainer = SleepScenes.StreetItem(Scenes.Child(root, "Item"));
		popup.ItemDescriptionText = CityScenes.Text(root, "Description");
		popup.ItemPriceText = CityScenes.Text(root, "Price");
		popup.LoadingContainer = Scenes.Child(root, "Loading", false);
		popup.LoadingContainer.AddComponent<SpriteRenderer>();
		// The buy button is created with false, and its script points back at the popup.
		popup.BuyButton = CityScenes.Button(root, "BuyButton", new Vector3(0, -2, -1), false);
		popup.BuyButton.AddComponent<BuyItemPopupBuyButton>().BuyItem = popup;
		root.SetActive(true);
	}

	// Root "ItemsPackagePopup": two package pages (small, medium) in a swiped list, loading cover and panels.
	static void ItemsPackage()
	{
		var root = Scenes.Popup("ItemsPackagePopup");
		var popup = root.AddComponent<ItemsPackagePopup>();
		popup.PopupContent = Scenes.Child(root, "Content", false);
		popup.LoadingContainer = Scenes.Child(root, "Loading");
		// This popup's cancelled panel comes from Panel rather than Cancelled, so no close button
		// is created for it here.
		popup.PurchaseCancelledContainer = Panel(root, "PurchaseCancelled");
		popup.PurchaseCompletedContainer = Completed(root);
		var pages = Scenes.Child(popup.PopupContent, "Pages");
		popup.ScrollContent = pages.AddComponent<ListScrollScript>();
		// ListScrollScript and SwipePagesScript are both added to Pages and disabled at build
		// time.
		popup.ScrollContent.enabled = false;
		pages.AddComponent<SwipePagesScript>().enabled = false;
		// The types array alone sets the page count and the length of ItemsPackages. Page i sits
		// at x = i × 8, so the small package is at 0 and the medium at 8. A third type would add a
		// page at 16.
		var types = new[] { IAPTypes.PackageSmall, IAPTypes.PackageMedium };
		popup.ItemsPackages = new ItemsPackageItem[types.Length];
		for (int i = 0; i < types.Length; i++)
		{
			var page = Scenes.Child(pages, "Package" + i);
			page.transform.localPosition = new Vector3(i * 8, 0, 0);
			var item = popup.ItemsPackages[i] = page.AddComponent<ItemsPackageItem>();
			item.PackagesController = popup;
			item.IAPType = types[i];
			item.PackageImage = CityScenes.Image(Scenes.Child(page, "Image"));
			// Each page keeps its ItemsPackageBuyButton, but no field on the button is set here.
			item.BuyButton = CityScenes.Button(page, "BuyButton", new Vector3(0, -3, -1)).AddComponent<ItemsPackageBuyButton>();
		}
		root.SetActive(true);
	}

	// The city menu's timed-offer button: the countdown, opening ItemsPackagePopup (hidden until CurrencyManager sets it).
	public static ItemsPackageCityMenuButton PackageButton(GameObject menu)
	{
		// PackageButton is public and is not registered as a scene; it adds the button to whatever
		// menu object the caller passes. Its SceneToOpen string must match the name registered for
		// ItemsPackage in Register.
		var go = CityScenes.Button(menu, "ItemsPackageButton", new Vector3(2.2f, 3, 0), false);
		go.AddComponent<OpenPopupButton>().SceneToOpen = "ItemsPackagePopup";
		var button = go.AddComponent<ItemsPackageCityMenuButton>();
		button.TimerText = CityScenes.Text(go, "Timer");
		return button;
	}

	// Root "BackpackPopup": BackpackController with the item grid (ListScrollScript) and its cell template, and the
	// upgrade bar (BackpackUpgradeController with BackpackUpgradeButton).
	static void Backpack()
	{
		// Unlike most popups here, the root is made through Scenes.Popup with an extra false
		// argument, as the hotel, street and energy popups also are.
		var root = Scenes.Popup("BackpackPopup", false);
		var backpack = root.AddComponent<BackpackController>();
		var content = backpack.Content = Scenes.Child(root, "Content", false);
		backpack.Tutorial = Scenes.Child(root, "Tutorial", false);
		backpack.ItemsContainer = Scenes.Child(content, "Items");
		// The grid is scaled to 0.5, and its ListScrollScript is added disabled. The cell
		// template, created with false inside it, is stored as BackpackItem.
		backpack.ItemsContainer.transform.localScale = Vector3.one * 0.5f;
		backpack.ItemsContainer.AddComponent<ListScrollScript>().enabled = false;
		var cell = CityScenes.Button(backpack.ItemsContainer, "BackpackItem", Vector3.zero, false);
		cell.AddComponent<AlphaScript>();
		var item = cell.AddComponent<BackpackItem>();
		item.LoadingIcon = Scenes.Child(cell, "LoadingIcon");
		item.ItemImage = CityScenes.Image(Scenes.Child(cell, "Image"));
		item.ItemName = CityScenes.Text(cell, "Name");
		item.ItemAmountText = CityScenes.Text(cell, "Amount");
		backpack.BackpackItem = cell;

		var bar = Scenes.Child(content, "Upgrade");
		// The upgrade bar sits at (0, 4, -1) inside Content. Its upgrade button at (2, 0, 0)
		// points at the bar's BackpackUpgradeController.
		bar.transform.localPosition = new Vector3(0, 4, -1);
		var upgrade = backpack.UpgradeBackpackObject = bar.AddComponent<BackpackUpgradeController>();
		upgrade.CurrentItemsText = CityScenes.Text(bar, "CurrentItems");
		upgrade.BagImage = CityScenes.Image(Scenes.Child(bar, "Bag"));
		// The upgrade, full and check-mark icons are all created with false.
		upgrade.UpgradeIcon = Scenes.Child(bar, "UpgradeIcon", false);
		upgrade.BackpackFullIcon = Scenes.Child(bar, "FullIcon", false);
		upgrade.CheckMarkIcon = Scenes.Child(bar, "CheckMark", false);
		CityScenes.Button(bar, "UpgradeButton", new Vector3(2, 0, 0)).AddComponent<BackpackUpgradeButton>().ButtonController = upgrade;
		root.SetActive(true);
	}

	// Root "BackpackItemPopup": BackpackItemPopUp with the item slot, texts, energy amount and the use and sell buttons.
	static void BackpackItemPopup()
	{
		var root = Scenes.Popup("BackpackItemPopup");
		var popup = root.AddComponent<BackpackItemPopUp>();
		popup.ItemContainer = SleepScenes.StreetItem(Scenes.Child(root, "Item"));
		popup.ItemNameText = CityScenes.Text(root, "Name");
		popup.ItemDescriptionText = CityScenes.Text(root, "Description");
		popup.ItemPriceText = CityScenes.Text(root, "Price");
		popup.LoadingContainer = Scenes.Child(root, "Loading", false);
		// The use and sell buttons are both created with false, at x -2 and x 2. Each one's script
		// points back at the popup.
		popup.UseButton = CityScenes.Button(root, "UseButton", new Vector3(-2, -2, -1), false);
		popup.UseButton.AddComponent<BackpackUseButton>().BackpackItemPopUp = popup;
		// UseText and the energy container are parented to UseButton, so they move with that
		// button.
		popup.UseText = CityScenes.Text(popup.UseButton, "UseText");
		popup.EnergyAmountContainer = Scenes.Child(popup.UseButton, "Energy");
		popup.EnergyAmountText = CityScenes.Text(popup.EnergyAmountContainer, "EnergyText");
		popup.SellButton = CityScenes.Button(root, "SellButton", new Vector3(2, -2, -1), false);
		popup.SellButton.AddComponent<BackpackSellButton>().BackpackItemPopUp = popup;
		root.SetActive(true);
	}
}
