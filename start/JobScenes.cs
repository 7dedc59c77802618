/*
 * Builds the end-of-job popup and each timed job mini-game scene in code, as object hierarchies
 * with their components and wired fields. Register hands every scene builder and resource builder
 * to EngineLoop under a fixed name or path, and the Slice and Recycle builders later load several
 * of those paths back through Prefab. Shared helpers make the common pieces: sprited children,
 * tappable buttons, sounds, the cash counter with its timer, and the intro panel. Each game
 * builder makes its root, adds its controller on a "GameHandler" or "SliceHandler" child, assigns
 * the references that controller holds, and activates the root only as its last step.
 */
using TMPro;
using UnityEngine;

// The job popup JobEndedPopup, the pieces every job scene holds, and the timed job mini-game scenes, wired as the editor would.
public static class JobScenes
{
	public static void Register()
	{
		// Scenes go in by name and resource builders by path; the prefab paths here are the same
		// strings Slice and Recycle pass to Prefab, so a rename must change both places.
		EngineLoop.RegisterScene("JobEndedPopup", JobEndedPopupScene);
		EngineLoop.RegisterResource("GlobalResources/All/Countdown", CountdownPrefab);
		EngineLoop.RegisterScene("SliceGame", Slice);
		EngineLoop.RegisterScene("Firefighter", Firefighter);
		EngineLoop.RegisterScene("RecycleGame", Recycle);
		EngineLoop.RegisterScene("Scramble", Scramble);
		EngineLoop.RegisterScene("Hunter", Hunter);
		EngineLoop.RegisterScene("MemoryGame", Memory);
		// Each loop pass makes three builders for one fruit. C# gives the foreach variable a fresh
		// copy per iteration, so each lambda keeps its own fruit rather than the last one.
		foreach (string fruit in new[] { "Apple", "Banana", "Orange", "Pear" })
		{
			EngineLoop.RegisterResource("Prefabs/Slice/" + fruit, () => SliceObject(fruit, false, true));
			// Left and right halves use the same builder with whole false, so they get neither the
			// "Objects" tag nor a collider and are identical apart from their path.
			EngineLoop.RegisterResource("Prefabs/Slice/" + fruit + "_Left", () => SliceObject(fruit, false, false));
			EngineLoop.RegisterResource("Prefabs/Slice/" + fruit + "_Right", () => SliceObject(fruit, false, false));
		}
		// The bomb is the only resource built with obstacle true; it is whole, so it is tagged and
		// collidable like the fruit.
		EngineLoop.RegisterResource("Prefabs/Slice/Bomb", () => SliceObject("Bomb", true, true));
		EngineLoop.RegisterResource("Prefabs/Slice/Line", SliceLinePrefab);
		// The collectName values match the "glass" and "paper" bins made in Recycle; no item here
		// carries "trash".
		EngineLoop.RegisterResource("Prefabs/Recycle/Bottle", () => RecycleTrash("Bottle", "glass"));
		EngineLoop.RegisterResource("Prefabs/Recycle/Newspaper", () => RecycleTrash("Newspaper", "paper"));
	}

	/// <summary>
	/// Resources.Load returns null when no asset is found at the path, and Recycle calls
	/// GetComponent straight on the result.
	/// </summary>
	static GameObject Prefab(string path)
	{
		return Resources.Load<GameObject>(path);
	}

	// A child showing a blank sprite named as itself.
	public static GameObject Sprited(GameObject parent, string name, bool active = true)
	{
		var go = Scenes.Child(parent, name, active);
		go.AddComponent<SpriteRenderer>().sprite = Blank(name);
		return go;
	}

	/// <summary>
	/// Always active; the local position is applied after the sprited child is made.
	/// </summary>
	static GameObject Sprited(GameObject parent, string name, Vector3 localPosition)
	{
		var go = Sprited(parent, name);
		go.transform.localPosition = localPosition;
		return go;
	}

	// A child with a box collider and the given button script, in front of its parent (z -1) so taps reach it.
	public static T Button<T>(GameObject parent, string name, Vector3 localPosition, bool active = true) where T : Component
	{
		// The SpriteRenderer gets no sprite here, unlike Sprited, so the caller or the button
		// script has to supply one.
		var go = Scenes.Child(parent, name, localPosition, active);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>();
		return go.AddComponent<T>();
	}

	public static AudioSource Sound(GameObject parent, string name)
	{
		return Scenes.Child(parent, name).AddComponent<AudioSource>();
	}

	// "CashCounter" (found by that name) with its GameTimer, cash text, salary progress bar and diploma with halo.
	public static CashCounterScript CashCounter(GameObject parent)
	{
		var counter = Scenes.Child(parent, "CashCounter").AddComponent<CashCounterScript>();
		// The timer is a child of parent, not of the counter, at local (3, 4, 0); the counter
		// reaches it only through its GameTimer field, which Hunter also reads.
		var timer = Scenes.Child(parent, "GameTimer");
		timer.transform.localPosition = new Vector3(3, 4, 0);
		// The timer's text child is made here but not kept in any field.
		CityScenes.Text(timer, "Text");
		counter.GameTimer = timer.AddComponent<GameTimerScript>();
		counter.cashText = CityScenes.Text(counter.gameObject, "Cash");
		counter.ProgressBar = Scenes.Child(counter.gameObject, "ProgressBar").AddComponent<GameProgressBarScript>();
		Scenes.Child(counter.ProgressBar.gameObject, "Bar").AddComponent<SpriteRenderer>();
		counter.Diploma = Scenes.Child(counter.gameObject, "Diploma").AddComponent<SpriteRenderer>();
		// The halo starts inactive under the diploma.
		counter.DiplomaHalo = Scenes.Child(counter.Diploma.gameObject, "Halo", false).AddComponent<ParticleSystem>();
		// Six blank sprites, an inactive and an active one for each of three diploma levels.
		counter.Diploma1Inactive = Blank("Diploma1Inactive");
		counter.Diploma1Active = Blank("Diploma1Active");
		counter.Diploma2Inactive = Blank("Diploma2Inactive");
		counter.Diploma2Active = Blank("Diploma2Active");
		counter.Diploma3Inactive = Blank("Diploma3Inactive");
		counter.Diploma3Active = Blank("Diploma3Active");
		return counter;
	}

	public static Sprite Blank(string name)
	{
		// Only the name is set; the sprite has no texture, so the name is all that tells the
		// sprites apart.
		return new Sprite { name = name };
	}

	// Blank sprites named name1 to name<count>.
	public static Sprite[] Blanks(string name, int count)
	{
		// Example: Blanks("Star", 3) gives Star1, Star2, Star3. A count of 0 gives an empty array,
		// and a negative count throws OverflowException at this allocation.
		var sprites = new Sprite[count];
		for (int i = 0; i < count; i++)
			sprites[i] = Blank(name + (i + 1));
		return sprites;
	}

	// "IntroContainer" in front of the game; its hide clip (Animator bool "Hide") calls Hidden after 0.5 s.
	static GameObject IntroContainer(GameObject parent)
	{
		// Local z -2 puts the intro ahead of the game pieces, which sit between z 1 and z -1 in
		// these scenes.
		var go = Scenes.Child(parent, "IntroContainer", new Vector3(0, 0, -2));
		go.AddComponent<Animator>();
		// The 0.5 s is when the "Hidden" event fires during the clip played for the Animator bool
		// "Hide".
		AnimationEventHost.Add(go, 0.5f, "Hidden", AnimationEventHost.Cues.Bool, "Hide");
		return go;
	}

	// "IntroContainer": MiniGameIntroduction with title, text and start button.
	public static MiniGameIntroduction Intro(GameObject parent)
	{
		var go = IntroContainer(parent);
		var intro = go.AddComponent<MiniGameIntroduction>();
		intro.IntroTitle = CityScenes.Text(go, "Title");
		intro.IntroText = CityScenes.Text(go, "Text");
		// The button's local z -1 inside the container at z -2 keeps it in front of the intro's
		// own texts.
		intro.StartButton = Button<MiniGameStartButton>(go, "StartButton", new Vector3(0, -3, -1));
		// The button keeps a back-reference to the intro it belongs to.
		intro.StartButton.Intro = intro;
		return intro;
	}

	// Resources "GlobalResources/All/Countdown": the count text CountdownScript shows and fades.
	static Object CountdownPrefab()
	{
		// Script, text and alpha component share one object, so each can find the others on it.
		var go = new GameObject("Countdown");
		var countdown = go.AddComponent<CountdownScript>();
		countdown.Text = go.AddComponent<TextMeshPro>();
		go.AddComponent<AlphaScript>();
		return go;
	}

	// Root "JobEndedPopup": game/quiz titles, the success view and the fail view (diploma, buy continue), each with a finish button.
	public static void JobEndedPopupScene()
	{
		var root = Scenes.Popup("JobEndedPopup");
		// Closing is disabled on the Popup component before the JobEndedPopup script is added to
		// the same root.
		root.GetComponent<Popup>().DisableClosing = true;
		var popup = root.AddComponent<JobEndedPopup>();
		// All four containers start inactive.
		popup.TitleGame = Scenes.Child(root, "TitleGame", false);
		popup.TitleQuiz = Scenes.Child(root, "TitleQuiz", false);
		popup.EndedContainer = Scenes.Child(root, "EndedContainer", false);
		// Each view gets its own finish button, and both point back at the same popup.
		Button<JobEndedFinishButtonScript>(popup.EndedContainer, "FinishButton", new Vector3(0, -2, -1)).JobEnded = popup;
		popup.GameFailContainer = Scenes.Child(root, "GameFailContainer", false);
		popup.FailGameDiploma = Scenes.Child(popup.GameFailContainer, "FailDiploma").AddComponent<SpriteRenderer>();
		Button<JobEndedFinishButtonScript>(popup.GameFailContainer, "FinishButton", new Vector3(0, -2, -1)).JobEnded = popup;
		// The buy-continue button sits below the fail view's finish button, at y -3.5 against -2.
		Button<JobEndedBuyContinueButtonScript>(popup.GameFailContainer, "BuyContinueButton", new Vector3(0, -3.5f, -1)).JobEnded = popup;
		// One fail diploma sprite per level, matching the three levels of the cash counter
		// diplomas.
		popup.FailDiploma1 = Blank("FailDiploma1");
		popup.FailDiploma2 = Blank("FailDiploma2");
		popup.FailDiploma3 = Blank("FailDiploma3");
		// Unity runs Awake and OnEnable of components on an inactive object only once it becomes
		// active, so activating last lets those methods see the assigned fields.
		root.SetActive(true);
	}
	// Root "SliceGame": SliceController on "SliceHandler" (found by that name), the swipe background in front of the thrown fruit.
	public static void Slice()
	{
		var root = Scenes.GameRoot("SliceGame");
		// The controller lives on its own child, while CashCounter and Intro add their pieces
		// under the root.
		var slice = Scenes.Child(root, "SliceHandler").AddComponent<SliceController>();
		slice.CashCounter = CashCounter(root);
		slice.IntroContainer = Intro(root);
		var background = Sprited(root, "Background", new Vector3(0, 0, -0.5f));
		slice.Background = background.GetComponent<SpriteRenderer>();
		// The 6 by 10 collider gives the swipe an area of its own on top of the background sprite.
		background.AddComponent<BoxCollider2D>().size = new Vector2(6, 10);
		background.AddComponent<SliceBackground>();
		slice.soundCash = Sound(root, "Cash");
		slice.soundSuccess = Sound(root, "Success");
		slice.soundLose = Sound(root, "Lose");
		slice.soundError = Sound(root, "Error");
		slice.soundSlice = Sound(root, "Slice");
		slice.soundSwish = Sound(root, "Swish");
		// The bowl sits at y -4 and z 1, behind the rest, with the scale text as its child.
		slice.bowl = Sprited(root, "Bowl", new Vector3(0, -4, 1));
		slice.scaleText = Scenes.Child(slice.bowl, "Scale").AddComponent<TextMesh>();
		// Each of these paths is registered in Register; the controller gets the loaded objects,
		// four fruit, one bomb, eight halves and the line.
		slice.sliceObjectLink1 = Prefab("Prefabs/Slice/Apple");
		slice.sliceObjectLink2 = Prefab("Prefabs/Slice/Banana");
		slice.sliceObjectLink3 = Prefab("Prefabs/Slice/Orange");
		slice.sliceObjectLink4 = Prefab("Prefabs/Slice/Pear");
		slice.avoidObjectLink1 = Prefab("Prefabs/Slice/Bomb");
		slice.Apple_Left = Prefab("Prefabs/Slice/Apple_Left");
		slice.Apple_Right = Prefab("Prefabs/Slice/Apple_Right");
		slice.Banana_Left = Prefab("Prefabs/Slice/Banana_Left");
		slice.Banana_Right = Prefab("Prefabs/Slice/Banana_Right");
		slice.Orange_Left = Prefab("Prefabs/Slice/Orange_Left");
		slice.Orange_Right = Prefab("Prefabs/Slice/Orange_Right");
		slice.Pear_Left = Prefab("Prefabs/Slice/Pear_Left");
		slice.Pear_Right = Prefab("Prefabs/Slice/Pear_Right");
		slice.Line = Prefab("Prefabs/Slice/Line");
		root.SetActive(true);
	}

	// A thrown fruit or the bomb ("Objects", sliceable), or a fruit half.
	static GameObject SliceObject(string type, bool obstacle, bool whole)
	{
		var go = new GameObject(type);
		go.AddComponent<SpriteRenderer>().sprite = Blank(type);
		go.AddComponent<Rigidbody2D>();
		go.AddComponent<AudioSource>();
		var slice = go.AddComponent<SliceObject>();
		slice.typeName = type;
		slice.isObstacle = obstacle;
		// Only whole objects get the "Objects" tag and a 0.6 radius circle collider.
		if (whole)
		{
			go.tag = "Objects";
			go.AddComponent<CircleCollider2D>().radius = 0.6f;
		}
		return go;
	}

	// The swipe line; its short-lived triggers carry the slice tag.
	static GameObject SliceLinePrefab()
	{
		var go = new GameObject("Line");
		// The tag comes from the controller's constant, so the line and SliceController always use
		// the same string.
		go.tag = SliceController.SLICE_TAG;
		go.AddComponent<LineRenderer>();
		go.AddComponent<SliceLine>();
		return go;
	}

	// Root "Firefighter": a house with a row of four windows (fire scaled to 0 in each) and the water beam that is steered by dragging.
	public static void Firefighter()
	{
		var root = Scenes.GameRoot("Firefighter");
		var game = Scenes.Child(root, "GameHandler").AddComponent<FirefighterController>();
		// Rounds are limited to 30, as in Recycle, Hunter and Memory.
		game.MaxTime = 30;
		game.IntroContainer = Intro(root);
		game.CashCounter = CashCounter(root);
		game.BackgroundSound = Sound(root, "BackgroundSound");
		Sprited(root, "House", new Vector3(0, 2, 1));
		game.Windows = new FirefighterWindow[4];
		for (int i = 0; i < 4; i++)
		{
			// Windows sit at x = i * 1.4 - 2.1, so -2.1, -0.7, 0.7 and 2.1, centred on 0. Their
			// 1.2 wide colliders leave a 0.2 gap between neighbours.
			var window = Sprited(root, "Window" + i, new Vector3(i * 1.4f - 2.1f, 2, 0));
			window.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
			game.Windows[i] = window.AddComponent<FirefighterWindow>();
			var fire = Sprited(window, "Fire", new Vector3(0, 0, -0.1f));
			// A zero scale makes the fire draw nothing until something scales it up.
			fire.transform.localScale = Vector3.zero;
			fire.AddComponent<BoxCollider2D>();
			game.Windows[i].Fire = fire.AddComponent<FirefighterFireScript>();
			// Each fire holds both the controller and its own window.
			game.Windows[i].Fire.Controller = game;
			game.Windows[i].Fire.Window = game.Windows[i];
		}
		var beamObject = Sprited(root, "WaterBeam", new Vector3(-0.89f, -6.58f, -0.5f));
		// Zero gravity keeps the beam's rigidbody from falling.
		beamObject.AddComponent<Rigidbody2D>().gravityScale = 0;
		var beam = beamObject.AddComponent<FirefighterWaterBeam>();
		// The MousePosition child starts inactive and carries the Aim sprite.
		beam.mousePositionObject = Scenes.Child(beamObject, "MousePosition", false);
		beam.mousePositionAimObject = Sprited(beam.mousePositionObject, "Aim", Vector3.zero);
		game.WaterBeam = beam;
		root.SetActive(true);
	}

	// Root "RecycleGame": bins for glass, paper and general trash ("RecyclingHolders" triggers), the trash spawn points and its intro.
	public static void Recycle()
	{
		var root = Scenes.GameRoot("RecycleGame");
		var game = Scenes.Child(root, "GameHandler").AddComponent<RecycleController>();
		game.maxRoundTime = 30;
		// Two spawn points, one on each side at different heights.
		game.StartPositions = new[] { new Vector3(-2.3f, 2, 0), new Vector3(2.3f, 1, 0) };
		// Both prefabs must carry a RecycleTrash component, which RecycleTrash below adds.
		game.RecycleItems = new[] { Prefab("Prefabs/Recycle/Bottle").GetComponent<RecycleTrash>(), Prefab("Prefabs/Recycle/Newspaper").GetComponent<RecycleTrash>() };
		game.ItemsContainer = Scenes.Child(root, "Items");
		game.ItemsStartVelocityX = 0.2f;
		game.ItemsStartVelocityY = 0.1f;
		game.CashCounter = CashCounter(root);
		game.BackgroundSound = Sound(root, "BackgroundSound");
		string[] bins = { "glass", "paper", "trash" };
		game.collectors = new RecycleCollector[bins.Length];
		for (int i = 0; i < bins.Length; i++)
		{
			// Bins sit at x = i * 1.8 - 1.8, so -1.8, 0 and 1.8, all at y -3.5.
			var bin = Sprited(root, "Bin_" + bins[i], new Vector3(i * 1.8f - 1.8f, -3.5f, 0));
			bin.tag = "RecyclingHolders";
			var area = bin.AddComponent<BoxCollider2D>();
			area.size = new Vector2(1.4f, 1.4f);
			// The bin area is a trigger, so trash passes into it rather than bouncing off.
			area.isTrigger = true;
			game.collectors[i] = bin.AddComponent<RecycleCollector>();
			game.collectors[i].collectName = bins[i];
		}
		// The recycle intro reuses the container but not Intro, since it needs
		// RecycleIntroContainer with its demonstration sprites and a RecycleStartButton.
		var introObject = IntroContainer(root);
		var intro = introObject.AddComponent<RecycleIntroContainer>();
		intro.IntroTitle = CityScenes.Text(introObject, "Title");
		intro.IntroText = CityScenes.Text(introObject, "Text");
		intro.AnimationCollectContainer = Sprited(introObject, "CollectContainer", new Vector3(-1, 1, 0));
		intro.AnimationCollectItem = Sprited(introObject, "CollectItem", new Vector3(1, 1, 0));
		intro.CollectObjectsContainer = Scenes.Child(introObject, "CollectObjects");
		intro.AvoidObjectsContainer = Scenes.Child(introObject, "AvoidObjects");
		intro.CollectMeasureItem = Sprited(intro.CollectObjectsContainer, "CollectMeasure", new Vector3(-2, 0, 0)).GetComponent<SpriteRenderer>();
		intro.AvoidMeasureItem = Sprited(intro.AvoidObjectsContainer, "AvoidMeasure", new Vector3(-2, -1, 0)).GetComponent<SpriteRenderer>();
		intro.StartButton = Button<RecycleStartButton>(introObject, "StartButton", new Vector3(0, -3, -1));
		intro.StartButton.Intro = intro;
		game.IntroContainer = intro;
		root.SetActive(true);
	}

	static GameObject RecycleTrash(string name, string collectName)
	{
		var go = new GameObject(name);
		go.AddComponent<SpriteRenderer>().sprite = Blank(name);
		go.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
		// Zero gravity on the trash leaves its motion to the start velocities the controller
		// holds.
		go.AddComponent<Rigidbody2D>().gravityScale = 0;
		go.AddComponent<RecycleTrash>().collectName = collectName;
		return go;
	}

	// Root "Scramble": a 4x4 letter board, the rect that takes the drag and the "MousePoint" pixel that marks letters it meets.
	public static void Scramble()
	{
		var root = Scenes.GameRoot("Scramble");
		var game = Scenes.Child(root, "GameHandler").AddComponent<ScrambleController>();
		game.IntroContainer = Intro(root);
		game.CashCounter = CashCounter(root);
		game.CurrentWordText = CityScenes.Text(root, "CurrentWord");
		game.CorrectTextColor = Color.green;
		game.IncorrectTextColor = Color.red;
		game.DefaultTextColor = Color.white;
		game.MusicSource = Sound(root, "Music");
		// A single empty clip fills the music list.
		game.MusicClips = new[] { new AudioClip() };
		// The word list is loaded from this resource path, which Register does not register.
		game.TextAsset = Resources.Load<TextAsset>("GlobalResources/ScrambleGame/words");
		var board = Scenes.Child(root, "Board");
		game.ScrambleAreas = new ScrambleArea[16];
		for (int i = 0; i < 16; i++)
		{
			// Cells fill row by row: i = 6 gives x 2, y 1, name "Area2-1" and local position (0.5,
			// 0.5), so the board spans -1.5 to 1.5 on both axes.
			int x = i % 4, y = i / 4;
			var cell = Sprited(board, "Area" + x + "-" + y, new Vector3(x - 1.5f, 1.5f - y, 0));
			cell.AddComponent<BoxCollider2D>().size = new Vector2(0.8f, 0.8f);
			cell.AddComponent<AudioSource>();
			var area = game.ScrambleAreas[i] = cell.AddComponent<ScrambleArea>();
			area.Controller = game;
			area.LetterText = CityScenes.Text(cell, "Letter");
			area.whiteSprite = Blank("White");
			area.greenSprite = Blank("Green");
			area.orangeSprite = Blank("Orange");
			area.xCoord = x;
			area.yCoord = y;
		}
		game.ScramblePixel = Scenes.Child(root, "ScramblePixel");
		game.ScramblePixel.tag = "MousePoint";
		// The pixel starts at world (-15, -15), apart from the board cells placed in local
		// coordinates around the board's origin.
		game.ScramblePixel.transform.position = new Vector3(-15, -15, 0);
		var point = game.ScramblePixel.AddComponent<CircleCollider2D>();
		point.radius = 0.05f;
		point.isTrigger = true;
		var rect = Scenes.Child(board, "RectArea");
		rect.transform.localPosition = new Vector3(0, 0, -0.5f);
		// The 4.2 square reaches 2.1 from the centre, beyond the outer cell edges at 1.9 (1.5 plus
		// half of 0.8), and z -0.5 puts it in front of the cells.
		rect.AddComponent<BoxCollider2D>().size = new Vector2(4.2f, 4.2f);
		var rectArea = rect.AddComponent<ScrambleRectArea>();
		rectArea.Controller = game;
		rectArea.ScramblePixel = game.ScramblePixel;
		root.SetActive(true);
	}

	// Root "Hunter": the controller with its timer, the bird spawner (inactive duck and goose templates) and the crosshair.
	public static void Hunter()
	{
		var root = Scenes.GameRoot("Hunter");
		var game = Scenes.Child(root, "GameHandler").AddComponent<HunterController>();
		game.MaxTime = 30;
		game.CashCounter = CashCounter(root);
		// Controller and cash counter share the same GameTimerScript.
		game.Timer = game.CashCounter.GameTimer;
		var animals = Scenes.Child(root, "Animals").AddComponent<HunterAnimals>();
		animals.Controller = game;
		animals.Interval = 1.5f;
		// The duck gets hit factor 1 and the goose 1.5.
		animals.Birds = new[] { Bird(animals.gameObject, "Duck", 1), Bird(animals.gameObject, "Goose", 1.5f) };
		var crosshair = Sprited(root, "Crosshair", new Vector3(0, 0, -1));
		crosshair.AddComponent<Rigidbody2D>().gravityScale = 0;
		var aim = crosshair.AddComponent<HunterCrosshair>();
		aim.Controller = game;
		// Unlike the firefighter beam, the crosshair's MousePosition is a child of the root, not
		// of the crosshair, and it is turned off after it is made.
		aim.mousePositionObject = Sprited(root, "MousePosition", Vector3.zero);
		aim.mousePositionObject.SetActive(false);
		root.SetActive(true);
	}

	static GameObject Bird(GameObject parent, string name, float hitFactor)
	{
		var bird = Sprited(parent, name, Vector3.zero);
		bird.AddComponent<CircleCollider2D>().radius = 0.4f;
		bird.AddComponent<Rigidbody2D>().gravityScale = 0;
		var animal = bird.AddComponent<HunterAnimal>();
		animal.HitFactor = hitFactor;
		animal.Particles = Scenes.Child(bird, "Particles", false);
		// Birds are left inactive as templates for the spawner.
		bird.SetActive(false);
		return bird;
	}

	// Root "MemoryGame": MemoryGameGameHandler and the card it copies (three motives), turned by a tap.
	public static void Memory()
	{
		var root = Scenes.GameRoot("MemoryGame");
		var game = Scenes.Child(root, "GameHandler").AddComponent<MemoryGameGameHandler>();
		game.CashCounter = CashCounter(root);
		game.IntroContainer = Intro(root);
		game.Audio_FlipCard = Sound(root, "FlipCard");
		game.Audio_Success = Sound(root, "Success");
		game.Audio_Cash = Sound(root, "Cash");
		game.RoundTime = 30;
		// Both lists start empty.
		game.cards = new System.Collections.Generic.List<MemoryGame.GameCard>();
		game.cardPositions = new System.Collections.Generic.List<Vector2>();
		var cardObject = Scenes.Child(root, "GameCard");
		// The single template card waits at y -7.
		cardObject.transform.localPosition = new Vector3(0, -7, 0);
		var card = cardObject.AddComponent<MemoryGame.GameCard>();
		card.Controller = game;
		card.CardFront = Sprited(cardObject, "Front", Vector3.zero).GetComponent<SpriteRenderer>();
		card.CardRing = Sprited(cardObject, "Ring", Vector3.zero).GetComponent<SpriteRenderer>();
		card.Motives = new SpriteRenderer[3];
		for (int i = 0; i < 3; i++)
			card.Motives[i] = Sprited(cardObject, "Motive" + i, Vector3.zero).GetComponent<SpriteRenderer>();
		// The first motive is the default.
		card.Motive = card.Motives[0];
		// The back sits at z -0.1, ahead of the front, ring and motives at 0, so it covers them.
		card.CardBack = Sprited(cardObject, "Back", new Vector3(0, 0, -0.1f)).GetComponent<SpriteRenderer>();
		cardObject.AddComponent<BoxCollider2D>().size = new Vector2(3, 3);
		// Both arguments are the card object itself, so its own tap calls "TurnCard".
		MethodButton.Add(cardObject, cardObject, "TurnCard");
		root.SetActive(true);
	}
}
