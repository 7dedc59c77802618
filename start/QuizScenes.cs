/*
 * Builders for the server-fed mini-game scenes and the report-question prefab, each registered
 * with EngineLoop under the name the game loads, so Register has to run before any of these scenes
 * is loaded by name. Every scene builder starts from an inactive root made by Scenes.Root or
 * Scenes.Popup, adds the game's controller and fills its public fields with freshly made children,
 * then activates the root only at the end, once every reference is in place. The private helpers
 * (Particles, Image, Answer, Ticket, Header, Award) build the parts the scenes share, so one
 * change to a helper changes every scene that calls it.
 */
using TMPro;
using UnityEngine;

// The server-fed mini-game scenes (Sort, ImageGame, Question, SingleQuestion, Triss) and the popups only they open.
// Popup contents sit at z -3, in front of the city's pins and menu.
public static class QuizScenes
{
	/// <summary>
	/// Each builder runs only when its name is loaded; "TrissPopup" is the scene name, while the
	/// builder method is Triss.
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("SortGame", SortGame);
		EngineLoop.RegisterScene("ImageGame", ImageGame);
		EngineLoop.RegisterScene("Question", Question);
		EngineLoop.RegisterScene("SingleQuestion", SingleQuestion);
		EngineLoop.RegisterScene("ReportQuestionsPopup", ReportQuestionsPopup);
		EngineLoop.RegisterScene("TrissPopup", Triss);
		// A resource rather than a scene: the builder is handed to EngineLoop and returns the
		// object for that Resources path.
		EngineLoop.RegisterResource("GlobalResources/All/ReportQuestion", ReportQuestionPrefab);
	}

	/// <summary>
	/// Holds only a ParticleSystem and is inactive unless the caller passes true, so effects stay
	/// hidden until the game turns them on.
	/// </summary>
	static GameObject Particles(GameObject parent, string name, bool active = false)
	{
		var go = Scenes.Child(parent, name, active);
		go.AddComponent<ParticleSystem>();
		return go;
	}

	// AsyncImageScript with its picture and the measure sprite (size in units) the picture is fitted into.
	static AsyncImageScript Image(GameObject parent, string name, Vector2 size)
	{
		var go = Scenes.Child(parent, name);
		var loader = go.AddComponent<AsyncImageScript>();
		loader.Image = Scenes.Child(go, "Picture").AddComponent<SpriteRenderer>();
		loader.Image.gameObject.AddComponent<AlphaScript>();
		loader.MeasureImage = Scenes.Child(go, "Measure").AddComponent<SpriteRenderer>();
		// Color.clear keeps the measure invisible while its scale still gives the box the picture
		// is fitted into, e.g. 8 by 4 for ImageGame and 1 by 1 for souvenirs, squares and report
		// rows.
		loader.MeasureImage.sprite = JobScenes.Blank("Measure");
		loader.MeasureImage.color = Color.clear;
		loader.MeasureImage.transform.localScale = new Vector3(size.x, size.y, 1);
		return loader;
	}

	// Root "SortGame": four numbered boxes above four draggable answers, cash counter with timer, intro.
	public static void SortGame()
	{
		Scenes.Cameras();
		var root = Scenes.Root("SortGame");
		var game = root.AddComponent<SortGameController>();
		game.CashCounter = JobScenes.CashCounter(root);
		game.IntroContainer = JobScenes.Intro(root);
		game.MusicSource = JobScenes.Sound(root, "Music");
		// A single empty clip, so the music list has one entry to choose from.
		game.MusicClips = new[] { new AudioClip() };
		game.AllCorrectSource = JobScenes.Sound(root, "AllCorrect");
		game.questionText = CityScenes.Text(root, "Question");
		game.questionNoText = CityScenes.Text(root, "QuestionNo");
		// The arrays exist only to fill the numbered fields Box1..Box4 and Answer1..Answer4
		// afterwards.
		var boxes = new SortBox[4];
		var answers = new SortDragItem[4];
		for (int i = 0; i < 4; i++)
		{
			// x = -2.4 + 1.6 * i puts the columns at -2.4, -0.8, 0.8 and 2.4, so each answer
			// starts directly below its box.
			boxes[i] = JobScenes.Button<SortBox>(root, "Box" + (i + 1), new Vector3(-2.4f + 1.6f * i, 1, 0));
			boxes[i].GetComponent<BoxCollider2D>().size = new Vector2(1.5f, 1.5f);
			// Positions are 1-based: Box1 has Position 1 and Box4 has Position 4.
			boxes[i].Position = i + 1;
			// Answers sit at y -2 and z -1, below the boxes and nearer the camera than the boxes
			// at z 0.
			answers[i] = JobScenes.Button<SortDragItem>(root, "Answer" + (i + 1), new Vector3(-2.4f + 1.6f * i, -2, -1));
			answers[i].gameObject.AddComponent<Animator>();
			answers[i].gameObject.AddComponent<AlphaScript>();
			// Each answer points back at the one controller, which all four share.
			answers[i].Controller = game;
			answers[i].Text = CityScenes.Text(answers[i].gameObject, "Text");
			answers[i].DefaultSprite = JobScenes.Blank("SortItem");
			answers[i].CorrectSprite = JobScenes.Blank("SortItemCorrect");
			answers[i].IncorrectSprite = JobScenes.Blank("SortItemIncorrect");
		}
		game.Box1 = boxes[0];
		game.Box2 = boxes[1];
		game.Box3 = boxes[2];
		game.Box4 = boxes[3];
		game.Answer1 = answers[0];
		game.Answer2 = answers[1];
		game.Answer3 = answers[2];
		game.Answer4 = answers[3];
		// Activated last so the controller and its children come alive with every field already
		// assigned.
		root.SetActive(true);
	}

	// Root "ImageGame": the downloaded picture (fitted into 8x4 units) with its corners, the item template the regions are
	// cloned from, the current item's name, the aim, cash counter with timer, intro.
	public static void ImageGame()
	{
		Scenes.Cameras();
		var root = Scenes.Root("ImageGame");
		var game = root.AddComponent<ImageGameController>();
		game.CashCounter = JobScenes.CashCounter(root);
		game.IntroContainer = JobScenes.Intro(root);
		game.MusicSource = JobScenes.Sound(root, "Music");
		game.MusicClips = new[] { new AudioClip() };
		game.CurrentItemContainer = Scenes.Child(root, "CurrentItem");
		game.CurrentItemText = CityScenes.Text(game.CurrentItemContainer, "Text");
		var image = Scenes.Child(root, "Image");
		// The Image object is both the fading container (its AlphaScript) and the parent of the
		// loader, the items and the four corners.
		game.ImageContainer = image.AddComponent<AlphaScript>();
		game.ImageLoader = Image(image, "Loader", new Vector2(8, 4));
		game.ImageItemContainer = Scenes.Child(image, "Items");
		// Inactive, so the template itself never shows; it is assigned to ImageItemTemplate and
		// sits at z -0.5, in front of the picture at z 0.
		game.ImageItemTemplate = Scenes.Child(root, "ItemTemplate", false);
		game.ImageItemTemplate.transform.localPosition = new Vector3(0, 0, -0.5f);
		game.ImageItemTemplate.AddComponent<BoxCollider2D>();
		var item = game.ImageItemTemplate.AddComponent<ImageGameItemScript>();
		// Set on the template, so anything copied from it keeps GameController and its Dot and
		// Highlight children.
		item.GameController = game;
		item.Dot = Scenes.Child(game.ImageItemTemplate, "Dot", false);
		item.Dot.AddComponent<SpriteRenderer>();
		item.HighlightParticles = Particles(game.ImageItemTemplate, "Highlight");
		// The four corners start inactive under Image, beside the loaded picture.
		game.TopLeftCorner = Scenes.Child(image, "TopLeftCorner", false);
		game.TopRightCorner = Scenes.Child(image, "TopRightCorner", false);
		game.BottomLeftCorner = Scenes.Child(image, "BottomLeftCorner", false);
		game.BottomRightCorner = Scenes.Child(image, "BottomRightCorner", false);
		// The aim starts inactive, with its own SpriteRenderer and ImageGameAim.
		game.Aim = Scenes.Child(root, "Aim", false);
		game.Aim.AddComponent<SpriteRenderer>();
		game.Aim.AddComponent<ImageGameAim>();
		root.SetActive(true);
	}

	// Root "Question" with "QuestionHandler" (found by that name by the answers): header bar with diploma/souvenir awards,
	// the question card template, four answers, game ticket, timer, cash container with coins, progress bar, intro.
	public static void Question()
	{
		// The quiz is seen at 100 pixels a unit (19.2 units high): the game puts the report flag at x 5.21.
		Scenes.Cameras().OrthographicCamera.GetComponent<Camera>().orthographicSize = 9.6f;
		var root = Scenes.Root("Question");
		var handler = Scenes.Child(root, "QuestionHandler");
		// The controller sits on the handler child, not on the root; the ticket below also reports
		// to this handler.
		var game = handler.AddComponent<QuestionController>();
		game.IntroContainer = JobScenes.Intro(root);
		game.MusicSource = JobScenes.Sound(root, "Music");
		game.MusicClips = new[] { new AudioClip() };
		game.QuestionsHeader = Header(root);
		game.nameText = CityScenes.Text(root, "Name").gameObject;
		game.questionNumberText = CityScenes.Text(root, "QuestionNumber").gameObject;
		game.shortQuestionText = CityScenes.Text(root, "ShortQuestion").gameObject;
		game.timerObject = Scenes.Child(root, "Timer");
		game.counterText = CityScenes.Text(game.timerObject, "Counter").gameObject;
		game.ProgressBar = Scenes.Child(root, "ProgressBar");
		var bar = game.ProgressBar.AddComponent<ProgressBar>();
		// Stars and Glow are inactive particle children of the bar, left for ProgressBar to switch
		// on.
		bar.ProgressStars = Particles(game.ProgressBar, "Stars");
		bar.ProgressGlow = Particles(game.ProgressBar, "Glow");

		var cash = Scenes.Child(root, "CashContainer").AddComponent<QuestionCashContainer>();
		cash.CoinsText = CityScenes.Text(cash.gameObject, "Coins");
		cash.CoinPrefab = Scenes.Child(cash.gameObject, "Coin", false);
		cash.CoinPrefab.AddComponent<SpriteRenderer>();
		// A kinematic body is not moved by gravity or forces, so a coin cloned from this inactive
		// template keeps its place unless code moves it.
		cash.CoinPrefab.AddComponent<Rigidbody2D>().isKinematic = true;
		// The coin glow is the only particle child in this scene created active.
		cash.CoinGlow = Particles(cash.gameObject, "CoinGlow", true);
		game.CashContainer = cash;

		game.doubleCashObject = Scenes.Child(root, "DoubleCash").AddComponent<QuestionGameDoubleCash>();
		game.doubleCashObject.gameObject.AddComponent<Animator>();
		// The double-cash object holds both the controller and the cash container it counts into.
		game.doubleCashObject.QuestionControllerObject = game;
		game.doubleCashObject.CashContainer = cash;
		game.doubleCashObject.ParticleSystem = Particles(game.doubleCashObject.gameObject, "Particles");
		// Registers StartCountingUpCash on the DoubleCash object with the same timing and cue as
		// StartCountingUpTickets on the ticket award below.
		AnimationEventHost.Add(game.doubleCashObject.gameObject, 1f, "StartCountingUpCash", AnimationEventHost.Cues.Enabled);
		game.ticketAwardObject = Scenes.Child(root, "TicketAward").AddComponent<QuestionTicketAward>();
		game.ticketAwardObject.gameObject.AddComponent<Animator>();
		game.ticketAwardObject.activeTicket = Scenes.Child(game.ticketAwardObject.gameObject, "ActiveTicket");
		// ActiveTicket is a plain child, while Tickets gets an AlphaScript the award can fade.
		game.ticketAwardObject.ticketsObject = Scenes.Child(game.ticketAwardObject.gameObject, "Tickets").AddComponent<AlphaScript>();
		game.ticketAwardObject.ParticleSystem = Particles(game.ticketAwardObject.gameObject, "Particles");
		AnimationEventHost.Add(game.ticketAwardObject.gameObject, 1f, "StartCountingUpTickets", AnimationEventHost.Cues.Enabled);

		game.QuestionsContainer = Scenes.Child(root, "Questions");
		var card = Scenes.Child(game.QuestionsContainer, "QuestionCard");
		// The card sits 3 units up, above the answers at y -1 and -3.
		card.transform.localPosition = new Vector3(0, 3, 0);
		game.QuestionObject = card.AddComponent<QuestionObjectScript>();
		// The card holds two layouts, text and image, each with its own text, so the controller
		// can show either one.
		game.QuestionObject.TextQuestion = Scenes.Child(card, "TextQuestion");
		game.QuestionObject.QuestionText = CityScenes.Text(game.QuestionObject.TextQuestion, "Text").gameObject;
		game.QuestionObject.ImageQuestion = Scenes.Child(card, "ImageQuestion");
		game.QuestionObject.ImageQuestionText = CityScenes.Text(game.QuestionObject.ImageQuestion, "Text").gameObject;
		// Question images are fitted into 4 by 2 units, and the collider added next makes the
		// picture tappable.
		game.QuestionObject.QuestionImage = Image(game.QuestionObject.ImageQuestion, "Image", new Vector2(4, 2));
		game.QuestionObject.QuestionImage.gameObject.AddComponent<BoxCollider2D>();
		game.QuestionObject.QuestionImageLoading = Scenes.Child(game.QuestionObject.ImageQuestion, "Loading", false);

		// Answers live under Content, which starts inactive and has an AlphaScript, so they stay
		// hidden until Content is shown.
		game.content = Scenes.Child(root, "Content", false);
		game.content.AddComponent<AlphaScript>();
		game.textAnswerObject1 = Answer<QuestionAnswer>(game.content, 1).gameObject;
		game.textAnswerObject2 = Answer<QuestionAnswer>(game.content, 2).gameObject;
		game.textAnswerObject3 = Answer<QuestionAnswer>(game.content, 3).gameObject;
		game.textAnswerObject4 = Answer<QuestionAnswer>(game.content, 4).gameObject;
		// The handler is the listener, so UseTicket reaches QuestionController.
		game.gameTicketObject = Ticket(root, handler);
		game.SouvenirImageLoader = Image(root, "SouvenirImage", new Vector2(1, 1));
		root.SetActive(true);
	}

	// An answer button (sprite, collider, text) of the quiz games, in a 2x2 grid.
	static T Answer<T>(GameObject parent, int number) where T : Component
	{
		// Odd numbers go left (x -2.5), even right (x 2.5); 1 and 2 sit on row y -1, 3 and 4 on
		// row y -3, e.g. Answer3 lands at (-2.5, -3, -1).
		var answer = JobScenes.Button<T>(parent, "Answer" + number, new Vector3(number % 2 == 1 ? -2.5f : 2.5f, number <= 2 ? -1 : -3, -1));
		// A 4 by 1.5 collider leaves a 1 unit gap between the columns (centres 5 apart) and 0.5
		// between the rows (centres 2 apart).
		answer.GetComponent<BoxCollider2D>().size = new Vector2(4, 1.5f);
		// The text is created but not returned; it is found as the "Text" child.
		CityScenes.Text(answer.gameObject, "Text");
		foreach (string field in new[] { "normalSprite", "correctSprite", "incorrectSprite", "fadedSprite" })
			typeof(T).GetField(field).SetValue(answer, JobScenes.Blank(field));
		return answer;
	}

	// "GameTicket": strikes out a wrong answer through the listener's UseTicket; its collider is off until the game starts.
	static GameObject Ticket(GameObject parent, GameObject listener)
	{
		// Bottom right at (5, -5), in front of the scene at z -1.
		var ticket = JobScenes.Button<GameTicket>(parent, "GameTicket", new Vector3(5, -5, -1));
		ticket.gameObject.AddComponent<AlphaScript>();
		ticket.GetComponent<BoxCollider2D>().enabled = false;
		// The listener is a GameObject, so the caller picks which object's UseTicket is reached:
		// the handler in Question, the popup root in SingleQuestion.
		ticket.Listener = listener;
		return ticket.gameObject;
	}

	static QuestionHeaderBarSettings Header(GameObject parent)
	{
		var header = Scenes.Child(parent, "Header").AddComponent<QuestionHeaderBarSettings>();
		header.headerSpriteRenderer = header.gameObject.AddComponent<SpriteRenderer>();
		// Ten header sprites, and three each for the gray and success diploma states below.
		header.HeaderSprites = JobScenes.Blanks("Header", 10);
		header.DiplomaAwardContainer = Scenes.Child(header.gameObject, "DiplomaAward");
		header.DiplomaAwardObject = Award(header.DiplomaAwardContainer);
		header.SouvenirAwardContainer = Scenes.Child(header.gameObject, "SouvenirAward");
		header.SouvenirAwardObject = Award(header.SouvenirAwardContainer);
		header.BarMarker = Scenes.Child(header.gameObject, "BarMarker");
		header.BarMarker.AddComponent<SpriteRenderer>();
		// Margin is in units, the same scale as the header's children.
		header.BarMarkerMargin = 0.5f;
		header.x2Object = Scenes.Child(header.gameObject, "x2");
		header.GrayDiplomaSprite = Scenes.Child(header.gameObject, "GrayDiploma").AddComponent<SpriteRenderer>();
		header.AnimateDiplomaSprite = Scenes.Child(header.gameObject, "AnimateDiploma").AddComponent<SpriteRenderer>();
		header.GrayDiplomaSprites = JobScenes.Blanks("GrayDiploma", 3);
		header.SuccessDiplomaSprites = JobScenes.Blanks("SuccessDiploma", 3);
		return header;
	}

	static QuestionGameAward Award(GameObject container)
	{
		var go = Scenes.Child(container, "Award");
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<Animator>();
		var award = go.AddComponent<QuestionGameAward>();
		award.activeAward = Scenes.Child(go, "ActiveAward");
		// The active look starts with its renderer disabled, so only the base award sprite shows
		// until the award lights it.
		award.activeAward.AddComponent<SpriteRenderer>().enabled = false;
		award.Halo = Particles(go, "Halo");
		return award;
	}

	// Resources "GlobalResources/All/ReportQuestion": the flag that reports (or saves for the report popup) a question.
	static Object ReportQuestionPrefab()
	{
		var go = new GameObject("ReportQuestion");
		// Placed at z -1, in front of the quiz content at z 0.
		go.transform.position = new Vector3(0, 0, -1);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		go.AddComponent<AlphaScript>();
		go.AddComponent<ReportQuestion>();
		return go;
	}

	// Root "ReportQuestionsPopup": the list of saved questions (a row template with "wrong answer" and "misspelled"
	// buttons and a description field) and the close button.
	public static void ReportQuestionsPopup()
	{
		var root = Scenes.Popup("ReportQuestionsPopup");
		var popup = root.AddComponent<ReportQuestionsPopup>();
		popup.QuestionsList = Scenes.Child(root, "List");
		popup.QuestionsList.transform.localPosition = new Vector3(0, 0, -3);
		// The scroll script starts disabled.
		popup.QuestionsList.AddComponent<ListScrollScript>().enabled = false;
		// The inactive row template is placed 3 units up inside the list and carries all the row
		// parts below.
		popup.ReportedQuestionTemplate = Scenes.Child(popup.QuestionsList, "Template", false);
		popup.ReportedQuestionTemplate.transform.localPosition = new Vector3(0, 3, 0);
		var row = popup.ReportedQuestionTemplate.AddComponent<ReportedQuestionListObject>();
		row.ReportQuestionsController = popup;
		row.QuestionText = CityScenes.Text(row.gameObject, "Question");
		row.QuestionImage = Image(row.gameObject, "Image", new Vector2(1, 1));
		var description = JobScenes.Button<ReportQuestionInputField>(row.gameObject, "Description", new Vector3(0, -0.5f, -1));
		// The input field writes into the same text the row reads as UserDescription, so both see
		// one string.
		description.tmp = row.UserDescription = CityScenes.Text(description.gameObject, "Text");
		// Label is the placeholder child shown while no description is typed.
		description.DefaultLabel = Scenes.Child(description.gameObject, "Label");
		row.Buttons = Scenes.Child(row.gameObject, "Buttons");
		// WrongAnswer leaves isMissSpelled at its default; only Misspelled sets it, which is how
		// the two otherwise identical buttons differ.
		JobScenes.Button<ReportQuestionListButton>(row.Buttons, "WrongAnswer", new Vector3(-1.5f, -1.5f, -1)).QuestionListObject = row;
		var misspelled = JobScenes.Button<ReportQuestionListButton>(row.Buttons, "Misspelled", new Vector3(1.5f, -1.5f, -1));
		misspelled.QuestionListObject = row;
		misspelled.isMissSpelled = true;
		// The confirmation starts hidden, for the row to show once its report is sent.
		row.SentConfirm = Scenes.Child(row.gameObject, "SentConfirm", false);
		// At z -4 the close button is in front of the list at -3, and tapping it destroys the
		// whole popup root.
		popup.CloseButton = JobScenes.Button<DestroyOnClick>(root, "CloseButton", new Vector3(4, 4, -4));
		popup.CloseButton.objectToDestroy = root;
		root.SetActive(true);
	}

	// Root "SingleQuestion" (a popup the background does not close; it unloads itself): the content whose show clip calls
	// Shown and whose hide clip calls Hidden, with the text and image layouts and their banners, four answers, game ticket,
	// and the timer.
	public static void SingleQuestion()
	{
		var root = Scenes.Popup("SingleQuestion");
		root.GetComponent<Popup>().DisableClosing = true;
		var game = root.AddComponent<SingleQuestionController>();
		// The root is what the controller destroys, taking the popup and all its children with it.
		game.ObjectToDestroy = root;
		var timer = Scenes.Child(root, "GameTimer");
		CityScenes.Text(timer, "Text");
		// The timer text is added before GameTimerScript, so it already exists as the "Text" child
		// when the script is attached.
		game.GameTimer = timer.AddComponent<GameTimerScript>();
		// Content starts inactive, so the popup opens blank until the controller shows it.
		game.Content = Scenes.Child(root, "Content", false);
		game.Content.transform.localPosition = new Vector3(0, 0, -3);
		game.Content.AddComponent<Animator>();
		game.Content.AddComponent<SingleQuestionContent>().Controller = game;
		AnimationEventHost.Add(game.Content, 0.5f, "Shown");
		// Hidden is tied to the "Hide" trigger, whereas Shown uses the default cue.
		AnimationEventHost.Add(game.Content, 0.5f, "Hidden", AnimationEventHost.Cues.Trigger, "Hide");
		game.nameText = CityScenes.Text(game.Content, "Name").gameObject;
		game.questionObject = Scenes.Child(game.Content, "TextQuestion");
		game.questionText = CityScenes.Text(game.questionObject, "Text").gameObject;
		// Each layout has Global, Country and City banners, all inactive, so the controller can
		// turn on the one that fits the question.
		game.TextQuestionGlobal = Scenes.Child(game.questionObject, "Global", false);
		game.TextQuestionCountry = Scenes.Child(game.questionObject, "Country", false);
		game.TextQuestionCity = Scenes.Child(game.questionObject, "City", false);
		game.imageQuestionObject = Scenes.Child(game.Content, "ImageQuestion");
		game.shortQuestionText = CityScenes.Text(game.imageQuestionObject, "Text").gameObject;
		game.imageObject = Image(game.imageQuestionObject, "Image", new Vector2(4, 2));
		// Unlike the Question card's loading marker, this one starts active.
		game.ImageLoadingObject = Scenes.Child(game.imageQuestionObject, "Loading");
		game.ImageQuestionGlobal = Scenes.Child(game.imageQuestionObject, "Global", false);
		game.ImageQuestionCountry = Scenes.Child(game.imageQuestionObject, "Country", false);
		game.ImageQuestionCity = Scenes.Child(game.imageQuestionObject, "City", false);
		game.textAnswerObject1 = Answer<SingleQuestionAnswer>(game.Content, 1).gameObject;
		game.textAnswerObject2 = Answer<SingleQuestionAnswer>(game.Content, 2).gameObject;
		game.textAnswerObject3 = Answer<SingleQuestionAnswer>(game.Content, 3).gameObject;
		game.textAnswerObject4 = Answer<SingleQuestionAnswer>(game.Content, 4).gameObject;
		// Passing true includes inactive objects; without it the search would find nothing, since
		// Content is still inactive.
		foreach (var answer in game.Content.GetComponentsInChildren<SingleQuestionAnswer>(true))
			answer.Controller = game;
		game.gameTicketObject = Ticket(game.Content, root);
		// Ticket turns the collider off, but here it is turned back on, so the single-question
		// ticket can be tapped as soon as Content shows.
		game.gameTicketObject.GetComponent<BoxCollider2D>().enabled = true;
		root.SetActive(true);
	}

	// Root "TrissPopup": the scratch card of 9 squares (3 scratch items each over the prize), the flashing question marks,
	// the scratch particles and the close button.
	public static void Triss()
	{
		var root = Scenes.Popup("TrissPopup");
		var game = root.AddComponent<TrissGameController>();
		// Unlike SingleQuestion, Content starts active here.
		game.Content = Scenes.Child(root, "Content");
		game.Content.transform.localPosition = new Vector3(0, 0, -3);
		game.Content.AddComponent<Animator>();
		game.QuestionMarks = Scenes.Child(game.Content, "QuestionMarks");
		game.QuestionMarks.AddComponent<AlphaScript>();
		// The controller keeps the ParticleSystem component, not the object, and it starts active.
		game.ScratchParticleSystem = Particles(game.Content, "ScratchParticles", true).GetComponent<ParticleSystem>();
		// Squares show either a coins or a tickets prize, drawn from these two sprites.
		game.CoinsSprite = JobScenes.Blank("Coins");
		game.TicketsSprite = JobScenes.Blank("Tickets");
		game.TrissSquares = new TrissSquare[9];
		for (int i = 0; i < 9; i++)
		{
			var square = Scenes.Child(game.Content, "Square" + (i + 1)).AddComponent<TrissSquare>();
			// Three columns at x -2, 0 and 2 and three rows at y 2, 0 and -2: i = 4 gives the
			// centre (0, 0), i = 5 gives (2, 0), i = 8 gives (2, -2).
			square.transform.localPosition = new Vector3(-2 + 2 * (i % 3), 2 - 2 * (i / 3), 0);
			square.Image = Image(square.gameObject, "Image", new Vector2(1, 1));
			square.Amount = CityScenes.Text(square.gameObject, "Amount");
			square.WinObject = Scenes.Child(square.gameObject, "Win");
			square.WinObject.AddComponent<AlphaScript>();
			square.WinParticleObject = Particles(square.gameObject, "WinParticles", true);
			square.ScratchItemsContainer = Scenes.Child(square.gameObject, "ScratchItems");
			// At z -1 the scratch items cover the prize image and amount, which sit at z 0.
			square.ScratchItemsContainer.transform.localPosition = new Vector3(0, 0, -1);
			var holder = square.ScratchItemsContainer.AddComponent<TrissScratchItemsHolder>();
			holder.ParentTrissSquare = square;
			for (int j = 0; j < 3; j++)
			{
				var item = Scenes.Child(holder.gameObject, "ScratchItem" + (j + 1));
				// Every scratch item shares the "ScratchItem" tag.
				item.tag = "ScratchItem";
				// Items at x -0.4, 0 and 0.4, with the 0.3 radius set below, overlap their
				// neighbours by 0.2 (0.3 + 0.3 minus a 0.4 spacing), so the three cover the square
				// without gaps.
				item.transform.localPosition = new Vector3(-0.4f + 0.4f * j, 0, 0);
				item.AddComponent<SpriteRenderer>();
				item.AddComponent<CircleCollider2D>().radius = 0.3f;
				item.AddComponent<AlphaScript>();
				// Each item knows its holder, and the holder its square, so a scratch can be
				// traced from item to holder to square.
				item.AddComponent<TrissScratchItem>().ParentHolder = holder;
			}
			game.TrissSquares[i] = square;
		}
		var close = Scenes.Child(root, "CloseButton");
		// At z -4 the close button is in front of the content at -3 and its squares.
		close.transform.localPosition = new Vector3(2.2f, 3.5f, -4);
		close.AddComponent<SpriteRenderer>();
		close.AddComponent<CircleCollider2D>();
		close.AddComponent<Animator>();
		close.AddComponent<AlphaScript>();
		game.CloseButton = close.AddComponent<TrissCloseButton>();
		// The close button holds the controller, so closing goes through TrissGameController.
		game.CloseButton.TrissController = game;
		root.SetActive(true);
	}
}
