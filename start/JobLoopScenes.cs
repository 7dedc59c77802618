/*
 * Builds the job loop's popup scenes out of code instead of scene files. Register ties each scene
 * name to a builder and each share notice to a resource factory, so the engine loop runs them only
 * when that scene or resource is asked for. Each builder makes a root with Scenes.Root or
 * Scenes.Popup, adds the scene's controller, fills the controller's fields with children made by
 * the small helpers below, and calls SetActive(true) last. Toplist, Header, Progress,
 * EnergySymbols and EnergyUpgrade are public, so other builders can reuse them. The job card,
 * friend row and résumé rows are left inactive as templates under the containers that hold them.
 */
using UnityEngine;

// The job loop's popups: newspaper with its phone call, pre-job, buy continue, post-job salary, résumé, wired as the editor would.
public static class JobLoopScenes
{
	/// <summary>
	/// The names must match the names used to open these scenes. For example, CityScenes.PinScenes
	/// sends the JOB_GAME, JOB_QUIZ and REQUEST pins to "PreJobPopUpScene" and the NEWSPAPER pin to
	/// "JobNewsPopup".
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("JobNewsPopup", News);
		EngineLoop.RegisterScene("PreJobPopUpScene", PreJob);
		EngineLoop.RegisterScene("BuyContinuePopup", BuyContinue);
		EngineLoop.RegisterScene("PostJobPopUpScene", PostJob);
		EngineLoop.RegisterScene("ResumePopup", Resume);
		EngineLoop.RegisterScene("ResumeJobPopup", ResumeJob);
		// C# gives the foreach variable a fresh copy on each pass, so each of the three lambdas
		// keeps its own name. The resource path and the notice object's name therefore always
		// agree.
		foreach (string share in new[] { "FacebookShareLoading", "FacebookShareCancelled", "FacebookShareCompleted" })
			EngineLoop.RegisterResource("GlobalResources/Facebook/" + share, () => ShareNotice(share));
	}

	// A Facebook share's notice (loading, cancelled, completed) in front of the popups; its clip removes it after 2 s.
	static Object ShareNotice(string name)
	{
		// The notice has no parent, so this is its world position. A new object is made each time
		// the resource factory is called.
		var go = new GameObject(name);
		go.transform.position = new Vector3(0, 0, -7);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<DestroyEvent>();
		AnimationEventHost.Add(go, 2, "Destroy");
		return go;
	}

	// A tappable child (sprite and collider) in front of its parent.
	static GameObject Tappable(GameObject parent, string name, float x, float y, bool active = true)
	{
		var go = Scenes.Child(parent, name, new Vector3(x, y, -1), active);
		go.AddComponent<SpriteRenderer>().sprite = JobScenes.Blank(name);
		// The collider is added after the SpriteRenderer, so Unity sizes the BoxCollider2D to that
		// sprite's bounds. Callers that need another size, such as the job card, set it
		// themselves.
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	/// <summary>
	/// Makes a named container with two inactive marks, Mark1 and Mark2. The card uses it twice,
	/// for its green marks and its red marks.
	/// </summary>
	static GameObject Marks(GameObject parent, string name)
	{
		var marks = Scenes.Child(parent, name);
		Scenes.Child(marks, "Mark1", false);
		Scenes.Child(marks, "Mark2", false);
		return marks;
	}

	// Root "JobNewsPopup": the paper (Content) with the job cards made from an inactive template and the shared job
	// detail popup, the new-paper offer and close button; the phone call (JobCall); the newspaper tutorial.
	public static void News()
	{
		// This uses Scenes.Root, not Scenes.Popup as the other builders here do. The newspaper's
		// close is the CloseButton wired to the controller below.
		var root = Scenes.Root("JobNewsPopup");
		var news = root.AddComponent<JobNewsController>();
		news.Content = Scenes.Child(root, "Content");
		news.Content.AddComponent<Animator>();
		news.NewspaperName = CityScenes.Text(news.Content, "NewspaperName");
		news.JobsContainer = Scenes.Child(news.Content, "Jobs");
		// The scroll target is the jobs container itself, so scrolling moves every card placed in
		// it.
		news.ScrollObject = news.JobsContainer;
		// Gives four card slots in a 2 by 2 grid: x is -1.5 or 1.5 and y is 2 or -1. A z of -0.1
		// keeps each card just in front of the paper.
		news.JobPositions = new[] { new Vector3(-1.5f, 2, -0.1f), new Vector3(1.5f, 2, -0.1f), new Vector3(-1.5f, -1, -0.1f), new Vector3(1.5f, -1, -0.1f) };
		// These pair with JobPositions by index, and the detail popup's frame sits 2.5 to the
		// left. Card 0 at x -1.5 gets 3.5, which lands at 1 in the paper's space, on the card's
		// right. Card 1 at x 1.5 gets 1.5, which lands at -1, on its left. The popup therefore
		// opens on the side away from its card. A z of -2 puts it in front of the cards.
		news.JobPopupPositions = new[] { new Vector3(3.5f, 0, -2), new Vector3(1.5f, 0, -2), new Vector3(3.5f, 0, -2), new Vector3(1.5f, 0, -2) };
		news.NewNewspaperContainer = Scenes.Child(news.Content, "NewNewspaper", false);
		news.NewNewspaperPriceText = CityScenes.Text(news.NewNewspaperContainer, "Price");
		// The button lives inside the offer container, which starts inactive. It can only be
		// tapped once that container is shown.
		Tappable(news.NewNewspaperContainer, "NewNewspaperButton", 0, -4).AddComponent<JobNewNewspaperButton>().Newspaper = news;
		Tappable(news.Content, "CloseButton", 2.5f, 4).AddComponent<JobNewsCloseButton>().Controller = news;

		// The detail popup is built before the card template because the template stores a
		// reference to it. Every card made from the template then shares this one popup.
		var detail = JobDetailPopup(news.Content);
		news.JobPrefab = JobCard(news, detail);
		// The phone is a child of the root, not of Content. Animating Content therefore does not
		// move the phone.
		news.JobCallContent = Phone(root, news);
		news.NewsAd = SleepScenes.NewsAd(news.Content);

		news.TutorialItem = Scenes.Child(root, "Tutorial");
		var tutorial = news.TutorialItem.AddComponent<TutorialScript>();
		// An empty chain gives the tutorial no steps to walk through.
		tutorial.TutorialChain = new TutorialChainItem[0];
		tutorial.Character = Scenes.Child(news.TutorialItem, "Character").AddComponent<TutorialCharacterScript>();
		root.SetActive(true);
	}

	// The inactive job card template: title, type icon, diplomas, frames and marks, the call-again button and its price.
	static GameObject JobCard(JobNewsController news, JobNewsJobPopup detail)
	{
		// Inactive, the template is neither drawn nor tappable. Only the template is built here;
		// the four JobPositions say where cards go.
		var go = Scenes.Child(news.Content, "JobTemplate", false);
		go.AddComponent<SpriteRenderer>().sprite = JobScenes.Blank("Card");
		// This size replaces whatever size the blank card sprite would give the collider.
		go.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 2.5f);
		go.AddComponent<AlphaScript>();
		var card = go.AddComponent<JobNewsJobPrefab>();
		card.Controller = news;
		card.JobDetailPopup = detail;
		card.JobGameSprite = JobScenes.Blank("JobGame");
		card.JobQuizSprite = JobScenes.Blank("JobQuiz");
		card.JobTitle = CityScenes.Text(go, "Title");
		card.JobTypeImage = JobScenes.Sprited(go, "Type").GetComponent<SpriteRenderer>();
		card.Diplomas = Diplomas(go);
		card.GrayFrame = Scenes.Child(go, "GrayFrame", false);
		card.GreenFrame = Scenes.Child(go, "GreenFrame", false);
		card.RedFrame = Scenes.Child(go, "RedFrame", false);
		card.GreenMarksContainer = Marks(go, "GreenMarks");
		card.RedMarksContainer = Marks(go, "RedMarks");
		// The call-again button starts hidden. Its price text is its child, so the price shows and
		// hides with it.
		var callAgain = Tappable(go, "CallAgainButton", 0, -1, false);
		card.CallAgainButton = callAgain.AddComponent<JobNewsJobCallAgainButton>();
		card.CallAgainButton.Job = card;
		card.CallAgainPrice = CityScenes.Text(callAgain, "Price");
		return go;
	}

	/// <summary>
	/// Builds the diploma view used by both the card and the detail popup. It has a three-level
	/// chain, each level with its diploma and four hidden result markers, and a "Regular" single
	/// diploma with its success and failed markers.
	/// </summary>
	static JobNewsJobDiplomas Diplomas(GameObject parent)
	{
		var diplomas = Scenes.Child(parent, "Diplomas").AddComponent<JobNewsJobDiplomas>();
		var chain = diplomas.JobChainDiplomas = Scenes.Child(diplomas.gameObject, "Chain");
		// Five slots for each level: the diploma, DiplomaSuccess, DiplomaFailed, Success and
		// Failed, at index (level - 1) * 5 + k. Level 2's diploma, for example, is at index 5 and
		// its Failed is at index 9.
		GameObject[] parts = new GameObject[15];
		for (int level = 1; level <= 3; level++)
		{
			var diploma = Scenes.Child(chain, "Job" + level + "Diploma");
			diploma.AddComponent<SpriteRenderer>();
			diploma.AddComponent<AlphaScript>();
			parts[(level - 1) * 5] = diploma;
			parts[(level - 1) * 5 + 1] = Scenes.Child(diploma, "DiplomaSuccess", false);
			parts[(level - 1) * 5 + 2] = Scenes.Child(diploma, "DiplomaFailed", false);
			parts[(level - 1) * 5 + 3] = Scenes.Child(diploma, "Success", false);
			parts[(level - 1) * 5 + 4] = Scenes.Child(diploma, "Failed", false);
		}
		// Fields are taken from the flat array in the slot order above. Moving a slot in the loop
		// changes which object each field gets.
		diplomas.Job1Diploma = parts[0]; diplomas.Job1DiplomaSuccess = parts[1]; diplomas.Job1DiplomaFailed = parts[2]; diplomas.Job1Success = parts[3]; diplomas.Job1Failed = parts[4];
		diplomas.Job2Diploma = parts[5]; diplomas.Job2DiplomaSuccess = parts[6]; diplomas.Job2DiplomaFailed = parts[7]; diplomas.Job2Success = parts[8]; diplomas.Job2Failed = parts[9];
		diplomas.Job3Diploma = parts[10]; diplomas.Job3DiplomaSuccess = parts[11]; diplomas.Job3DiplomaFailed = parts[12]; diplomas.Job3Success = parts[13]; diplomas.Job3Failed = parts[14];
		// The Regular diploma is built beside the chain, and both start active. The scripts decide
		// which one shows.
		diplomas.JobDiplomas = Scenes.Child(diplomas.gameObject, "Regular");
		diplomas.JobDiploma = JobScenes.Sprited(diplomas.JobDiplomas, "Diploma").GetComponent<SpriteRenderer>();
		diplomas.JobSuccess = Scenes.Child(diplomas.JobDiplomas, "Success", false);
		diplomas.JobFailed = Scenes.Child(diplomas.JobDiplomas, "Failed", false);
		// Three sprites in each list, the same count as the chain levels built above.
		diplomas.SuccessDiplomas = JobScenes.Blanks("SuccessDiploma", 3);
		diplomas.FailDiplomas = JobScenes.Blanks("FailDiploma", 3);
		return diplomas;
	}

	// The job detail popup (hidden until a card is tapped; a tap on it hides it): name, description, search pressure,
	// diplomas and the apply button. Its hide clip calls Hidden after 0.5 s. It is placed in a frame 2.5 left of the paper's,
	// where the first one's spot (4, 0) is on screen.
	static JobNewsJobPopup JobDetailPopup(GameObject content)
	{
		// The frame is 2.5 to the left inside Content and holds the inactive popup. The frame's
		// offset is what the JobPopupPositions values are measured from.
		var go = Scenes.Child(Scenes.Child(content, "JobPopupFrame", new Vector3(-2.5f, 0, 0)), "JobPopup", false);
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(4, 5);
		AnimationEventHost.Add(go, 0.5f, "Hidden", AnimationEventHost.Cues.Bool, "Hide");
		var popup = go.AddComponent<JobNewsJobPopup>();
		popup.JobName = CityScenes.Text(go, "Name");
		popup.JobDescription = CityScenes.Text(go, "Description");
		popup.JobPreassureBg = JobScenes.Sprited(go, "PreassureBg").GetComponent<SpriteRenderer>();
		popup.JobPreassure = JobScenes.Sprited(go, "Preassure").GetComponent<SpriteRenderer>();
		popup.PreassureBgs = JobScenes.Blanks("PreassureBg", 3);
		popup.Preassures = JobScenes.Blanks("Preassure", 3);
		popup.Diplomas = Diplomas(go);
		// The dark overlay is a child of Content, not of the popup. Showing or hiding the popup
		// does not show or hide it; its SingleAlphaScript is driven on its own.
		popup.DarkOverlay = JobScenes.Sprited(content, "DarkOverlay").AddComponent<SingleAlphaScript>();
		// The apply button sits at z -1 inside the popup, in front of the popup's own 4 by 5
		// collider.
		Tappable(go, "ApplyButton", 0, -2).AddComponent<JobNewsJobApplyButton>().Job = popup;
		return popup;
	}

	// "JobCall" (inactive): the phone dialling a number with 13 key highlights, its sounds and texts, the speech bubble;
	// in front of the popups' dark background, which would take its tap.
	static GameObject Phone(GameObject root, JobNewsController news)
	{
		var go = Scenes.Child(root, "JobCall", new Vector3(0, 0, -6), false);
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(6, 10);
		var call = go.AddComponent<JobCallController>();
		call.JobNewsControllerObject = news;
		var phoneObject = Scenes.Child(go, "Phone");
		phoneObject.AddComponent<SpriteRenderer>();
		var phone = call.Phone = phoneObject.AddComponent<JobCallPhone>();
		phone.BeforeCallSprite = JobScenes.Blank("BeforeCall");
		phone.DuringCallSprite = JobScenes.Blank("DuringCall");
		// Each text is passed on as its GameObject, so the phone can switch the whole object on
		// and off, not just set the text.
		phone.CallingText = CityScenes.Text(phoneObject, "Calling").gameObject;
		phone.DuringCallCounterText = CityScenes.Text(phoneObject, "Counter").gameObject;
		phone.CallEndedText = CityScenes.Text(phoneObject, "CallEnded").gameObject;
		phone.DialSound = JobScenes.Sound(phoneObject, "Dial");
		phone.TonesSound = JobScenes.Sound(phoneObject, "Tones");
		phone.TalkSound = JobScenes.Sound(phoneObject, "Talk");
		// Only the talk sound gets a clip here, and its length is set to 10. The dial and tones
		// sounds are left without clips.
		phone.TalkSound.clip = new AudioClip { length = 10 };
		phone.PhoneNumber = CityScenes.Text(phoneObject, "Number");
		// Thirteen key highlights, Key0 to Key12, made in index order. Entry i of the array is the
		// child named "Key" + i, and each starts inactive.
		phone.NumberClickPositions = new Transform[13];
		for (int i = 0; i < 13; i++)
			phone.NumberClickPositions[i] = Scenes.Child(phoneObject, "Key" + i, false).transform;

		var bubbleObject = Scenes.Child(go, "SpeechBubble", false);
		var bubble = call.SpeechBubble = bubbleObject.AddComponent<JobCallSpeechBubble>();
		bubble.CallingObject = Scenes.Child(bubbleObject, "Calling");
		CityScenes.Text(bubble.CallingObject, "Dots");
		// GetChild(0) finds "Dots" because it is the first child just made under CallingObject.
		// Adding another child before it would put the TextTyper on the wrong object.
		bubble.CallingDots = bubble.CallingObject.transform.GetChild(0).gameObject.AddComponent<TextTyper>();
		bubble.DuringCallObject = Scenes.Child(bubbleObject, "DuringCall");
		bubble.DuringCallObject.AddComponent<Animator>();
		bubble.AfterCallYesText = Scenes.Child(bubbleObject, "Yes", false);
		bubble.AfterCallNoText = Scenes.Child(bubbleObject, "No", false);
		return go;
	}

	// The friends' toplist (of a job or a souvenir): the connected list (friend row template; the diploma sprites named
	// diplomas1-3) and the not-connected view.
	public static JobToplistController Toplist(GameObject parent, string diplomas)
	{
		// Both views start inactive, so nothing shows until the controller picks one. The diplomas
		// argument names the three diploma sprites; job toplists pass "ToplistDiploma".
		var go = Scenes.Child(parent, "Toplist");
		var toplist = go.AddComponent<JobToplistController>();
		toplist.ConnectedContainer = Scenes.Child(go, "Connected", false);
		var connected = toplist.ConnectedContainer.AddComponent<JobToplistConnected>();
		connected.Controller = toplist;
		connected.FriendsContainer = Scenes.Child(toplist.ConnectedContainer, "Friends");
		connected.ListScroll = connected.FriendsContainer.AddComponent<ListScrollScript>();
		connected.LoadingTimeglass = Scenes.Child(toplist.ConnectedContainer, "LoadingTimeglass", false);
		connected.LoadingTimeglass.AddComponent<Animator>();
		connected.HeightObject = JobScenes.Sprited(toplist.ConnectedContainer, "Height").GetComponent<SpriteRenderer>();
		connected.JobDiplomas = JobScenes.Blanks(diplomas, 3);
		// The friend row template sits inside the same Friends object that carries the
		// ListScrollScript. Its crown, "Me" background and diploma start hidden.
		var friend = Scenes.Child(connected.FriendsContainer, "FriendTemplate", false);
		var item = friend.AddComponent<JobToplistFriendItem>();
		item.Crown = Scenes.Child(friend, "Crown", false);
		item.Crown.AddComponent<Animator>();
		item.MeBackground = Scenes.Child(friend, "Me", false);
		item.Diploma = JobScenes.Sprited(friend, "Diploma", false);
		item.PositionText = CityScenes.Text(friend, "Position");
		item.NameText = CityScenes.Text(friend, "Name");
		item.EarnedText = CityScenes.Text(friend, "Earned");
		item.Image = CityScenes.Image(Scenes.Child(friend, "Picture"));
		connected.FriendTemplate = friend;
		toplist.NotConnectedContainer = Scenes.Child(go, "NotConnected", false);
		return toplist;
	}

	// A job's toplist: the not-connected view has the connect and invite buttons.
	static JobToplistController JobToplist(GameObject parent)
	{
		// Only the job version gets these buttons, at y -4 and x of -1 and 1, in the not-connected
		// view. Other callers of Toplist get an empty not-connected view.
		var toplist = Toplist(parent, "ToplistDiploma");
		Tappable(toplist.NotConnectedContainer, "ConnectButton", -1, -4).AddComponent<JobToplistConnectButton>().Toplist = toplist;
		Tappable(toplist.NotConnectedContainer, "InviteButton", 1, -4).AddComponent<JobToplistInviteButton>();
		return toplist;
	}

	// "Energy": the weather symbols beside an energy cost.
	public static EnergyWeatherSymbols EnergySymbols(GameObject parent)
	{
		// One EnergyWeatherSymbol for each weather: sun, rain and snow. Each sits on an active
		// child of the "Energy" object.
		var symbols = Scenes.Child(parent, "Energy").AddComponent<EnergyWeatherSymbols>();
		symbols.SunSymbol = Scenes.Child(symbols.gameObject, "Sun").AddComponent<EnergyWeatherSymbol>();
		symbols.RainSymbol = Scenes.Child(symbols.gameObject, "Rain").AddComponent<EnergyWeatherSymbol>();
		symbols.SnowSymbol = Scenes.Child(symbols.gameObject, "Snow").AddComponent<EnergyWeatherSymbol>();
		return symbols;
	}

	// The energy upgrade button around energy: its EnergyUpgradeButton, the item image, the plus icon and the amount.
	public static EnergyUpgradeController EnergyUpgrade(EnergyUpgradeController energy, GameObject popup)
	{
		// This fills in a controller that already exists instead of making one. The button sits on
		// the same object and points back to the controller. ParentController is the popup root
		// passed in.
		var go = energy.gameObject;
		go.AddComponent<EnergyUpgradeButton>().ButtonController = energy;
		energy.ParentController = popup;
		energy.EnergyItemImage = CityScenes.Image(Scenes.Child(go, "Item"));
		// The plus icon and the amount start hidden, while the item image stays visible.
		energy.PlusIcon = Scenes.Child(go, "Plus", false);
		energy.AmountObject = Scenes.Child(go, "Amount", false);
		energy.AmountText = CityScenes.Text(energy.AmountObject, "Text");
		return energy;
	}

	// Root "PreJobPopUpScene": the job's name, type, salary, energy cost with the weather symbols and description,
	// the start button or the energy upgrade (item image, count or plus), and the toplist.
	public static void PreJob()
	{
		var root = Scenes.Popup("PreJobPopUpScene");
		var pre = root.AddComponent<PreJobController>();
		// The whole content sits under an inactive container, so the popup shows nothing until the
		// controller activates it.
		pre.container = Scenes.Child(root, "Container", false);
		pre.contentObject = Scenes.Child(pre.container, "Content");
		var content = pre.contentObject;
		pre.GameSprite = JobScenes.Blank("Game");
		pre.QuizSprite = JobScenes.Blank("Quiz");
		pre.JobTypeImage = JobScenes.Sprited(content, "JobType").GetComponent<SpriteRenderer>();
		pre.JobName = CityScenes.Text(content, "JobName");
		pre.JobDescription = CityScenes.Text(content, "Description");
		pre.energyCostText = CityScenes.Text(content, "EnergyCost");
		pre.MaxSalaryText = CityScenes.Text(content, "MaxSalary");
		pre.JobTypeText = CityScenes.Text(content, "JobTypeText");
		pre.EnergySymbols = EnergySymbols(content);
		pre.EnergyContainer = pre.EnergySymbols.gameObject;
		// The start button and the energy upgrade button both sit at (0, -3, -1), and both are
		// active as built. The controller holds both of them.
		pre.StartButton = Tappable(content, "StartButton", 0, -3);
		pre.StartButton.AddComponent<PreJobStartButton>().preJobController = pre;
		pre.ButtonAlpha = pre.StartButton.AddComponent<AlphaScript>();
		pre.EnergyUpgradeButton = EnergyUpgrade(Tappable(content, "EnergyUpgradeButton", 0, -3).AddComponent<EnergyUpgradeController>(), root);
		pre.Toplist = JobToplist(content);
		root.SetActive(true);
	}

	// Root "BuyContinuePopup": the continue's ticket price, the buy button and the loading overlay.
	public static void BuyContinue()
	{
		var root = Scenes.Popup("BuyContinuePopup");
		var buy = root.AddComponent<BuyContinueScript>();
		buy.ContinuePriceText = CityScenes.Text(root, "Price");
		buy.LoadingContainer = Scenes.Child(root, "Loading", false);
		buy.LoadingContainer.AddComponent<Animator>();
		Tappable(root, "BuyButton", 0, -2).AddComponent<BuyContinueButtonScript>().BuyContinue = buy;
		root.SetActive(true);
	}

	// Root "PostJobPopUpScene": header bar with the diploma award, progress bar, salary/wallet/total values, wallet
	// upgrade button, share and collect buttons, the toplist.
	public static void PostJob()
	{
		var root = Scenes.Popup("PostJobPopUpScene");
		var post = root.AddComponent<PostJobController>();
		post.PopUpBackground = JobScenes.Sprited(root, "Background");
		var content = post.PopUpContentObject = Scenes.Child(root, "Content");
		post.JobNameText = CityScenes.Text(content, "JobName");
		post.IntroOverlay = Scenes.Child(content, "IntroOverlay", false);

		// True gives the header's awards halo particles; other callers of Header can leave them
		// out.
		var bar = post.ProgressBarSettings = Header(content, true);
		bar.GrayDiplomaSprites = JobScenes.Blanks("GrayDiploma", 3);
		bar.SuccessDiplomaSprites = JobScenes.Blanks("SuccessDiploma", 3);
		post.DiplomaAwardObject = bar.DiplomaAwardObject;
		// Only the diploma award is set to stamp; the souvenir award from the same header keeps
		// its default.
		post.DiplomaAwardObject.shouldStamp = true;
		// The gray sprite is the award's own renderer. The animated sprite is the renderer on its
		// "Active" child, which Award builds disabled.
		bar.GrayDiplomaSprite = bar.DiplomaAwardObject.GetComponent<SpriteRenderer>();
		bar.AnimateDiplomaSprite = bar.DiplomaAwardObject.activeAward.GetComponent<SpriteRenderer>();
		bar.x2Object = Scenes.Child(bar.gameObject, "x2", false);
		// The progress bar is built under the header object, so it moves with the header.
		post.ProgressBar = Progress(bar.gameObject);

		var values = post.PostJobValuesObject = Scenes.Child(content, "Values").AddComponent<PostJobValues>();
		values.SalaryValueObject = CityScenes.Text(values.gameObject, "Salary");
		values.SalaryWalletValueObject = CityScenes.Text(values.gameObject, "Wallet");
		values.SalaryWalletPercentObject = CityScenes.Text(values.gameObject, "WalletPercent");
		values.TotalValueObject = CityScenes.Text(values.gameObject, "Total");

		// Background and ActiveItems show at once, while the plus, upgrade and maximum icons start
		// hidden.
		var wallet = Tappable(content, "WalletButton", -2, -2);
		wallet.AddComponent<Animator>();
		var upgrade = post.UpgradeWalletButton = wallet.AddComponent<UpgradeWalletScript>();
		upgrade.WalletIcon = CityScenes.Image(Scenes.Child(wallet, "Icon"));
		upgrade.ButtonActiveItems = Scenes.Child(wallet, "ActiveItems");
		upgrade.ButtonBackground = Scenes.Child(wallet, "Background");
		upgrade.PlusIcon = Scenes.Child(wallet, "Plus", false);
		upgrade.UpgradeIcon = Scenes.Child(wallet, "Upgrade", false);
		upgrade.HaveMaximumWalletIcon = Scenes.Child(wallet, "Maximum", false);

		post.FbShareButton = Tappable(content, "ShareButton", 2, -2);
		// The share and collect buttons both get Animators that start disabled.
		post.FbShareButton.AddComponent<Animator>().enabled = false;
		post.FbShareButton.AddComponent<AlphaScript>();
		post.FbShareButton.AddComponent<PostJobFacebookShareButtonScript>();
		post.AcceptSalaryButton = Tappable(content, "CollectButton", 0, -3.5f);
		post.AcceptSalaryButton.AddComponent<Animator>().enabled = false;
		post.AcceptSalaryButton.AddComponent<AlphaScript>();
		post.AcceptSalaryButton.AddComponent<PostJobCollectButton>();
		// Tapping collect destroys the whole popup root. PostJobCollectButton sits on the same
		// button.
		post.AcceptSalaryButton.AddComponent<DestroyOnClick>().objectToDestroy = root;

		post.JobToplistControllerObject = JobToplist(content);
		root.SetActive(true);
	}

	// "Header" of a finished job or souvenir: QuestionHeaderBarSettings with the header sprite, the bar marker and the diploma
	// and souvenir awards.
	public static QuestionHeaderBarSettings Header(GameObject content, bool haloParticles)
	{
		var header = Scenes.Child(content, "Header");
		var bar = header.AddComponent<QuestionHeaderBarSettings>();
		bar.headerSpriteRenderer = JobScenes.Sprited(header, "HeaderSprite").GetComponent<SpriteRenderer>();
		// Ten header sprites for the one header renderer.
		bar.HeaderSprites = JobScenes.Blanks("Header", 10);
		bar.BarMarker = Scenes.Child(header, "BarMarker", false);
		bar.DiplomaAwardContainer = Scenes.Child(header, "DiplomaAward", false);
		bar.DiplomaAwardObject = Award(bar.DiplomaAwardContainer, haloParticles);
		bar.SouvenirAwardContainer = Scenes.Child(header, "SouvenirAward", false);
		bar.SouvenirAwardObject = Award(bar.SouvenirAwardContainer, haloParticles);
		return bar;
	}

	// An award: its gray sprite, the awarded sprite (hidden renderer), halo (with particles or not), stamps.
	static QuestionGameAward Award(GameObject parent, bool haloParticles)
	{
		var go = JobScenes.Sprited(parent, "Award");
		go.AddComponent<Animator>();
		var award = go.AddComponent<QuestionGameAward>();
		award.activeAward = JobScenes.Sprited(go, "Active");
		// The Active object stays active, but its renderer is turned off. Its stamp children still
		// exist, but it draws nothing itself.
		award.activeAward.GetComponent<SpriteRenderer>().enabled = false;
		award.Halo = Scenes.Child(go, "Halo", false);
		// Without particles the Halo is just an empty inactive child.
		if (haloParticles)
			Scenes.Child(award.Halo, "Particles").AddComponent<ParticleSystem>();
		// The stamps are children of the Active object, so they move with it. The separate Stamp
		// below carries its own alpha and sound.
		award.FailStamp = Scenes.Child(award.activeAward, "FailStamp", false);
		award.SuccessStamp = Scenes.Child(award.activeAward, "SuccessStamp", false);
		award.Stamp = JobScenes.Sprited(go, "Stamp", false);
		award.Stamp.AddComponent<AlphaScript>();
		award.Stamp.AddComponent<AudioSource>();
		return award;
	}

	// "ProgressBar" in the header: ProgressBar with its stars and glow particles.
	public static GameObject Progress(GameObject header)
	{
		var progress = JobScenes.Sprited(header, "ProgressBar");
		var progressBar = progress.AddComponent<ProgressBar>();
		progressBar.ProgressStars = Scenes.Child(progress, "Stars");
		progressBar.ProgressStars.AddComponent<ParticleSystem>();
		progressBar.ProgressGlow = Scenes.Child(progress, "Glow");
		progressBar.ProgressGlow.AddComponent<ParticleSystem>();
		return progress;
	}

	// Root "ResumePopup": diplomas count and bar, the list (single job and job chain templates), sort buttons.
	public static void Resume()
	{
		var root = Scenes.Popup("ResumePopup");
		var resume = root.AddComponent<ResumePopup>();
		resume.Content = Scenes.Child(root, "Content");
		// The SpriteMask under Content can clip the list's sprites.
		Scenes.Child(resume.Content, "Mask").AddComponent<SpriteMask>();
		resume.JobsCollectedText = CityScenes.Text(resume.Content, "Collected");
		resume.ProgressBarGreen = Scenes.Child(resume.Content, "ProgressBarGreen", false);
		resume.ProgressBar = resume.ProgressBarGreen.AddComponent<PassportStarProgressBar>();
		Scenes.Child(resume.ProgressBarGreen, "Bar");
		resume.JobsContainer = Scenes.Child(resume.Content, "Jobs");
		var scroll = resume.JobsContainer.AddComponent<ListScrollScript>();
		// The list scroll starts disabled.
		scroll.enabled = false;
		resume.JobTemplate = ResumeJobTemplate(resume.JobsContainer);
		resume.JobChainTemplate = ResumeChainTemplate(resume.JobsContainer);
		var sorts = new[] { ResumePopupOrder.Name, ResumePopupOrder.Diploma, ResumePopupOrder.Crown };
		for (int i = 0; i < sorts.Length; i++)
		{
			// The x position is i * 1.5 - 1.5, giving -1.5, 0 and 1.5 for Name, Diploma and Crown
			// at y 4.5. Each button is named from the enum value, for example "SortName".
			var sort = Tappable(resume.Content, "Sort" + sorts[i], i * 1.5f - 1.5f, 4.5f).AddComponent<ResumeSortButton>();
			sort.Popup = resume;
			sort.SortOrder = sorts[i];
		}
		root.SetActive(true);
	}

	static GameObject ResumeJobTemplate(GameObject container)
	{
		// The single-job row template is tappable but inactive, placed at (1.2, 3, -1) in the
		// list.
		var go = Tappable(container, "JobTemplate", 1.2f, 3, false);
		go.AddComponent<AlphaScript>();
		var job = go.AddComponent<ResumeJobScript>();
		job.Name = CityScenes.Text(go, "Name");
		job.Diploma = JobScenes.Sprited(go, "Diploma").GetComponent<SpriteRenderer>();
		job.FailDiploma = JobScenes.Blanks("FailDiploma", 3);
		job.SuccessDiploma = JobScenes.Blanks("SuccessDiploma", 3);
		job.Success = Scenes.Child(go, "Success", false);
		job.Fail = Scenes.Child(go, "Fail", false);
		job.Crown = Scenes.Child(go, "Crown", false);
		job.CompleteBackground = Scenes.Child(go, "Complete", false);
		job.NotCompleteBackground = Scenes.Child(go, "NotComplete", false);
		return go;
	}

	// A chain row: name and three level buttons, each with alpha, backgrounds, diploma, marks and crown.
	static GameObject ResumeChainTemplate(GameObject container)
	{
		var go = Scenes.Child(container, "JobChainTemplate", false);
		// Unlike the single-job row, the chain row has no collider of its own. Its three level
		// buttons take the taps.
		go.transform.localPosition = new Vector3(0, 3, 0);
		var chain = go.AddComponent<ResumeChainJobScript>();
		chain.Name = CityScenes.Text(go, "Name");
		chain.JobNameAlpha = chain.Name.gameObject.AddComponent<AlphaScript>();
		chain.JobNameSuccessBackground = Scenes.Child(go, "NameSuccess", false);
		chain.JobNameFailedBackground = Scenes.Child(go, "NameFailed", false);
		chain.FailDiploma = JobScenes.Blanks("FailDiploma", 3);
		chain.SuccessDiploma = JobScenes.Blanks("SuccessDiploma", 3);
		// Seven objects per level, in a fixed order: alpha, success background, failed background,
		// diploma renderer, Success, Fail and Crown. The casts below read them back by that index.
		var parts = new object[3][];
		for (int level = 1; level <= 3; level++)
		{
			// The x position is level * 1.5 - 3, giving -1.5, 0 and 1.5 for levels 1 to 3. Each
			// button records its level number, 1 to 3.
			var job = Tappable(go, "Job" + level, level * 1.5f - 3, 0);
			var button = job.AddComponent<ResumeChainJobButtonScript>();
			button.ChainJob = chain;
			button.Job = level;
			parts[level - 1] = new object[] { job.AddComponent<AlphaScript>(), Scenes.Child(job, "SuccessBackground", false), Scenes.Child(job, "FailedBackground", false),
				JobScenes.Sprited(job, "Diploma").GetComponent<SpriteRenderer>(), Scenes.Child(job, "Success", false), Scenes.Child(job, "Fail", false), Scenes.Child(job, "Crown", false) };
		}
		// A mismatched order fails at these casts with an InvalidCastException when the types
		// differ, such as an AlphaScript read as a GameObject. Swapping two GameObject slots is
		// not caught.
		chain.Job1Alpha = (AlphaScript)parts[0][0]; chain.Job1SuccessBackground = (GameObject)parts[0][1]; chain.Job1FailedBackground = (GameObject)parts[0][2];
		chain.Diploma1 = (SpriteRenderer)parts[0][3]; chain.Success1 = (GameObject)parts[0][4]; chain.Fail1 = (GameObject)parts[0][5]; chain.Crown1 = (GameObject)parts[0][6];
		chain.Job2Alpha = (AlphaScript)parts[1][0]; chain.Job2SuccessBackground = (GameObject)parts[1][1]; chain.Job2FailedBackground = (GameObject)parts[1][2];
		chain.Diploma2 = (SpriteRenderer)parts[1][3]; chain.Success2 = (GameObject)parts[1][4]; chain.Fail2 = (GameObject)parts[1][5]; chain.Crown2 = (GameObject)parts[1][6];
		chain.Job3Alpha = (AlphaScript)parts[2][0]; chain.Job3SuccessBackground = (GameObject)parts[2][1]; chain.Job3FailedBackground = (GameObject)parts[2][2];
		chain.Diploma3 = (SpriteRenderer)parts[2][3]; chain.Success3 = (GameObject)parts[2][4]; chain.Fail3 = (GameObject)parts[2][5]; chain.Crown3 = (GameObject)parts[2][6];
		return go;
	}

	// Root "ResumeJobPopup": one job's diploma and stamps, where it is offered, its toplist.
	public static void ResumeJob()
	{
		// Made the same way as the other popups. It reuses the job toplist with its connect and
		// invite buttons, and the same fail and success diploma sprite sets of three.
		var root = Scenes.Popup("ResumeJobPopup");
		var popup = root.AddComponent<ResumeJobPopup>();
		popup.Content = Scenes.Child(root, "Content");
		popup.JobNameText = CityScenes.Text(popup.Content, "JobName");
		popup.LocationsText = CityScenes.Text(popup.Content, "Locations");
		popup.SuccessStamp = Scenes.Child(popup.Content, "SuccessStamp", false);
		popup.FailedStamp = Scenes.Child(popup.Content, "FailedStamp", false);
		popup.Diploma = JobScenes.Sprited(popup.Content, "Diploma").GetComponent<SpriteRenderer>();
		popup.FailDiplomas = JobScenes.Blanks("FailDiploma", 3);
		popup.SuccessDiplomas = JobScenes.Blanks("SuccessDiploma", 3);
		popup.Toplist = JobToplist(popup.Content);
		root.SetActive(true);
	}
}
