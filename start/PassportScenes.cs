/*
 * Builds the object trees for the passport book and a set of popups in code, and registers each
 * builder with EngineLoop under a name. Each builder makes a root with Scenes.Popup or
 * Scenes.GameRoot and hangs children on it through the Scenes, JobScenes, CityScenes and
 * JobLoopScenes helpers. It then adds the behaviour components, fills their fields with those
 * children and with each other, and calls SetActive(true) on the root as its last step. Order
 * matters where one part reads another: the passport's star ribbon and select popup are made
 * before the pages that take them, and the profile page before the location template.
 * RateStarsFoldClip, added to the social popup's star row, matches the stars' colliders to an
 * Animator flag every frame.
 */
using UnityEngine;
using Object = UnityEngine.Object;

// The passport and the popups of souvenirs, achievements, quests, encounters, friends, guitar, daily rewards, rating
// and levels, wired as the editor would.
public static class PassportScenes
{
	/// <summary>
	/// Each builder is handed over as a delegate and is not called here, so Register itself creates
	/// no objects.
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("Passport", Passport);
		EngineLoop.RegisterScene("SouvenirPopUpScene", SouvenirPopup);
		EngineLoop.RegisterScene("PostSouvenirPopUpScene", PostSouvenirPopup);
		EngineLoop.RegisterScene("AchievementsPopup", AchievementsPopup);
		// This one is registered as a resource, not a scene: the factory returns a detached object
		// and does not build a popup root.
		EngineLoop.RegisterResource("GlobalResources/All/ReceivedAchievement", ReceivedAchievementPrefab);
		EngineLoop.RegisterScene("GuitarPopup", GuitarPopup);
		EngineLoop.RegisterScene("DailyRewardsPopup", DailyRewardsPopup);
		EngineLoop.RegisterScene("QuestPopUpScene", QuestPopup);
		EngineLoop.RegisterScene("EncounterPopup", EncounterPopup);
		EngineLoop.RegisterScene("SocialPopup", SocialPopup);
		// Level-up has no builder of its own and reuses the shared plain popup, which is given the
		// same name as its key.
		EngineLoop.RegisterScene("LevelUpPopup", () => CityScenes.PlainPopup("LevelUpPopup"));
		EngineLoop.RegisterScene("Sight", Sight);
		// Each of the three keys gets its own factory. Each call builds a new 400 by 300 texture
		// and a sprite whose rect covers the whole texture and whose pivot is at its centre. The
		// lambda never reads landmark, so the loop variable's capture has no effect on the result.
		foreach (string landmark in new[] { "Fontana di Trevi", "Colosseum", "Leaning Tower of Pisa" })
			EngineLoop.RegisterResource("Sight/" + landmark, () => Sprite.Create(new Texture2D(400, 300), new Rect(0, 0, 400, 300), new Vector2(0.5f, 0.5f)));
	}

	// A two-sided spread: the left and right halves the flip scales about the spine (x 0), so each half's content lies
	// on its own side of it.
	static T Page<T>(GameObject parent, string name, bool active = true) where T : PassportPage
	{
		// The name and the active flag go straight to Scenes.Child. PageTemplate is the one caller
		// that passes false.
		var go = Scenes.Child(parent, name, active);
		var page = go.AddComponent<T>();
		// Callers put their content on these two halves, never on the spread itself, so each
		// control sits on the correct side of the spine.
		page.LeftPage = JobScenes.Sprited(go, "LeftPage");
		page.RightPage = JobScenes.Sprited(go, "RightPage");
		return page;
	}

	// Root "Passport": Passport with its front page (create / connect buttons), the profile page (picture, stars,
	// name, email, gender, nationality and year pickers, save button), the location page template, the ribbons,
	// the select popup, the loading overlay and the swipe tutorial.
	public static void Passport()
	{
		// The Passport component and the flip sound both sit on the popup root itself. Everything
		// else hangs below it.
		var root = Scenes.Popup("Passport");
		var passport = root.AddComponent<Passport>();
		passport.flipSound = root.AddComponent<AudioSource>();
		passport.Loading = Scenes.Child(root, "Loading", false);
		passport.Loading.AddComponent<Animator>();
		passport.CityOverlay = Scenes.Child(root, "CityOverlay", false);
		passport.Tutorial = Scenes.Child(root, "Tutorial", false);
		var tutorial = passport.Tutorial.AddComponent<TutorialScript>();
		// The tutorial is given a zero-length chain rather than null, so it holds no steps.
		tutorial.TutorialChain = new TutorialChainItem[0];
		tutorial.Character = Scenes.Child(passport.Tutorial, "Character").AddComponent<TutorialCharacterScript>();
		// The finger gets a fixed PlayerPrefKey, so any code that reads the same preference must
		// use exactly this string.
		JobScenes.Sprited(root, "PassportFinger").AddComponent<PassportFinger>().PlayerPrefKey = "PASSPORT_SWIPED";
		// These arrays hold one stamp sprite and two sight sprites, so only index 0, and indices 0
		// and 1, exist.
		passport.StampSprites = new[] { JobScenes.Blank("Stamps_Arrived_6") };
		passport.SightSprites = new[] { JobScenes.Blank("Passport_Sight_6_1_0"), JobScenes.Blank("Passport_Sight_6_1_1") };

		// The star ribbon has to be assigned before LocationPageTemplate runs below. That method
		// copies passport.StarRibbon into every souvenir and star, and they would keep null if
		// this block moved after it.
		passport.StarRibbon = Scenes.Child(root, "StarRibbon").AddComponent<PassportStarRibbon>();
		passport.StarRibbon.StarsText = CityScenes.Text(passport.StarRibbon.gameObject, "Stars");
		passport.StarRibbon.UnclaimedGlow = Scenes.Child(passport.StarRibbon.gameObject, "Glow", false);
		// The three ribbon buttons share y 4.4 and z -2 and sit at x -2.2, -1 and 2.2.
		passport.ProfileRibbon = JobScenes.Button<PassportProfileRibbon>(root, "ProfileRibbon", new Vector3(-2.2f, 4.4f, -2));
		passport.ProfileRibbon.Passport = passport;
		JobScenes.Button<PassportLocationRibbon>(root, "LocationRibbon", new Vector3(-1, 4.4f, -2)).Passport = passport;
		var close = JobScenes.Button<PassportCloseButton>(root, "CloseButton", new Vector3(2.2f, 4.4f, -2));
		close.Passport = passport;
		// Closing the passport is handed the popup root as the object to destroy.
		close.objectToDestroy = root;

		var select = Scenes.Child(root, "SelectPopup", false);
		// At z -5 the select popup lies further toward negative z than the ribbons (-2) and the
		// page controls (-1).
		select.transform.localPosition = new Vector3(0, 0, -5);
		passport.SelectPopup = select;
		select.AddComponent<Animator>();
		var selectPopup = select.AddComponent<PassportSelectPopup>();
		selectPopup.SelectItemOverlay = Scenes.Child(select, "Overlay");
		var list = Scenes.Child(select, "List");
		selectPopup.Scroller = list.AddComponent<ListScrollScript>();
		selectPopup.Scroller.enabled = false;
		// The row template is passed false for its active flag. Its SelectedOverlay is the popup's
		// own overlay, which is not a child of the item, so any copy made with Instantiate still
		// points at that one shared overlay.
		var item = JobScenes.Button<PassportSelectItem>(list, "Item", Vector3.zero, false);
		item.SelectPopup = selectPopup;
		item.Text = CityScenes.Text(item.gameObject, "Text");
		item.SelectedOverlay = selectPopup.SelectItemOverlay;
		selectPopup.SelectListItemTemplate = item.gameObject;
		// MethodButton sends "Close" to the select object through SendMessage. With its default
		// options, SendMessage logs an error if no component there has a Close method.
		MethodButton.Add(CityScenes.Button(select, "DoneButton", new Vector3(0, -4, -1)), select, "Close");

		var pages = Scenes.Child(root, "Pages");
		// The front page is the only page in ExistingPages. Its create and Facebook buttons both
		// sit on its right half.
		var front = Page<PassportPage>(pages, "FrontPage");
		JobScenes.Button<PassportCreateManualButton>(front.RightPage, "CreateButton", new Vector3(1, -1, -1)).Passport = passport;
		JobScenes.Button<PassportConnectToFacebookButton>(front.RightPage, "FacebookButton", new Vector3(1, -2, -1)).Passport = passport;
		passport.ExistingPages = new[] { front };
		// The profile page is built after selectPopup because its nationality and year pickers
		// take that popup. It is built before the template because the template keeps a reference
		// to it.
		var profile = passport.ProfilePage = ProfilePage(pages, passport, selectPopup);
		// The template is made with active false and is stored only as its GameObject.
		passport.PageTemplate = LocationPageTemplate(pages, passport, profile).gameObject;
		root.SetActive(true);
	}

	/// <summary>
	/// Fills the profile spread. The picture, small picture, star count and progress bar go on the
	/// left half. The text fields, pickers and buttons go on the right half, in a column at x 1.4.
	/// </summary>
	static PassportMyProfilePage ProfilePage(GameObject pages, Passport passport, PassportSelectPopup selectPopup)
	{
		var page = Page<PassportMyProfilePage>(pages, "ProfilePage");
		page.Passport = passport;
		var left = page.LeftPage;
		var right = page.RightPage;
		// The large picture works from a default sprite, a Facebook container passed false, and an
		// image loader inside that container.
		var image = page.ProfileImage = Scenes.Child(left, "ProfileImage", new Vector3(-1.4f, 1, 0)).AddComponent<PassportProfileImage>();
		image.ProfilePage = page;
		image.DefaultSpriteRenderer = JobScenes.Sprited(image.gameObject, "Default").GetComponent<SpriteRenderer>();
		image.FacebookImageContainer = Scenes.Child(image.gameObject, "Facebook", false);
		image.FacebookImageLoader = CityScenes.Image(image.FacebookImageContainer);
		image.MaleSprite = JobScenes.Blank("Male");
		image.FemaleSprite = JobScenes.Blank("Female");
		var small = image.SmallImage = Scenes.Child(left, "SmallImage", new Vector3(-2.2f, 3, 0)).AddComponent<PassportSmallProfileImage>();
		small.DefaultSpriteRenderer = JobScenes.Sprited(small.gameObject, "Default").GetComponent<SpriteRenderer>();
		small.FacebookImageContainer = Scenes.Child(small.gameObject, "Facebook", false);
		small.FacebookImage = JobScenes.Sprited(small.FacebookImageContainer, "Image").GetComponent<SpriteRenderer>();
		// The small picture is given the same Male and Female sprite objects as the large one, not
		// copies of them.
		small.MaleSprite = image.MaleSprite;
		small.FemaleSprite = image.FemaleSprite;
		page.CityStarsText = CityScenes.Text(left, "CityStars");
		page.ProgressBarGreen = Scenes.Child(left, "ProgressBarGreen", false);
		// The progress bar component sits on the same object that is stored as ProgressBarGreen,
		// and that object is made with active false.
		page.ProgressBar = page.ProgressBarGreen.AddComponent<PassportStarProgressBar>();
		JobScenes.Sprited(page.ProgressBarGreen, "Bar");

		// Fields step down one unit at a time: name at y 2, email 1, gender 0, nationality -1,
		// year -2.
		passport.NameTextField = Field(right, "Name", new Vector3(1.4f, 2, -1));
		passport.EmailTextField = Field(right, "Email", new Vector3(1.4f, 1, -1));
		// Name is linked forward to email. Email links to nothing, so the chain ends there.
		passport.NameTextField.NextTextField = passport.EmailTextField;
		passport.EmailTextField.KeybordType = TouchScreenKeyboardType.EmailAddress;
		var gender = passport.GenderSelect = JobScenes.Button<PassportGenderSelect>(right, "Gender", new Vector3(1.4f, 0, -1));
		gender.ProfilePage = page;
		gender.ProfileImage = image;
		gender.Text = CityScenes.Text(gender.gameObject, "Text");
		// Nationality and year of birth both take the same selectPopup, so the one popup serves
		// both pickers. Gender does not use it; it takes the profile image instead.
		var nationality = passport.NationaliySelect = JobScenes.Button<PassportNationaliySelect>(right, "Nationality", new Vector3(1.4f, -1, -1));
		nationality.ProfilePage = page;
		nationality.SelectPopup = selectPopup;
		nationality.Text = CityScenes.Text(nationality.gameObject, "Text");
		var yob = passport.YobSelect = JobScenes.Button<PassportYobSelect>(right, "YearOfBirth", new Vector3(1.4f, -2, -1));
		yob.ProfilePage = page;
		yob.SelectPopup = selectPopup;
		yob.Text = CityScenes.Text(yob.gameObject, "Text");

		// Only the GameObject is stored, so the component is fetched back with GetComponent to set
		// its Passport.
		page.FacebookButton = JobScenes.Button<PassportConnectToFacebookButton>(right, "FacebookButton", new Vector3(0.7f, -3, -1)).gameObject;
		page.FacebookButton.GetComponent<PassportConnectToFacebookButton>().Passport = passport;
		// Before the passport exists "Create" saves the profile; afterwards "Save" does.
		page.CreateButton = JobScenes.Button<PassportSaveProfileButton>(right, "CreateButton", new Vector3(2, -3, -1)).gameObject;
		page.CreateButton.GetComponent<PassportSaveProfileButton>().Passport = passport;
		page.UpdateButtons = Scenes.Child(right, "UpdateButtons", false);
		// Save takes CreateButton's local position (2, -3, -1), but relative to UpdateButtons,
		// which is made with active false. SaveDisabled sits beside it, also passed false.
		page.UpdateButtonSave = JobScenes.Button<PassportSaveProfileButton>(page.UpdateButtons, "Save", new Vector3(2, -3, -1)).gameObject;
		page.UpdateButtonSave.GetComponent<PassportSaveProfileButton>().Passport = passport;
		page.UpdateButtonDisabled = JobScenes.Sprited(page.UpdateButtons, "SaveDisabled", false);
		return page;
	}

	/// <summary>
	/// A text field is built as a JobScenes button. It gets its text child and an error background
	/// passed false.
	/// </summary>
	static InputTextField Field(GameObject parent, string name, Vector3 localPosition)
	{
		var field = JobScenes.Button<InputTextField>(parent, name, localPosition);
		field.tmp = CityScenes.Text(field.gameObject, "Text");
		field.ErrorBackground = JobScenes.Sprited(field.gameObject, "Error", false);
		return field;
	}

	// The page copied for each location: name, arrived and completed stamps, three souvenirs, four stars, the
	// coming-soon and locked notes.
	static PassportLocationPage LocationPageTemplate(GameObject pages, Passport passport, PassportMyProfilePage profile)
	{
		// Made with active false. All of its fields are set here, so any copy taken from it
		// carries the same wiring.
		var page = Page<PassportLocationPage>(pages, "PageTemplate", false);
		page.Passport = passport;
		page.MyProfile = profile;
		var left = page.LeftPage;
		var right = page.RightPage;
		page.LeftCurrentPageSprite = JobScenes.Blank("LeftCurrentPage");
		page.LeftPageCorner = JobScenes.Sprited(left, "Corner", false);
		page.LocationNameText = CityScenes.Text(left, "LocationName");
		// The arrived stamp goes on the left half. The completed stamp goes on the right half, and
		// only its GameObject is kept.
		page.ArrivedStamp = Stamp(left, "ArrivedStamp", false);
		page.CompletedStamp = Stamp(right, "CompletedStamp", false).gameObject;
		var souvenirs = new PassportLocationSouvenir[3];
		for (int i = 0; i < 3; i++)
		{
			// The three souvenirs lie at x -2.4, -1.4 and -0.4, all at y -2 and z -1.
			var souvenir = souvenirs[i] = Scenes.Child(left, "Souvenir" + (i + 1)).AddComponent<PassportLocationSouvenir>();
			souvenir.transform.localPosition = new Vector3(-2.4f + i, -2, -1);
			souvenir.StarRibbon = passport.StarRibbon;
			souvenir.PassportLocation = page;
			souvenir.SouvenirName = CityScenes.Text(souvenir.gameObject, "Name");
			// The tappable image is the button itself. It serves as the image container, and its
			// SpriteRenderer becomes SouvenirSprite. The gold and glow sprites are children of it,
			// each passed false.
			var button = JobScenes.Button<PassportLocationSouvenirButton>(souvenir.gameObject, "Image", Vector3.zero);
			button.Souvenir = souvenir;
			button.gameObject.AddComponent<Animator>();
			souvenir.SouvenirImageContainer = button.gameObject;
			souvenir.SouvenirSprite = button.GetComponent<SpriteRenderer>();
			souvenir.SouvenirGoldSprite = JobScenes.Sprited(button.gameObject, "Gold", false).GetComponent<SpriteRenderer>();
			souvenir.SouvenirGoldSprite.gameObject.AddComponent<AlphaScript>();
			souvenir.SouvenirGlowSprite = JobScenes.Sprited(button.gameObject, "GlowSprite", false).GetComponent<SpriteRenderer>();
			souvenir.SouvenirGlowSprite.gameObject.AddComponent<Animator>();
			souvenir.SouvenirCompleted = Scenes.Child(souvenir.gameObject, "Completed", false);
			souvenir.SouvenirGlow = Scenes.Child(souvenir.gameObject, "Glow", false);
			// Each souvenir gets its own glow particle system and its own claim sound.
			souvenir.SouvenirGlow.AddComponent<ParticleSystem>();
			souvenir.ClaimSound = souvenir.gameObject.AddComponent<AudioSource>();
		}
		page.Souvenir1 = souvenirs[0];
		page.Souvenir2 = souvenirs[1];
		page.Souvenir3 = souvenirs[2];
		page.StarsContainer = Scenes.Child(right, "Stars", new Vector3(1.4f, 1, -1));
		var stars = new PassportStar[4];
		for (int i = 0; i < 4; i++)
		{
			// With x = -0.9 + 0.6 i, the four stars sit at -0.9, -0.3, 0.3 and 0.9, which is
			// symmetric about the container.
			var star = stars[i] = Scenes.Child(page.StarsContainer, "Star" + (i + 1), new Vector3(-0.9f + i * 0.6f, 0, 0)).AddComponent<PassportStar>();
			// Each collider is 0.5 square against a spacing of 0.6, so neighbouring stars leave a
			// 0.1 gap and one tap lands on a single star.
			star.gameObject.AddComponent<BoxCollider2D>().size = new Vector2(0.5f, 0.5f);
			star.PassportLocation = page;
			star.StarRibbon = passport.StarRibbon;
			star.ClaimedStar = JobScenes.Sprited(star.gameObject, "Claimed", false);
			// Every star starts with its claimed sprite passed false and its unclaimed sprite
			// passed true.
			star.UnclaimedStar = JobScenes.Sprited(star.gameObject, "Unclaimed");
		}
		page.Star1 = stars[0];
		page.Star2 = stars[1];
		page.Star3 = stars[2];
		page.Star4 = stars[3];
		page.ComingSoonContainer = Scenes.Child(right, "ComingSoon", false);
		// The locked note is placed at (1.4, 0, 0) on the right half. Its unlock button points
		// back at the page.
		page.LockedContainer = Scenes.Child(right, "Locked", new Vector3(1.4f, 0, 0), false);
		page.LockedStarsDescription = CityScenes.Text(page.LockedContainer, "Description");
		page.LockedStars = CityScenes.Text(page.LockedContainer, "Stars");
		JobScenes.Button<PassportLocationPageUnlockButton>(page.LockedContainer, "UnlockButton", new Vector3(0, -2, -1)).LocationPage = page;
		return page;
	}

	/// <summary>
	/// The active flag only affects the stamp object. Its own SpriteRenderer is disabled in every
	/// case.
	/// </summary>
	static PassportStamp Stamp(GameObject parent, string name, bool active)
	{
		var stamp = JobScenes.Sprited(parent, name, active).AddComponent<PassportStamp>();
		stamp.GetComponent<SpriteRenderer>().enabled = false;
		stamp.CompleteSound = stamp.gameObject.AddComponent<AudioSource>();
		// The stamper child has its own AudioSource, separate from CompleteSound on the stamp. Its
		// AlphaScript is what the stamp stores as Stamper.
		var stamper = JobScenes.Sprited(stamp.gameObject, "Stamper");
		stamper.AddComponent<AudioSource>();
		stamp.Stamper = stamper.AddComponent<AlphaScript>();
		return stamp;
	}

	// Root "SouvenirPopUpScene": the playable view (title, photo, item, energy cost and weather symbols, ticket price,
	// start button or the backpack / energy upgrades), the locked view and the completed view.
	public static void SouvenirPopup()
	{
		// The popup holds three views, playable, locked and completed. All three are children of
		// the root, and each is made with active false.
		var root = Scenes.Popup("SouvenirPopUpScene");
		var popup = root.AddComponent<SouvenirPopupScript>();
		popup.SouvenirContainer = Scenes.Child(root, "Souvenir", false);
		var content = popup.SouvenirContainer;
		// Several texts are stored only as GameObjects, while others keep the text component.
		popup.SouvenirTitle = CityScenes.Text(content, "Title").gameObject;
		popup.SouvenirDescription = CityScenes.Text(content, "Description").gameObject;
		popup.SouvenirImageDescription = CityScenes.Text(content, "ImageDescription");
		popup.SouvenirImage = Scenes.Child(content, "Image");
		// The image loader is stored twice: its Image object gets an AlphaScript, and the popup
		// takes MeasureImage from the loader rather than making its own.
		popup.SouvenirPhoto = CityScenes.Image(popup.SouvenirImage);
		popup.SouvenirPhoto.Image.gameObject.AddComponent<AlphaScript>();
		popup.MeasureImage = popup.SouvenirPhoto.MeasureImage;
		popup.PhotoLoadingObject = Scenes.Child(content, "PhotoLoading", false);
		popup.EnergyCostText = CityScenes.Text(content, "EnergyCost");
		popup.EnergySymbols = JobLoopScenes.EnergySymbols(content);
		popup.SouvenirTicketPriceContainer = Scenes.Child(content, "TicketPrice", false);
		popup.SouvenirTicketPriceText = CityScenes.Text(popup.SouvenirTicketPriceContainer, "Text");
		var items = Scenes.Child(content, "Items");
		popup.AlphaItemsScript = items.AddComponent<AlphaScript>();
		popup.SouvenirItemEnabled = CityScenes.Image(Scenes.Child(items, "Item"));
		popup.LockIcon = Scenes.Child(content, "Lock", false);
		// Start, backpack and energy upgrade share y -3 and sit at x 0, -2 and 2. Start and
		// backpack each carry an AlphaScript.
		var start = JobScenes.Button<SouvenirButtonScript>(content, "StartButton", new Vector3(0, -3, -1));
		start.souvenirPopup = popup;
		start.gameObject.AddComponent<AlphaScript>();
		popup.StartButton = start.gameObject;
		var backpack = JobScenes.Button<BackpackUpgradeController>(content, "BackpackButton", new Vector3(-2, -3, -1));
		backpack.gameObject.AddComponent<AlphaScript>();
		backpack.CurrentItemsText = CityScenes.Text(backpack.gameObject, "Items");
		backpack.BagImage = CityScenes.Image(Scenes.Child(backpack.gameObject, "Bag"));
		backpack.UpgradeIcon = Scenes.Child(backpack.gameObject, "Upgrade", false);
		backpack.BackpackFullIcon = Scenes.Child(backpack.gameObject, "Full", false);
		backpack.CheckMarkIcon = Scenes.Child(backpack.gameObject, "Check", false);
		popup.BuyBackpackButton = backpack;
		// JobLoopScenes.EnergyUpgrade finishes the energy button and is given the root as well as
		// the button.
		popup.EnergyUpgradeButton = JobLoopScenes.EnergyUpgrade(JobScenes.Button<EnergyUpgradeController>(content, "EnergyUpgradeButton", new Vector3(2, -3, -1)), root);

		popup.SouvenirLockedContainer = Scenes.Child(root, "Locked", false);
		popup.SouvenirLockedTitle = CityScenes.Text(popup.SouvenirLockedContainer, "Title").gameObject;
		popup.SouvenirLockedDescription = CityScenes.Text(popup.SouvenirLockedContainer, "Description").gameObject;
		popup.SouvenirViewContainer = Scenes.Child(root, "View", false);
		popup.SouvenirViewDescription = CityScenes.Text(popup.SouvenirViewContainer, "Description").gameObject;
		popup.SouvenirItemCompleted = CityScenes.Image(Scenes.Child(popup.SouvenirViewContainer, "Item"));
		root.SetActive(true);
	}

	// Root "PostSouvenirPopUpScene": title, description, the souvenir's progress bar and award, reward total, the
	// ticket award, the friends' toplist, the collect and postcard buttons.
	public static void PostSouvenirPopup()
	{
		var root = Scenes.Popup("PostSouvenirPopUpScene");
		var post = root.AddComponent<PostSouvenirPopupScript>();
		// Everything except the root component goes under Content, which is made with active
		// false.
		var content = post.PopUpContentObject = Scenes.Child(root, "Content", false);
		post.SouvenirTitle = CityScenes.Text(content, "Title").gameObject;
		post.SouvenirDescription = CityScenes.Text(content, "Description").gameObject;
		post.RewardTotal = CityScenes.Text(content, "RewardTotal").gameObject;
		post.TicketAward = Scenes.Child(content, "TicketAward", false);
		post.SouvenirImageLoader = CityScenes.Image(Scenes.Child(content, "SouvenirImage"));
		post.ToplistSouvenirMeasureImage = JobScenes.Sprited(content, "ToplistMeasure").GetComponent<SpriteRenderer>();

		// The header is built first because both the award object and the progress bar are taken
		// from it.
		var bar = post.ProgressBarSettings = JobLoopScenes.Header(content, false);
		post.SouvenirAwardObject = bar.SouvenirAwardObject;
		post.ProgressBar = JobLoopScenes.Progress(bar.gameObject);
		post.JobToplistControllerObject = JobLoopScenes.Toplist(content, "Diploma");

		// The collect button is assembled by hand rather than with JobScenes.Button. It gets a
		// circle collider, a disabled Animator, an AlphaScript and a DestroyOnClick that removes
		// the whole popup root.
		var collect = JobScenes.Sprited(content, "CollectButton");
		collect.transform.localPosition = new Vector3(0, -3.5f, -1);
		collect.AddComponent<CircleCollider2D>();
		collect.AddComponent<PostSouvenirCollectButtonScript>();
		collect.AddComponent<Animator>().enabled = false;
		collect.AddComponent<AlphaScript>();
		collect.AddComponent<DestroyOnClick>().objectToDestroy = root;
		post.AcceptSalaryButton = collect;
		// The postcard button likewise starts with its Animator disabled.
		var share = JobScenes.Button<PostJobFacebookShareButtonScript>(content, "PostcardButton", new Vector3(2, -3.5f, -1));
		share.gameObject.AddComponent<Animator>().enabled = false;
		share.gameObject.AddComponent<AlphaScript>();
		post.SendPostcardButton = share.gameObject;
		root.SetActive(true);
	}

	// Root "AchievementsPopup": the scrolling list made from an inactive row template (texts, rewards, progress bar,
	// claim button, completed mark).
	public static void AchievementsPopup()
	{
		var root = Scenes.Popup("AchievementsPopup");
		var popup = root.AddComponent<AchievementsPopup>();
		popup.Content = Scenes.Child(root, "Content", false);
		// The list's scroller starts disabled. The row template under it is made with active false
		// at (0, 3, -1).
		popup.AchievementsContainer = Scenes.Child(popup.Content, "List");
		popup.AchievementsContainer.AddComponent<ListScrollScript>().enabled = false;
		var row = Scenes.Child(popup.AchievementsContainer, "Template", false);
		row.transform.localPosition = new Vector3(0, 3, -1);
		popup.AchievementTemplate = row;
		var item = row.AddComponent<AchievementItemScript>();
		item.TitleText = CityScenes.Text(row, "Title");
		item.DescriptionText = CityScenes.Text(row, "Description");
		item.CompletedBackground = JobScenes.Sprited(row, "CompletedBackground", false);
		item.NotCompletedBackground = JobScenes.Sprited(row, "Background");
		item.RewardsContainer = Scenes.Child(row, "Rewards");
		item.RewardsContainer.AddComponent<Animator>();
		item.TicketsAmountText = CityScenes.Text(item.RewardsContainer, "Tickets");
		item.CoinsAmountText = CityScenes.Text(item.RewardsContainer, "Coins");
		item.CompletedContainer = Scenes.Child(row, "Completed", false);
		item.CompletedContainer.AddComponent<Animator>().enabled = false;
		item.ClaimContainer = Scenes.Child(row, "Claim", false);
		// Each claim button points back at its own row's AchievementItemScript.
		JobScenes.Button<AchievementItemClaimScript>(item.ClaimContainer, "ClaimButton", new Vector3(0.5f, -0.5f, -0.1f)).Achievement = item;
		item.ProgressContainer = Scenes.Child(row, "Progress");
		item.ProgressText = CityScenes.Text(item.ProgressContainer, "Text");
		item.ProgressBar = Scenes.Child(item.ProgressContainer, "Bar");
		item.ProgressBarMid = JobScenes.Sprited(item.ProgressBar, "Mid");
		root.SetActive(true);
	}

	// The banner of a newly reached achievement; its "Disappear" clip ends in AnimationCompleted.
	static Object ReceivedAchievementPrefab()
	{
		// This is created at the scene root rather than under a popup, and each call makes a new
		// object.
		var go = new GameObject("ReceivedAchievement");
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<Animator>().enabled = false;
		go.AddComponent<ReceivedAchievementScript>().AchievementNameText = CityScenes.Text(go, "Name");
		// The parameters 0.5, the trigger cue and "Disappear" pass straight to
		// AnimationEventHost.Add, which names "AnimationCompleted" as the message.
		AnimationEventHost.Add(go, 0.5f, "AnimationCompleted", AnimationEventHost.Cues.Trigger, "Disappear");
		return go;
	}

	// Root "GuitarPopup": the guitar, its box and the next guitar, the countdown and tickets, the ready / waiting /
	// upgrade buttons (their container animates closed while a claim runs) and the guitar music.
	public static void GuitarPopup()
	{
		var root = Scenes.Popup("GuitarPopup");
		var guitar = root.AddComponent<GuitarPopupScript>();
		// Three guitar sprites and three box sprites are requested.
		guitar.GuitarSprites = JobScenes.Blanks("Guitar", 3);
		guitar.BoxSprites = JobScenes.Blanks("Box", 3);
		guitar.GuitarImage = JobScenes.Sprited(root, "Guitar").GetComponent<SpriteRenderer>();
		guitar.GuitarBox = JobScenes.Sprited(root, "Box").GetComponent<SpriteRenderer>();
		guitar.GuitarBox.gameObject.AddComponent<AlphaScript>();
		guitar.NextGuitarImage = JobScenes.Sprited(root, "NextGuitar").GetComponent<SpriteRenderer>();
		guitar.UpgradeArrow = Scenes.Child(root, "UpgradeArrow", false);
		guitar.UpgradeComplete = Scenes.Child(root, "UpgradeComplete", false);
		guitar.Countdown = CityScenes.Text(root, "Countdown");
		guitar.TicketsText = CityScenes.Text(root, "Tickets");
		guitar.IntroOverlay = Scenes.Child(root, "IntroOverlay", false);
		// The container and the ready button are both made with active false, and the waiting
		// sprite is passed false too. Only the upgrade button starts with its active flag true.
		guitar.ButtonsContainer = Scenes.Child(root, "Buttons", false);
		guitar.ButtonsContainer.AddComponent<Animator>();
		var ready = JobScenes.Button<GuitarClaimButton>(guitar.ButtonsContainer, "ReadyButton", new Vector3(-1, -3, -1), false);
		ready.Guitar = guitar;
		guitar.ReadyButton = ready.gameObject;
		guitar.WaitingButton = JobScenes.Sprited(guitar.ButtonsContainer, "WaitingButton", false);
		var upgrade = JobScenes.Button<GuitarUpgradeButton>(guitar.ButtonsContainer, "UpgradeButton", new Vector3(1, -3, -1));
		upgrade.Guitar = guitar;
		guitar.UpgradeButton = upgrade.gameObject;
		// The guitar has a single clip, and its AudioSource starts disabled.
		guitar.GuitarClips = new[] { new AudioClip() };
		guitar.GuitarSource = root.AddComponent<AudioSource>();
		guitar.GuitarSource.enabled = false;
		root.SetActive(true);
	}

	// Root "DailyRewardsPopup": the title and the seven days (backgrounds, reward, tick, amounts, tomorrow note).
	public static void DailyRewardsPopup()
	{
		var root = Scenes.Popup("DailyRewardsPopup");
		var popup = root.AddComponent<DailyRewardsPopup>();
		popup.Content = Scenes.Child(root, "Content", false);
		popup.TitleText = CityScenes.Text(popup.Content, "Title");
		popup.BottomText = CityScenes.Text(popup.Content, "Bottom").gameObject;
		// The array index runs 0 to 6 while Day runs 1 to 7, so DayScripts[0].Day is 1. The days
		// sit at x -3 through 3.
		popup.DayScripts = new DailyRewardDayScript[7];
		for (int i = 0; i < 7; i++)
		{
			var day = popup.DayScripts[i] = Scenes.Child(popup.Content, "Day" + (i + 1)).AddComponent<DailyRewardDayScript>();
			day.transform.localPosition = new Vector3(-3 + i, 0, -1);
			day.DailyRewardScript = popup;
			day.Day = i + 1;
			// Only the inactive background starts on. The active background, reward and tick are
			// each passed false.
			day.InactiveDayBackground = JobScenes.Sprited(day.gameObject, "Inactive");
			day.InactiveDayBackground.AddComponent<AlphaScript>();
			day.ActiveDayBackground = JobScenes.Sprited(day.gameObject, "Active", false);
			day.ActiveDayBackground.AddComponent<AlphaScript>();
			day.ActiveReward = JobScenes.Sprited(day.gameObject, "Reward", false);
			day.ActiveReward.AddComponent<Animator>();
			day.ActiveTick = JobScenes.Sprited(day.gameObject, "Tick", false);
			// Each tick keeps a reference back to its day. Its particles are a child of the tick,
			// so they only show where the tick does.
			day.ActiveTick.AddComponent<DailyRewardTick>().DayScript = day;
			day.ActiveTickParticles = Scenes.Child(day.ActiveTick, "Particles", false);
			day.TomorrowContainer = Scenes.Child(day.gameObject, "Tomorrow", false);
			day.DayText = CityScenes.Text(day.gameObject, "Day");
			day.AmountText = CityScenes.Text(day.gameObject, "Amount");
			day.Amount2Text = CityScenes.Text(day.gameObject, "Amount2");
		}
		root.SetActive(true);
	}

	// Root "QuestPopUpScene" (shown once its quest is read): the talking character, the quest view (title, character,
	// description, location and city marks, object and reward, the accept / deliver button) and the active-quest view.
	public static void QuestPopup()
	{
		// This is the only builder here whose Scenes.Popup call is given false. Even so,
		// SetActive(true) on the root still ends the builder.
		var root = Scenes.Popup("QuestPopUpScene", false);
		var quest = root.AddComponent<QuestPopupScript>();
		// The talker sits at z -3, further toward negative z than the quest content's button at
		// -1.
		quest.Talker = Scenes.Child(root, "Talker", false).AddComponent<QuestTalkScript>();
		quest.Talker.transform.localPosition = new Vector3(0, 0, -3);
		quest.Talker.Image = CityScenes.Image(Scenes.Child(quest.Talker.gameObject, "Character"));
		quest.Talker.ImageShadow = JobScenes.Sprited(quest.Talker.gameObject, "Shadow").GetComponent<SpriteRenderer>();

		var content = quest.QuestContainer = Scenes.Child(root, "Quest", false);
		quest.QuestTitle = CityScenes.Text(content, "Title");
		quest.QuestCharacterName = CityScenes.Text(content, "Character");
		quest.QuestDescription = CityScenes.Text(content, "Description");
		quest.QuestLocationName = CityScenes.Text(content, "Location");
		quest.QuestCharacterImage = CityScenes.Image(Scenes.Child(content, "CharacterImage"));
		quest.QuestCharacterImageShadow = JobScenes.Sprited(content, "CharacterShadow").GetComponent<SpriteRenderer>();
		quest.QuestObjectImage = CityScenes.Image(Scenes.Child(content, "Object"));
		quest.QuestRewardImage = CityScenes.Image(Scenes.Child(content, "Reward"));
		// The quest view and the active-quest view each get their own set of city marks from
		// separate Cities calls.
		quest.QuestCitiesContainer = Cities(content);
		JobScenes.Button<QuestButtonScript>(content, "AcceptButton", new Vector3(0, -3, -1)).QuestPopup = quest;

		var view = quest.QuestViewContainer = Scenes.Child(root, "View", false);
		quest.QuestViewDescription = CityScenes.Text(view, "Description").gameObject;
		quest.QuestViewLocationName = CityScenes.Text(view, "Location");
		quest.QuestViewObjectImage = CityScenes.Image(Scenes.Child(view, "Object"));
		quest.QuestViewRewardImage = CityScenes.Image(Scenes.Child(view, "Reward"));
		quest.QuestViewCitiesContainer = Cities(view);
		root.SetActive(true);
	}

	// The cities' marks on the quest map, one "City_<id>" each (hidden until the quest's city is shown).
	static GameObject Cities(GameObject parent)
	{
		var cities = Scenes.Child(parent, "Cities");
		// Each id gives one child, City_6 through City_10, and each is passed false.
		foreach (int id in new[] { 6, 7, 8, 9, 10 })
			JobScenes.Sprited(cities, "City_" + id, false);
		return cities;
	}

	// Root "EncounterPopup": the character's silhouette (its speech bubbles go under it) and the answer button template.
	public static void EncounterPopup()
	{
		var root = Scenes.Popup("EncounterPopup");
		var encounter = root.AddComponent<EncounterPopupScript>();
		// Both the silhouette and the answers are moved to z -3. The answer template is made with
		// active false at the answers' origin.
		encounter.SilouhetteContainer = Scenes.Child(root, "Silhouette");
		encounter.SilouhetteContainer.transform.localPosition = new Vector3(0, 0, -3);
		encounter.Silouhette = CityScenes.Image(Scenes.Child(encounter.SilouhetteContainer, "Image"));
		var answers = Scenes.Child(root, "Answers");
		answers.transform.localPosition = new Vector3(0, 0, -3);
		var answer = JobScenes.Button<EncounterConversationAnswerButton>(answers, "AnswerButton", Vector3.zero, false);
		answer.EncounterPopup = encounter;
		answer.Text = CityScenes.Text(answer.gameObject, "Text");
		encounter.AnswerButton = answer.gameObject;
		root.SetActive(true);
	}

	// Root "SocialPopup" (the walkers' social pin): the rate button whose five stars fold out.
	public static void SocialPopup()
	{
		var root = Scenes.Popup("SocialPopup");
		var rate = JobScenes.Button<RateButton>(root, "RateButton", new Vector3(0, 2, -1));
		rate.SocialExclamationMark = Scenes.Child(rate.gameObject, "Exclamation", false);
		rate.RateStarsContainer = Scenes.Child(root, "RateStars");
		// The Animator is added before RateStarsFoldClip because that component calls
		// GetComponent<Animator>() every frame and would fail without one.
		rate.RateStarsContainer.AddComponent<Animator>();
		rate.RateStarsContainer.AddComponent<RateStarsFoldClip>();
		rate.Stars = new GameObject[5];
		for (int i = 0; i < 5; i++)
		{
			// The five stars sit at x -2 through 2, each tinted an opaque half grey. RateNumber
			// runs 1 to 5 while the array index runs 0 to 4.
			var star = JobScenes.Button<RateStar>(rate.RateStarsContainer, "Star" + (i + 1), new Vector3(-2 + i, 0, -1));
			star.GetComponent<SpriteRenderer>().color = new Color(0.5f, 0.5f, 0.5f, 1);
			star.RateButtonController = rate;
			star.RateNumber = i + 1;
			rate.Stars[i] = star.gameObject;
		}
		root.SetActive(true);
	}

	// The HUD's level button with its XP bar.
	public static XpLevelButton XpButton(GameObject menu)
	{
		// The XP bar is a child sprite of the button and has its own XpProgressBar.
		var button = JobScenes.Button<XpLevelButton>(menu, "XpButton", new Vector3(0, -4.5f, 0));
		JobScenes.Sprited(button.gameObject, "XpBar").AddComponent<XpProgressBar>();
		return button;
	}

	// The HUD's active-quest button (opens the quest's view): its picture and unseen badge, hidden until a quest is active.
	public static ActiveQuestButtonScript ActiveQuestButton(GameObject menu)
	{
		var button = JobScenes.Button<ActiveQuestButtonScript>(menu, "ActiveQuestButton", new Vector3(-2.2f, -4.5f, 0));
		// The button's collider is switched off here, and its image and notification are made with
		// active false.
		button.GetComponent<BoxCollider2D>().enabled = false;
		button.ImageContainer = JobScenes.Sprited(button.gameObject, "Image", false);
		button.NotificationContainer = JobScenes.Sprited(button.gameObject, "Notification", false);
		button.PopupShouldView = true;
		return button;
	}

	// Root "Sight" (the older sight photo scene, a souvenir's job when the souvenir names it): "SightHandler"
	// (SightController with its cash text, sounds, white frame and the close/share prefabs), the camera and donate buttons
	// and the flash.
	public static void Sight()
	{
		// This one uses Scenes.GameRoot, not a popup root.
		var root = Scenes.GameRoot("Sight");
		var sight = Scenes.Child(root, "SightHandler").AddComponent<SightController>();
		sight.soundCash = JobScenes.Sound(sight.gameObject, "Cash");
		sight.soundCashDrop = JobScenes.Sound(sight.gameObject, "CashDrop");
		// The cash text and both links come from ArcadeScenes.Prefab, keyed by name, each with a
		// factory that builds the object it returns.
		sight.cashText = ArcadeScenes.Prefab("SightCash", () => new GameObject("Cash").AddComponent<GUIText>().gameObject).GetComponent<GUIText>();
		sight.whiteRectSprite = JobScenes.Blank("WhiteRect");
		sight.redCrossLink = ArcadeScenes.Prefab("SightRedCross", () => ArcadeScenes.Box(null, "RedCross", 0, 0).AddComponent<SightCloseButton>().gameObject);
		sight.facebookShareLink = ArcadeScenes.Prefab("SightShare", () => ArcadeScenes.Box(null, "Share", 0, 0).AddComponent<SightFacebookShareButton>().gameObject);
		// The flash starts as white with alpha 0, so it is fully transparent.
		JobScenes.Sprited(root, "FlashRect").GetComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0);
		JobScenes.Button<SightCameraButton>(root, "CameraButton", new Vector3(0, -4, -1)).soundCameraShutter = JobScenes.Sound(root, "Shutter");
		var give = JobScenes.Button<SightGiveButton>(root, "GiveButton", new Vector3(2, -4, -1));
		Scenes.Child(give.gameObject, "Value").AddComponent<TextMesh>();
		root.SetActive(true);
	}
}

// The host's part of the rate stars' fold clip, which folds them away: while its Animator's "ShowStars" is off, the stars take no taps.
public class RateStarsFoldClip : MonoBehaviour
{
	/// <summary>
	/// Runs in LateUpdate, after every Update of the frame, and reads ShowStars again each time.
	/// GetComponentsInChildren also covers a collider on this object itself, and by default it
	/// skips inactive children.
	/// </summary>
	void LateUpdate()
	{
		bool shown = GetComponent<Animator>().GetBool("ShowStars");
		foreach (var star in GetComponentsInChildren<BoxCollider2D>())
			star.enabled = shown;
	}
}
