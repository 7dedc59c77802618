using TMPro;
using UnityEngine;

// The job loop's popups: newspaper with its phone call, pre-job, buy continue, post-job salary, résumé, wired as the editor would.
public static class JobLoopScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("JobNewsPopup", News);
		EngineLoop.RegisterScene("PreJobPopUpScene", PreJob);
		EngineLoop.RegisterScene("BuyContinuePopup", BuyContinue);
		EngineLoop.RegisterScene("PostJobPopUpScene", PostJob);
		EngineLoop.RegisterScene("ResumePopup", Resume);
		EngineLoop.RegisterScene("ResumeJobPopup", ResumeJob);
	}

	static GameObject Child(GameObject parent, string name, bool active = true) => Scenes.Child(parent, name, active);
	static TextMeshPro Text(GameObject parent, string name) => CityScenes.Text(parent, name);
	static Sprite Blank(string name) => JobScenes.Blank(name);
	static Sprite[] Blanks(string name, int count)
	{
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = Blank(name + (i + 1));
		return sprites;
	}

	static SpriteRenderer Sprited(GameObject parent, string name, bool active = true)
	{
		var renderer = Child(parent, name, active).AddComponent<SpriteRenderer>();
		renderer.sprite = Blank(name);
		return renderer;
	}

	// A tappable child (sprite and collider) in front of its parent.
	static GameObject Tappable(GameObject parent, string name, float x, float y, bool active = true)
	{
		var go = Child(parent, name, active);
		go.transform.localPosition = new Vector3(x, y, -1);
		go.AddComponent<SpriteRenderer>().sprite = Blank(name);
		go.AddComponent<BoxCollider2D>();
		return go;
	}

	static GameObject Marks(GameObject parent, string name)
	{
		var marks = Child(parent, name);
		Child(marks, "Mark1", false);
		Child(marks, "Mark2", false);
		return marks;
	}

	// Root "JobNewsPopup": the paper (Content) with the job cards made from an inactive template and the shared job
	// detail popup, the new-paper offer and close button; the phone call (JobCall); the newspaper tutorial.
	public static void News()
	{
		var root = new GameObject("JobNewsPopup");
		root.SetActive(false);
		var news = root.AddComponent<JobNewsController>();
		news.Content = Child(root, "Content");
		news.Content.AddComponent<Animator>();
		news.NewspaperName = Text(news.Content, "NewspaperName");
		news.JobsContainer = Child(news.Content, "Jobs");
		news.ScrollObject = news.JobsContainer;
		news.JobPositions = new[] { new Vector3(-1.5f, 2, -0.1f), new Vector3(1.5f, 2, -0.1f), new Vector3(-1.5f, -1, -0.1f), new Vector3(1.5f, -1, -0.1f) };
		news.JobPopupPositions = new[] { new Vector3(1, 0, -2), new Vector3(-1, 0, -2), new Vector3(1, 0, -2), new Vector3(-1, 0, -2) };
		news.NewNewspaperContainer = Child(news.Content, "NewNewspaper", false);
		news.NewNewspaperPriceText = Text(news.NewNewspaperContainer, "Price");
		Tappable(news.NewNewspaperContainer, "NewNewspaperButton", 0, -4).AddComponent<JobNewNewspaperButton>().Newspaper = news;
		Tappable(news.Content, "CloseButton", 2.5f, 4).AddComponent<JobNewsCloseButton>().Controller = news;

		var detail = JobDetailPopup(news.Content);
		news.JobPrefab = JobCard(news, detail);
		news.JobCallContent = Phone(root, news);

		news.TutorialItem = Child(root, "Tutorial");
		var tutorial = news.TutorialItem.AddComponent<TutorialScript>();
		tutorial.TutorialChain = new TutorialChainItem[0];
		tutorial.Character = Child(news.TutorialItem, "Character").AddComponent<TutorialCharacterScript>();
		root.SetActive(true);
	}

	// The inactive job card template: title, type icon, diplomas, frames and marks, the call-again button and its price.
	static GameObject JobCard(JobNewsController news, JobNewsJobPopup detail)
	{
		var go = Child(news.Content, "JobTemplate", false);
		go.AddComponent<SpriteRenderer>().sprite = Blank("Card");
		go.AddComponent<BoxCollider2D>().size = new Vector2(2.5f, 2.5f);
		go.AddComponent<AlphaScript>();
		var card = go.AddComponent<JobNewsJobPrefab>();
		card.Controller = news;
		card.JobDetailPopup = detail;
		card.JobGameSprite = Blank("JobGame");
		card.JobQuizSprite = Blank("JobQuiz");
		card.JobTitle = Text(go, "Title");
		card.JobTypeImage = Sprited(go, "Type");
		card.Diplomas = Diplomas(go);
		card.GrayFrame = Child(go, "GrayFrame", false);
		card.GreenFrame = Child(go, "GreenFrame", false);
		card.RedFrame = Child(go, "RedFrame", false);
		card.GreenMarksContainer = Marks(go, "GreenMarks");
		card.RedMarksContainer = Marks(go, "RedMarks");
		var callAgain = Tappable(go, "CallAgainButton", 0, -1, false);
		card.CallAgainButton = callAgain.AddComponent<JobNewsJobCallAgainButton>();
		card.CallAgainButton.Job = card;
		card.CallAgainPrice = Text(callAgain, "Price");
		return go;
	}

	static JobNewsJobDiplomas Diplomas(GameObject parent)
	{
		var diplomas = Child(parent, "Diplomas").AddComponent<JobNewsJobDiplomas>();
		var chain = diplomas.JobChainDiplomas = Child(diplomas.gameObject, "Chain");
		GameObject[] parts = new GameObject[15];
		for (int level = 1; level <= 3; level++)
		{
			var diploma = Child(chain, "Job" + level + "Diploma");
			diploma.AddComponent<SpriteRenderer>();
			diploma.AddComponent<AlphaScript>();
			parts[(level - 1) * 5] = diploma;
			parts[(level - 1) * 5 + 1] = Child(diploma, "DiplomaSuccess", false);
			parts[(level - 1) * 5 + 2] = Child(diploma, "DiplomaFailed", false);
			parts[(level - 1) * 5 + 3] = Child(diploma, "Success", false);
			parts[(level - 1) * 5 + 4] = Child(diploma, "Failed", false);
		}
		diplomas.Job1Diploma = parts[0]; diplomas.Job1DiplomaSuccess = parts[1]; diplomas.Job1DiplomaFailed = parts[2]; diplomas.Job1Success = parts[3]; diplomas.Job1Failed = parts[4];
		diplomas.Job2Diploma = parts[5]; diplomas.Job2DiplomaSuccess = parts[6]; diplomas.Job2DiplomaFailed = parts[7]; diplomas.Job2Success = parts[8]; diplomas.Job2Failed = parts[9];
		diplomas.Job3Diploma = parts[10]; diplomas.Job3DiplomaSuccess = parts[11]; diplomas.Job3DiplomaFailed = parts[12]; diplomas.Job3Success = parts[13]; diplomas.Job3Failed = parts[14];
		diplomas.JobDiplomas = Child(diplomas.gameObject, "Regular");
		diplomas.JobDiploma = Sprited(diplomas.JobDiplomas, "Diploma");
		diplomas.JobSuccess = Child(diplomas.JobDiplomas, "Success", false);
		diplomas.JobFailed = Child(diplomas.JobDiplomas, "Failed", false);
		diplomas.SuccessDiplomas = Blanks("SuccessDiploma", 3);
		diplomas.FailDiplomas = Blanks("FailDiploma", 3);
		return diplomas;
	}

	// The job detail popup (hidden until a card is tapped; a tap on it hides it): name, description, search pressure,
	// diplomas and the apply button. Its hide clip calls Hidden after 0.5 s.
	static JobNewsJobPopup JobDetailPopup(GameObject content)
	{
		var go = Child(content, "JobPopup", false);
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(4, 5);
		AnimatorBoolEvent.Add(go, "Hide", 0.5f, "Hidden");
		var popup = go.AddComponent<JobNewsJobPopup>();
		popup.JobName = Text(go, "Name");
		popup.JobDescription = Text(go, "Description");
		popup.JobPreassureBg = Sprited(go, "PreassureBg");
		popup.JobPreassure = Sprited(go, "Preassure");
		popup.PreassureBgs = Blanks("PreassureBg", 3);
		popup.Preassures = Blanks("Preassure", 3);
		popup.Diplomas = Diplomas(go);
		popup.DarkOverlay = Sprited(content, "DarkOverlay").gameObject.AddComponent<SingleAlphaScript>();
		Tappable(go, "ApplyButton", 0, -2).AddComponent<JobNewsJobApplyButton>().Job = popup;
		return popup;
	}

	// "JobCall" (inactive): the phone dialling a number with 13 key highlights, its sounds and texts, the speech bubble.
	static GameObject Phone(GameObject root, JobNewsController news)
	{
		var go = Child(root, "JobCall", false);
		go.AddComponent<Animator>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(6, 10);
		var call = go.AddComponent<JobCallController>();
		call.JobNewsControllerObject = news;
		var phoneObject = Child(go, "Phone");
		phoneObject.AddComponent<SpriteRenderer>();
		var phone = call.Phone = phoneObject.AddComponent<JobCallPhone>();
		phone.BeforeCallSprite = Blank("BeforeCall");
		phone.DuringCallSprite = Blank("DuringCall");
		phone.CallingText = Text(phoneObject, "Calling").gameObject;
		phone.DuringCallCounterText = Text(phoneObject, "Counter").gameObject;
		phone.CallEndedText = Text(phoneObject, "CallEnded").gameObject;
		phone.DialSound = JobScenes.Sound(phoneObject, "Dial");
		phone.TonesSound = JobScenes.Sound(phoneObject, "Tones");
		phone.TalkSound = JobScenes.Sound(phoneObject, "Talk");
		phone.TalkSound.clip = new AudioClip { length = 10 };
		phone.PhoneNumber = Text(phoneObject, "Number");
		phone.NumberClickPositions = new Transform[13];
		for (int i = 0; i < 13; i++)
			phone.NumberClickPositions[i] = Child(phoneObject, "Key" + i, false).transform;

		var bubbleObject = Child(go, "SpeechBubble", false);
		var bubble = call.SpeechBubble = bubbleObject.AddComponent<JobCallSpeechBubble>();
		bubble.CallingObject = Child(bubbleObject, "Calling");
		Text(bubble.CallingObject, "Dots");
		bubble.CallingDots = bubble.CallingObject.transform.GetChild(0).gameObject.AddComponent<TextTyper>();
		bubble.DuringCallObject = Child(bubbleObject, "DuringCall");
		bubble.DuringCallObject.AddComponent<Animator>();
		bubble.AfterCallYesText = Child(bubbleObject, "Yes", false);
		bubble.AfterCallNoText = Child(bubbleObject, "No", false);
		return go;
	}

	// The friends' toplist of a job: connected list (friend row template) and the not-connected view with connect/invite.
	static JobToplistController Toplist(GameObject parent)
	{
		var go = Child(parent, "Toplist", false);
		var toplist = go.AddComponent<JobToplistController>();
		toplist.ConnectedContainer = Child(go, "Connected", false);
		var connected = toplist.ConnectedContainer.AddComponent<JobToplistConnected>();
		connected.Controller = toplist;
		connected.FriendsContainer = Child(toplist.ConnectedContainer, "Friends");
		connected.ListScroll = connected.FriendsContainer.AddComponent<ListScrollScript>();
		connected.LoadingTimeglass = Child(toplist.ConnectedContainer, "LoadingTimeglass", false);
		connected.LoadingTimeglass.AddComponent<Animator>();
		connected.HeightObject = Sprited(toplist.ConnectedContainer, "Height");
		connected.JobDiplomas = Blanks("ToplistDiploma", 3);
		var friend = Child(connected.FriendsContainer, "FriendTemplate", false);
		var item = friend.AddComponent<JobToplistFriendItem>();
		item.Crown = Child(friend, "Crown", false);
		item.Crown.AddComponent<Animator>();
		item.MeBackground = Child(friend, "Me", false);
		item.Diploma = Sprited(friend, "Diploma", false).gameObject;
		item.PositionText = Text(friend, "Position");
		item.NameText = Text(friend, "Name");
		item.EarnedText = Text(friend, "Earned");
		item.Image = CityScenes.Image(Child(friend, "Picture"));
		connected.FriendTemplate = friend;
		toplist.NotConnectedContainer = Child(go, "NotConnected", false);
		Tappable(toplist.NotConnectedContainer, "ConnectButton", -1, -4).AddComponent<JobToplistConnectButton>().Toplist = toplist;
		Tappable(toplist.NotConnectedContainer, "InviteButton", 1, -4).AddComponent<JobToplistInviteButton>();
		go.SetActive(true);
		return toplist;
	}

	// Root "PreJobPopUpScene": the job's name, type, salary, energy cost with the weather symbols and description,
	// the start button or the energy upgrade (item image, count or plus), and the toplist.
	public static void PreJob()
	{
		var root = new GameObject("PreJobPopUpScene");
		root.SetActive(false);
		root.AddComponent<Popup>();
		var pre = root.AddComponent<PreJobController>();
		pre.container = Child(root, "Container", false);
		pre.contentObject = Child(pre.container, "Content");
		var content = pre.contentObject;
		pre.GameSprite = Blank("Game");
		pre.QuizSprite = Blank("Quiz");
		pre.JobTypeImage = Sprited(content, "JobType");
		pre.JobName = Text(content, "JobName");
		pre.JobDescription = Text(content, "Description");
		pre.energyCostText = Text(content, "EnergyCost");
		pre.MaxSalaryText = Text(content, "MaxSalary");
		pre.JobTypeText = Text(content, "JobTypeText");
		pre.EnergyContainer = Child(content, "Energy");
		pre.EnergySymbols = pre.EnergyContainer.AddComponent<EnergyWeatherSymbols>();
		pre.EnergySymbols.SunSymbol = Child(pre.EnergyContainer, "Sun").AddComponent<EnergyWeatherSymbol>();
		pre.EnergySymbols.RainSymbol = Child(pre.EnergyContainer, "Rain").AddComponent<EnergyWeatherSymbol>();
		pre.EnergySymbols.SnowSymbol = Child(pre.EnergyContainer, "Snow").AddComponent<EnergyWeatherSymbol>();
		pre.StartButton = Tappable(content, "StartButton", 0, -3);
		pre.StartButton.AddComponent<PreJobStartButton>().preJobController = pre;
		pre.ButtonAlpha = pre.StartButton.AddComponent<AlphaScript>();
		var upgrade = Tappable(content, "EnergyUpgradeButton", 0, -3);
		var energy = pre.EnergyUpgradeButton = upgrade.AddComponent<EnergyUpgradeController>();
		upgrade.AddComponent<EnergyUpgradeButton>().ButtonController = energy;
		energy.ParentController = root;
		energy.EnergyItemImage = CityScenes.Image(Child(upgrade, "Item"));
		energy.PlusIcon = Child(upgrade, "Plus", false);
		energy.AmountObject = Child(upgrade, "Amount", false);
		energy.AmountText = Text(energy.AmountObject, "Text");
		pre.Toplist = Toplist(content);
		root.SetActive(true);
	}

	// Root "BuyContinuePopup": the continue's ticket price, the buy button and the loading overlay.
	public static void BuyContinue()
	{
		var root = new GameObject("BuyContinuePopup");
		root.SetActive(false);
		root.AddComponent<Popup>();
		var buy = root.AddComponent<BuyContinueScript>();
		buy.ContinuePriceText = Text(root, "Price");
		buy.LoadingContainer = Child(root, "Loading", false);
		buy.LoadingContainer.AddComponent<Animator>();
		Tappable(root, "BuyButton", 0, -2).AddComponent<BuyContinueButtonScript>().BuyContinue = buy;
		root.SetActive(true);
	}

	// Root "PostJobPopUpScene": header bar with the diploma award, progress bar, salary/wallet/total values, wallet
	// upgrade button, share and collect buttons, the toplist.
	public static void PostJob()
	{
		var root = new GameObject("PostJobPopUpScene");
		root.SetActive(false);
		root.AddComponent<Popup>();
		var post = root.AddComponent<PostJobController>();
		post.PopUpBackground = Sprited(root, "Background").gameObject;
		var content = post.PopUpContentObject = Child(root, "Content");
		post.JobNameText = Text(content, "JobName");
		post.IntroOverlay = Child(content, "IntroOverlay", false);

		var header = Child(content, "Header");
		var bar = post.ProgressBarSettings = header.AddComponent<QuestionHeaderBarSettings>();
		bar.headerSpriteRenderer = Sprited(header, "HeaderSprite");
		bar.HeaderSprites = Blanks("Header", 10);
		bar.BarMarker = Child(header, "BarMarker", false);
		bar.GrayDiplomaSprites = Blanks("GrayDiploma", 3);
		bar.SuccessDiplomaSprites = Blanks("SuccessDiploma", 3);
		bar.DiplomaAwardContainer = Child(header, "DiplomaAward", false);
		bar.DiplomaAwardObject = post.DiplomaAwardObject = Award(bar.DiplomaAwardContainer);
		post.DiplomaAwardObject.shouldStamp = true;
		bar.GrayDiplomaSprite = bar.DiplomaAwardObject.GetComponent<SpriteRenderer>();
		bar.AnimateDiplomaSprite = bar.DiplomaAwardObject.activeAward.GetComponent<SpriteRenderer>();
		bar.SouvenirAwardContainer = Child(header, "SouvenirAward", false);
		bar.SouvenirAwardObject = Award(bar.SouvenirAwardContainer);
		bar.x2Object = Child(header, "x2", false);

		var progress = Sprited(header, "ProgressBar").gameObject;
		var progressBar = progress.AddComponent<ProgressBar>();
		progressBar.ProgressStars = Child(progress, "Stars");
		progressBar.ProgressStars.AddComponent<ParticleSystem>();
		progressBar.ProgressGlow = Child(progress, "Glow");
		progressBar.ProgressGlow.AddComponent<ParticleSystem>();
		post.ProgressBar = progress;

		var values = post.PostJobValuesObject = Child(content, "Values").AddComponent<PostJobValues>();
		values.SalaryValueObject = Text(values.gameObject, "Salary");
		values.SalaryWalletValueObject = Text(values.gameObject, "Wallet");
		values.SalaryWalletPercentObject = Text(values.gameObject, "WalletPercent");
		values.TotalValueObject = Text(values.gameObject, "Total");

		var wallet = Tappable(content, "WalletButton", -2, -2);
		wallet.AddComponent<Animator>();
		var upgrade = post.UpgradeWalletButton = wallet.AddComponent<UpgradeWalletScript>();
		upgrade.WalletIcon = CityScenes.Image(Child(wallet, "Icon"));
		upgrade.ButtonActiveItems = Child(wallet, "ActiveItems");
		upgrade.ButtonBackground = Child(wallet, "Background");
		upgrade.PlusIcon = Child(wallet, "Plus", false);
		upgrade.UpgradeIcon = Child(wallet, "Upgrade", false);
		upgrade.HaveMaximumWalletIcon = Child(wallet, "Maximum", false);

		post.FbShareButton = Tappable(content, "ShareButton", 2, -2);
		post.FbShareButton.AddComponent<Animator>().enabled = false;
		post.FbShareButton.AddComponent<AlphaScript>();
		post.FbShareButton.AddComponent<PostJobFacebookShareButtonScript>();
		post.AcceptSalaryButton = Tappable(content, "CollectButton", 0, -3.5f);
		post.AcceptSalaryButton.AddComponent<Animator>().enabled = false;
		post.AcceptSalaryButton.AddComponent<AlphaScript>();
		post.AcceptSalaryButton.AddComponent<PostJobCollectButton>();
		post.AcceptSalaryButton.AddComponent<DestroyOnClick>().objectToDestroy = root;

		post.JobToplistControllerObject = Toplist(content);
		root.SetActive(true);
	}

	// A diploma award: its gray sprite, the awarded sprite (hidden renderer), halo, stamps.
	static QuestionGameAward Award(GameObject parent)
	{
		var go = Sprited(parent, "Award").gameObject;
		go.AddComponent<Animator>();
		var award = go.AddComponent<QuestionGameAward>();
		award.activeAward = Sprited(go, "Active").gameObject;
		award.activeAward.GetComponent<SpriteRenderer>().enabled = false;
		award.Halo = Child(go, "Halo", false);
		Child(award.Halo, "Particles").AddComponent<ParticleSystem>();
		award.FailStamp = Child(award.activeAward, "FailStamp", false);
		award.SuccessStamp = Child(award.activeAward, "SuccessStamp", false);
		award.Stamp = Sprited(go, "Stamp", false).gameObject;
		award.Stamp.AddComponent<AlphaScript>();
		award.Stamp.AddComponent<AudioSource>();
		return award;
	}

	// Root "ResumePopup": diplomas count and bar, the list (single job and job chain templates), sort buttons.
	public static void Resume()
	{
		var root = new GameObject("ResumePopup");
		root.SetActive(false);
		root.AddComponent<Popup>();
		var resume = root.AddComponent<ResumePopup>();
		resume.Content = Child(root, "Content");
		Child(resume.Content, "Mask").AddComponent<SpriteMask>();
		resume.JobsCollectedText = Text(resume.Content, "Collected");
		resume.ProgressBarGreen = Child(resume.Content, "ProgressBarGreen", false);
		resume.ProgressBar = resume.ProgressBarGreen.AddComponent<PassportStarProgressBar>();
		Child(resume.ProgressBarGreen, "Bar");
		resume.JobsContainer = Child(resume.Content, "Jobs");
		var scroll = resume.JobsContainer.AddComponent<ListScrollScript>();
		scroll.enabled = false;
		resume.JobTemplate = ResumeJobTemplate(resume.JobsContainer);
		resume.JobChainTemplate = ResumeChainTemplate(resume.JobsContainer);
		var sorts = new[] { ResumePopupOrder.Name, ResumePopupOrder.Diploma, ResumePopupOrder.Crown };
		for (int i = 0; i < sorts.Length; i++)
		{
			var sort = Tappable(resume.Content, "Sort" + sorts[i], i * 1.5f - 1.5f, 4.5f).AddComponent<ResumeSortButton>();
			sort.Popup = resume;
			sort.SortOrder = sorts[i];
		}
		root.SetActive(true);
	}

	static GameObject ResumeJobTemplate(GameObject container)
	{
		var go = Tappable(container, "JobTemplate", 1.2f, 3, false);
		go.AddComponent<AlphaScript>();
		var job = go.AddComponent<ResumeJobScript>();
		job.Name = Text(go, "Name");
		job.Diploma = Sprited(go, "Diploma");
		job.FailDiploma = Blanks("FailDiploma", 3);
		job.SuccessDiploma = Blanks("SuccessDiploma", 3);
		job.Success = Child(go, "Success", false);
		job.Fail = Child(go, "Fail", false);
		job.Crown = Child(go, "Crown", false);
		job.CompleteBackground = Child(go, "Complete", false);
		job.NotCompleteBackground = Child(go, "NotComplete", false);
		return go;
	}

	// A chain row: name and three level buttons, each with alpha, backgrounds, diploma, marks and crown.
	static GameObject ResumeChainTemplate(GameObject container)
	{
		var go = Child(container, "JobChainTemplate", false);
		go.transform.localPosition = new Vector3(0, 3, 0);
		var chain = go.AddComponent<ResumeChainJobScript>();
		chain.Name = Text(go, "Name");
		chain.JobNameAlpha = chain.Name.gameObject.AddComponent<AlphaScript>();
		chain.JobNameSuccessBackground = Child(go, "NameSuccess", false);
		chain.JobNameFailedBackground = Child(go, "NameFailed", false);
		chain.FailDiploma = Blanks("FailDiploma", 3);
		chain.SuccessDiploma = Blanks("SuccessDiploma", 3);
		var parts = new object[3][];
		for (int level = 1; level <= 3; level++)
		{
			var job = Tappable(go, "Job" + level, level * 1.5f - 3, 0);
			var button = job.AddComponent<ResumeChainJobButtonScript>();
			button.ChainJob = chain;
			button.Job = level;
			parts[level - 1] = new object[] { job.AddComponent<AlphaScript>(), Child(job, "SuccessBackground", false), Child(job, "FailedBackground", false),
				Sprited(job, "Diploma"), Child(job, "Success", false), Child(job, "Fail", false), Child(job, "Crown", false) };
		}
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
		var root = new GameObject("ResumeJobPopup");
		root.SetActive(false);
		root.AddComponent<Popup>();
		var popup = root.AddComponent<ResumeJobPopup>();
		popup.Content = Child(root, "Content");
		popup.JobNameText = Text(popup.Content, "JobName");
		popup.LocationsText = Text(popup.Content, "Locations");
		popup.SuccessStamp = Child(popup.Content, "SuccessStamp", false);
		popup.FailedStamp = Child(popup.Content, "FailedStamp", false);
		popup.Diploma = Sprited(popup.Content, "Diploma");
		popup.FailDiplomas = Blanks("FailDiploma", 3);
		popup.SuccessDiplomas = Blanks("SuccessDiploma", 3);
		popup.Toplist = Toplist(popup.Content);
		root.SetActive(true);
	}
}
