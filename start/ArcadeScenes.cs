/*
 * Builds the arcade mini-game scenes in code. Register hands EngineLoop one builder for each scene
 * name. Each builder makes its root through Root under that same name, adds the game's controller
 * to a handler child, fills the controller's public fields with the objects and prefabs it needs,
 * and ends by activating the root. The helpers share the layout rules: At and Box place objects in
 * world coordinates, Sounds fills empty AudioSource fields through reflection, and Prefab
 * registers a builder under an ArcadePrefabs path and loads the asset from that same path.
 * AfterMiniGame and StartButton give the older games their shared popup and start button.
 */
using System;
using System.Reflection;
using UnityEngine;

// The older and arcade mini-game scenes (controller object, play field, buttons and prefabs), wired as the editor would.
public static class ArcadeScenes
{
	/// <summary>
	/// There are thirteen scenes, and each name here is also the name its builder passes to Root,
	/// so renaming one means renaming both.
	/// </summary>
	public static void Register()
	{
		EngineLoop.RegisterScene("Memory", Memory);
		EngineLoop.RegisterScene("Pong", Pong);
		EngineLoop.RegisterScene("Item", Item);
		EngineLoop.RegisterScene("Remember", Remember);
		EngineLoop.RegisterScene("Yatzy", Yatzy);
		EngineLoop.RegisterScene("Cross", Cross);
		EngineLoop.RegisterScene("Guess", Guess);
		EngineLoop.RegisterScene("Hang", Hang);
		EngineLoop.RegisterScene("Kungen", Kungen);
		EngineLoop.RegisterScene("Roulette", Roulette);
		EngineLoop.RegisterScene("Rock", Rock);
		EngineLoop.RegisterScene("Whack", Whack);
		EngineLoop.RegisterScene("Jewel", Jewel);
	}

	// A scene's root and its camera rig; the old games are laid out for a 16:9 landscape view, which their cameras draw
	// as a band across the middle of the portrait screen.
	static GameObject Root(string name)
	{
		var root = Scenes.Root(name);
		// The band is the share of the screen height that a 16:9 picture takes up at full screen
		// width. On a 1080x1920 screen it is 9*1080/(16*1920) ≈ 0.316, so the rect starts at
		// 0.5-0.158 = 0.342 and covers the middle 31.6%. The 9f keeps the division in floats.
		float band = 9f * Screen.width / (16 * Screen.height);
		// Every camera under the rig gets the same rect, so the cameras stay lined up with each
		// other.
		foreach (Camera camera in Scenes.Cameras().GetComponentsInChildren<Camera>())
			camera.rect = new Rect(0, 0.5f - band / 2, 1, band);
		return root;
	}

	// A child at a world position (a loose object, such as a prefab, when parent is null).
	static GameObject At(GameObject parent, string name, float x, float y, float z = 0)
	{
		// The position is set after parenting and in world space, so x, y and z are world
		// coordinates whatever the parent's transform is.
		var go = parent == null ? new GameObject(name) : Scenes.Child(parent, name);
		go.transform.position = new Vector3(x, y, z);
		return go;
	}

	// A sprite with a box collider of the given size (taps and triggers hit it).
	public static GameObject Box(GameObject parent, string name, float x, float y, float w = 1, float h = 1, string tag = null)
	{
		var go = At(parent, name, x, y);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(w, h);
		// A tag is set only when one is given, and Unity throws if the tag is not defined in the
		// project's tag list.
		if (tag != null)
			go.tag = tag;
		return go;
	}

	static TextMesh Mesh(GameObject parent, string name, string text = "")
	{
		var mesh = Scenes.Child(parent, name).AddComponent<TextMesh>();
		mesh.text = text;
		return mesh;
	}

	// A GUIText the controller clones (Instantiate) for its on-screen copy.
	static GUIText Gui(GameObject parent, string name)
	{
		return Scenes.Child(parent, name).AddComponent<GUIText>();
	}

	// Every unset public AudioSource field gets a child with its source.
	static T Sounds<T>(T behaviour) where T : MonoBehaviour
	{
		// GetFields() with no flags returns only public fields, so private AudioSource fields are
		// left alone. The null test is made on the object returned by GetValue, so only fields
		// that hold no reference get a child, and each child is named after its field, e.g. a
		// field bounce gets a child bounce.
		foreach (FieldInfo field in typeof(T).GetFields())
			if (field.FieldType == typeof(AudioSource) && field.GetValue(behaviour) == null)
				field.SetValue(behaviour, Scenes.Child(behaviour.gameObject, field.Name).AddComponent<AudioSource>());
		// Returning the behaviour lets the call wrap AddComponent, as in
		// Sounds(handler.AddComponent<PongController>()), and still hand back the component.
		return behaviour;
	}

	// A prefab asset (outside the scene) the controller instantiates.
	public static GameObject Prefab(string name, Func<GameObject> build)
	{
		string path = "ArcadePrefabs/" + name;
		// The registration and the Resources.Load call use the same path string, so the asset
		// returned is the one registered for this name; two prefabs with the same name would share
		// one path.
		EngineLoop.RegisterResource(path, build);
		return Resources.Load<GameObject>(path);
	}

	// The start button (MiniGameRestart sends StartGame to GameHandler and hides its container).
	static GameObject StartButton(GameObject root, float x = 0, float y = 4)
	{
		// The button goes under a StartButtons child of the given root, so that child is the
		// container MiniGameRestart hides.
		var buttons = Scenes.Child(root, "StartButtons");
		var button = Box(buttons, "StartButton", x, y, 3, 1);
		// Box placed the button at z 0; this moves it to z -1 and keeps x and y.
		button.transform.position = new Vector3(x, y, -1);
		button.AddComponent<MiniGameRestart>();
		return button;
	}

	// The after-game popup of the old games: coins text, collect salary and try again buttons.
	public static GameObject AfterMiniGame(GameObject root)
	{
		// The popup sits at z -5, apart from the play field objects left at z 0.
		var go = At(root, "AfterMiniGamePopUp", 0, 0, -5);
		var popup = go.AddComponent<AfterMiniGamePopUp>();
		popup.transparentBackground = Scenes.Child(go, "TransparentBackground");
		popup.transparentBackground.AddComponent<SpriteRenderer>();
		var panel = Scenes.Child(go, "Panel");
		panel.AddComponent<Animator>();
		popup.afterGameDescription = CityScenes.Text(panel, "Description", "You earned {} coins!");
		// The coins text is the only entry of numberOfCoinsObjects.
		popup.numberOfCoinsObjects = new[] { CityScenes.Text(panel, "Coins") };
		// Collect salary is centred at y -2, with the ticket retry to its right at x 3 and the
		// movie retry to its left at x -3.
		Box(panel, "CollectSalary", 0, -2, 3, 1).AddComponent<AfterMiniGameCollectSalary>();
		popup.tryAgainTicketButton = Box(panel, "TryAgainTicket", 3, -2, 2, 1);
		popup.tryAgainTicketButton.AddComponent<AfterMiniGameTryAgainTicketButton>();
		popup.tryAgainMovieButton = Box(panel, "TryAgainMovie", -3, -2, 2, 1);
		popup.tryAgainMovieButton.AddComponent<AfterMiniGameTryAgainMovieButton>();
		return go;
	}

	static void Memory()
	{
		var root = Root("Memory");
		var handler = Scenes.Child(root, "GameHandler");
		// This handler gets a single AudioSource directly and Sounds is not called, so no
		// AudioSource fields of MemoryController are filled here.
		handler.AddComponent<AudioSource>();
		var memory = handler.AddComponent<MemoryController>();
		memory.memoryCardLink = Prefab("MemoryCard", () =>
		{
			// The front is tagged CardFronts and the back CardBacks; the pair image carries its
			// own particle system child.
			var card = new GameObject("MemoryCard") { tag = "CardFronts" };
			card.AddComponent<MemoryCard>();
			Scenes.Child(card, "Frame").AddComponent<SpriteRenderer>();
			var pair = Scenes.Child(card, "PairImage");
			pair.AddComponent<SpriteRenderer>();
			Scenes.Child(pair, "ParticleSystem").AddComponent<ParticleSystem>();
			return card;
		});
		memory.memoryCardBackLink = Prefab("MemoryCardBack", () =>
		{
			var back = new GameObject("MemoryCardBack") { tag = "CardBacks" };
			back.AddComponent<SpriteRenderer>();
			back.AddComponent<BoxCollider2D>();
			back.AddComponent<AudioSource>();
			back.AddComponent<MemoryCardBack>();
			return back;
		});
		memory.afterGameContainer = AfterMiniGame(root);
		memory.introAnimationContainer = Scenes.Child(root, "IntroAnimation");
		// The cash text starts at "0".
		memory.cashText = Mesh(root, "CashText", "0");
		Mesh(root, "ImpressionText");
		StartButton(root);
		root.SetActive(true);
	}

	static void Pong()
	{
		var root = Root("Pong");
		var handler = Scenes.Child(root, "GameHandler");
		var pong = Sounds(handler.AddComponent<PongController>());
		pong.scoreLeftText = Mesh(root, "ScoreLeftText");
		pong.scoreRightText = Mesh(root, "ScoreRightText");
		pong.cashText = Mesh(root, "CashText");
		pong.afterGameContainer = AfterMiniGame(root);
		pong.introAnimationContainer = Scenes.Child(root, "IntroAnimation");
		// The outer walls lie along y ±1 and the score walls along x ±1, each 0.2 thick and 40
		// long, and each kind carries its own tag.
		Box(root, "WallTop", 0, 1, 40, 0.2f, "OuterWall");
		Box(root, "WallBottom", 0, -1, 40, 0.2f, "OuterWall");
		Box(root, "ScoreWallLeft", -1, 0, 0.2f, 40, "ScoreWallLeft");
		Box(root, "ScoreWallRight", 1, 0, 0.2f, 40, "ScoreWallRight");
		pong.player = Paddle(root, "PongPlayer", -1);
		pong.player.AddComponent<PongInput>();
		pong.opponent = Paddle(root, "PongOpponent", 1);
		pong.opponent.AddComponent<PongComputerAI>();
		// The ball sits at z -0.2. Its circle collider is a trigger, and with gravityScale 0
		// gravity does not pull it.
		pong.ball = At(root, "PongBall", 0, 0, -0.2f);
		pong.ball.AddComponent<SpriteRenderer>();
		pong.ball.AddComponent<CircleCollider2D>().isTrigger = true;
		pong.ball.AddComponent<Rigidbody2D>().gravityScale = 0;
		Sounds(pong.ball.AddComponent<PongBall>());
		At(root, "BlackArea", 0, 0, 1).AddComponent<SpriteRenderer>();
		Scenes.Child(root, "TutorialObject");
		Scenes.Child(root, "CashCounter");
		// This 8x10 drag area is centred at x -5, so it spans x -9 to -1, the side where the
		// player paddle stands at x -1.
		Box(root, "MouseDragObject", -5, 0, 8, 10).AddComponent<PongInputDrag>();
		// The start button gets PongRestart in addition to the MiniGameRestart that StartButton
		// adds.
		StartButton(root).AddComponent<PongRestart>();
		root.SetActive(true);
	}

	static GameObject Paddle(GameObject root, string name, float x)
	{
		// Both paddles are 0.3 wide and 1.5 tall, tagged Player, with no gravity.
		var paddle = Box(root, name, x, 0, 0.3f, 1.5f, "Player");
		paddle.AddComponent<Rigidbody2D>().gravityScale = 0;
		return paddle;
	}

	static void Item()
	{
		var root = Root("Item");
		var handler = Scenes.Child(root, "GameHandler");
		var item = Sounds(handler.AddComponent<ItemController>());
		// The check and cross sprites are made once here and shared by the prefab tile and every
		// grid tile.
		var check = JobScenes.Blank("check");
		var cross = JobScenes.Blank("cross");
		item.itemAreaLink = Prefab("ItemArea", () =>
		{
			// Built with a null parent, the prefab tile is a loose object at the origin. isStaying
			// false sets it apart from the grid tiles.
			var area = ItemTile(null, "ItemArea", 0, 0, check, cross);
			area.isStaying = false;
			return area.gameObject;
		});
		Mesh(root, "CashText");
		Mesh(root, "TimerText");
		item.gameTimer = Scenes.Child(root, "GameTimer");
		item.afterGameContainer = AfterMiniGame(root);
		item.introAnimationContainer = Scenes.Child(root, "IntroAnimation");
		var note = At(root, "NoteObject", 0, 0, -2);
		Scenes.Child(note, "NoteBg").AddComponent<SpriteRenderer>();
		// The find grid: every item sprite on a staying tile.
		Sprite[] sprites = Resources.LoadAll<Sprite>("GlobalResources/ItemGame/");
		// Tiles go six to a row, 2.4 apart from x -6, with rows 3 apart from y 1.5. For example,
		// sprite 7 goes to column 1 of row 1, at (-3.6, -1.5). Grid order follows the order in
		// which LoadAll returns the sprites.
		for (int i = 0; i < sprites.Length; i++)
			ItemTile(root, "FindItem" + i, -6 + 2.4f * (i % 6), 1.5f - 3 * (i / 6), check, cross).GetComponent<SpriteRenderer>().sprite = sprites[i];
		StartButton(root, 0, -4);
		root.SetActive(true);
	}

	// A tile with its check/cross mark child; a staying tile (the find grid) keeps its sprite.
	static ItemArea ItemTile(GameObject parent, string name, float x, float y, Sprite check, Sprite cross)
	{
		var go = Box(parent, name, x, y, 2, 2, "WhackAreas");
		Scenes.Child(go, "Mark").AddComponent<SpriteRenderer>();
		var area = go.AddComponent<ItemArea>();
		area.spriteCheck = check;
		area.spriteCross = cross;
		return area;
	}

	static void Remember()
	{
		var root = Root("Remember");
		var handler = Scenes.Child(root, "GameHandler");
		var remember = Sounds(handler.AddComponent<RememberController>());
		remember.rememberAreaLink = Prefab("RememberArea", () =>
		{
			var area = new GameObject("RememberArea");
			area.AddComponent<SpriteRenderer>().sprite = JobScenes.Blank("cell");
			area.AddComponent<BoxCollider2D>();
			area.AddComponent<RememberArea>();
			return area;
		});
		remember.codeUnit = At(root, "CodeUnit", -6, -2);
		remember.codeUnit.AddComponent<SpriteRenderer>().sprite = JobScenes.Blank("code_unit");
		remember.displayText = Mesh(root, "DisplayText", "Remember the combination");
		JobScenes.CashCounter(root);
		remember.introductionContainer = Scenes.Child(root, "Introduction");
		// The start button's StartButtons container is made inside Introduction rather than
		// directly under the root.
		StartButton(remember.introductionContainer, 0, -4);
		remember.afterGameContainer = AfterMiniGame(root);
		remember.startButtonsContainer = Scenes.Child(root, "StartButtonsContainer");
		remember.introAnimationsContainer = Scenes.Child(root, "IntroAnimations");
		remember.nextLevelButton = Box(root, "NextLevelButton", 5, -4, 3, 1);
		remember.nextLevelButton.AddComponent<RememberRestart>();
		root.SetActive(true);
	}

	static void Yatzy()
	{
		var root = Root("Yatzy");
		var yatzy = Sounds(Scenes.Child(root, "YatzyHandler").AddComponent<YatzyController>());
		yatzy.blueSprite = JobScenes.Blank("blue");
		yatzy.greenSprite = JobScenes.Blank("green");
		yatzy.graySprite = JobScenes.Blank("gray");
		Mesh(root, "CashText");
		Mesh(root, "RollsText");
		Box(root, "ButtonRollDice", -8, 2, 1.5f, 1.5f).AddComponent<YatzyRollDice>();
		Box(root, "ButtonSetScore", -8, 0, 1.5f, 1.5f).AddComponent<YatzySetScore>();
		// Seven face sprites, dice_0 to dice_6, are shared by all five dice.
		var faces = new Sprite[7];
		for (int i = 0; i < 7; i++)
			faces[i] = JobScenes.Blank("dice_" + i);
		for (int i = 0; i < 5; i++)
			Box(root, "Dice" + i, 1 + 1.2f * i, -3.5f, 0.8f, 0.8f, "Dices").AddComponent<YatzyDice>().sprites = faces;
		// The score list to choose from (ChooseItem1-6 upper, 21-29 lower, in front of the table) and the tagged score card.
		var choose = At(root, "ChooseItems", 0, 0, -2);
		string[] upper = { "Ones", "Twos", "Threes", "Fours", "Fives", "Sixes" };
		string[] lower = { "1Pair", "2Pairs", "3OfAKind", "4OfAKind", "SmallStraight", "LargeStraight", "FullHouse", "Chance", "Yatzy" };
		for (int i = 0; i < upper.Length; i++)
		{
			// Choices stand 1.04 apart, upper ones at x -5 and lower ones at x -2. Card rows stand
			// 0.6 apart, upper at x 4 and lower at x 6.
			ScoreArea(At(choose, "ChooseItem" + (i + 1), -5, 4 - 1.04f * i, -2), upper[i], null, false);
			ScoreArea(At(root, "Card" + upper[i], 4, 4 - 0.6f * i), upper[i], "ScoreAreasNumber", true);
		}
		for (int i = 0; i < lower.Length; i++)
		{
			ScoreArea(At(choose, "ChooseItem" + (i + 21), -2, 4 - 1.04f * i, -2), lower[i], null, false);
			ScoreArea(At(root, "Card" + lower[i], 6, 4 - 0.6f * i), lower[i], "ScoreAreas", true);
		}
		// Sum and Total get no tag, while Bonus is tagged ScoreAreas like the lower card rows. All
		// three are display areas.
		ScoreArea(At(root, "ScoreAreaSum", 4, 0), "Sum", null, true);
		ScoreArea(At(root, "ScoreAreaBonus", 4, -0.6f), "Bonus", "ScoreAreas", true);
		ScoreArea(At(root, "ScoreAreaTotal", 6, -1.5f), "Total", null, true);
		Box(root, "ButtonRestart", 7, -2, 2, 1).AddComponent<YatzyRestart>();
		root.SetActive(true);
	}

	static void ScoreArea(GameObject item, string typeName, string tag, bool display)
	{
		// A display area is the item itself. A choice instead gets a clickable 2.5x1 Area child at
		// the item's x and y, and the tag, text and YatzyScoreArea go on that child.
		var go = display ? item : Box(item, "Area", item.transform.position.x, item.transform.position.y, 2.5f, 1);
		if (tag != null)
			go.tag = tag;
		Mesh(go, "Text");
		var area = go.AddComponent<YatzyScoreArea>();
		area.typeName = typeName;
		// mayNotClick copies display, so card rows are marked not clickable and choices clickable.
		area.mayNotClick = display;
	}

	static void Cross()
	{
		var root = Root("Cross");
		var handler = Scenes.Child(root, "CrossHandler");
		handler.AddComponent<AudioSource>();
		var cross = handler.AddComponent<CrossController>();
		var crossed = JobScenes.Blank("cross");
		var circle = JobScenes.Blank("circle");
		cross.crossAreaLink = Prefab("CrossArea", () =>
		{
			// The cross area prefab is 2x2, tagged CrossAreas, and keeps both mark sprites.
			var go = new GameObject("CrossArea") { tag = "CrossAreas" };
			go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			var area = go.AddComponent<CrossArea>();
			area.crossedSprite = crossed;
			area.circleSprite = circle;
			return go;
		});
		cross.cashText = Gui(root, "CashText");
		Box(root, "ButtonStart", 7, -3, 2, 1).AddComponent<CrossRestart>();
		root.SetActive(true);
	}

	static void Guess()
	{
		var root = Root("Guess");
		var guess = Sounds(Scenes.Child(root, "GuessHandler").AddComponent<GuessController>());
		guess.cashText = Gui(root, "CashText");
		guess.livesText = Gui(root, "LivesText");
		guess.counterText = Gui(root, "CounterText");
		guess.correctAnswersText = Gui(root, "CorrectAnswersText");
		guess.quizCounterText = Gui(root, "QuizCounterText");
		guess.questionTextLink = Prefab("GuessQuestionText", () =>
		{
			var go = new GameObject("QuestionText") { tag = "Texts" };
			go.AddComponent<GUIText>();
			return go;
		}).GetComponent<GUIText>();
		guess.answerTextLink = Prefab("GuessAnswer", () =>
		{
			var go = new GameObject("Answer") { tag = "Texts" };
			go.AddComponent<BoxCollider2D>().size = new Vector2(4, 1);
			go.AddComponent<GuessQuestionAnswer>();
			go.AddComponent<TextMesh>();
			return go;
		}).GetComponent<TextMesh>();
		guess.questionItemLink = Prefab("GuessQuestionItem", () =>
		{
			var go = new GameObject("QuestionItem");
			go.AddComponent<GuessQuestionItem>();
			return go;
		});
		Box(root, "GameTicket", 7, 4, 1, 1).AddComponent<GuessQuestionTicket>();
		root.SetActive(true);
	}

	static void Hang()
	{
		var root = Root("Hang");
		var hang = Sounds(Scenes.Child(root, "HangHandler").AddComponent<HangController>());
		hang.hangLetterFoundLink = Prefab("HangLetterFound", () =>
		{
			var go = new GameObject("HangLetterFound") { tag = "LettersFound" };
			go.AddComponent<TextMesh>();
			go.AddComponent<HangLetterFound>();
			return go;
		});
		Mesh(root, "CashText");
		Mesh(root, "HangCategoryText");
		At(root, "GameTicket", 7, 4).AddComponent<SpriteRenderer>().gameObject.AddComponent<GameTicket>();
		At(root, "Heart", 7, 3).AddComponent<SpriteRenderer>();
		// Twenty-two faint slots (alpha 0.2), named 1 to 22, lie along y 4 from x -7.3 to 7.4, 0.7
		// apart.
		for (int i = 1; i <= 22; i++)
			At(root, "" + i, -8 + 0.7f * i, 4).AddComponent<SpriteRenderer>().color = new Color(1, 1, 1, 0.2f);
		// The letter buttons, one set a language.
		Letters(root, "en", "ABCDEFGHIJKLMNOPQRSTUVWXYZ");
		Letters(root, "sv", "ABCDEFGHIJKLMNOPQRSTUVWXYZÅÄÖ");
		root.SetActive(true);
	}

	static void Letters(GameObject root, string language, string letters)
	{
		// Each language gets its own set child named by its code. Letters go 15 to a row, 1.1
		// apart, so the 29 Swedish letters fill one row and 14 of the next; letter 15, P, lands at
		// (-7.5, -3.6).
		var set = Scenes.Child(root, language);
		for (int i = 0; i < letters.Length; i++)
		{
			var letter = At(set, letters[i].ToString(), -7.5f + 1.1f * (i % 15), -2.5f - 1.1f * (i / 15));
			letter.tag = "Letters";
			letter.AddComponent<BoxCollider2D>();
			letter.AddComponent<TextMesh>().text = letters[i].ToString();
			letter.AddComponent<HangLetter>();
		}
	}

	static void Kungen()
	{
		var root = Root("Kungen");
		var kungen = Sounds(Scenes.Child(root, "KungenHandler").AddComponent<KungenController>());
		kungen.cashText = Gui(root, "CashText");
		kungen.cardLink = Prefab("KungenCard", () =>
		{
			// The card prefab stands at (0, -20) with a 1x1.4 collider tagged Card. The empty, ace
			// and stack prefabs are 0.8x1.2, each with its own tag.
			var go = Box(null, "KungenCard", 0, -20, 1, 1.4f, "Card");
			Sounds(go.AddComponent<KungenCard>());
			return go;
		});
		kungen.cardEmpty = Prefab("KungenEmpty", () => Box(null, "KungenEmpty", 0, 0, 0.8f, 1.2f, "EmptyCard").AddComponent<KungenEmpty>().gameObject);
		kungen.cardAce = Prefab("KungenAce", () => Box(null, "KungenAce", 0, 0, 0.8f, 1.2f, "AceCard").AddComponent<KungenAce>().gameObject);
		kungen.cardStack = Prefab("KungenStack", () => Box(null, "KungenStack", 0, 0, 0.8f, 1.2f, "StackCard").AddComponent<KungenStack>().gameObject);
		root.SetActive(true);
	}

	static void Roulette()
	{
		var root = Root("Roulette");
		var roulette = Sounds(Scenes.Child(root, "RouletteHandler").AddComponent<RouletteController>());
		roulette.cashText = Gui(root, "CashText");
		roulette.timerText = Gui(root, "TimerText");
		roulette.winTextLink = Prefab("RouletteWinText", () =>
		{
			var go = new GameObject("WinText");
			go.AddComponent<TextMesh>();
			go.AddComponent<RouletteWinText>();
			return go;
		});
		At(root, "RouletteWheel", -5, 0).AddComponent<SpriteRenderer>();
		var ball = At(root, "RouletteBall", -5, 0);
		ball.AddComponent<SpriteRenderer>();
		Mesh(ball, "Number");
		ball.AddComponent<RouletteBallArea>();
		// There is one chip button per value, 1.5 apart from x -2, and each RouletteMarker is
		// given its value.
		int[] values = { 1, 5, 10, 25, 100 };
		for (int i = 0; i < values.Length; i++)
			Box(root, "Chip" + values[i], -2 + 1.5f * i, -4).AddComponent<RouletteMarker>().value = values[i];
		var chip = Prefab("RouletteChip", () =>
		{
			var go = new GameObject("Chip");
			go.AddComponent<SpriteRenderer>();
			return go;
		});
		string[] types = { "red", "black", "even", "odd", "low", "high", "first12", "second12", "third12", "bottom", "middle", "top" };
		// Outside bets are laid out in 4 columns and 3 rows; for example, i 5 (high) sits at
		// column 1, row 1, at (1.2, 1.5).
		for (int i = 0; i < types.Length; i++)
			ChipArea(root, types[i], -1 + 2.2f * (i % 4), 3 - 1.5f * (i / 4), chip).typeName = types[i];
		for (int n = 0; n <= 36; n++)
			ChipArea(root, "Number" + n, -2 + 0.8f * (n % 13), -1 - 1 * (n / 13), chip).numbers = new[] { n };
		Box(root, "ButtonStart", -5, -4, 2, 1).AddComponent<RouletteRestart>();
		root.SetActive(true);
	}

	static RouletteChipArea ChipArea(GameObject root, string name, float x, float y, GameObject chip)
	{
		// Areas whose names start with Number are 0.7 wide so thirteen fit 0.8 apart; the named
		// outside bets are 2 wide.
		var area = Box(root, name, x, y, name.StartsWith("Number") ? 0.7f : 2, 0.9f, "ChipAreas").AddComponent<RouletteChipArea>();
		area.chipLink = chip;
		area.chipLink1 = JobScenes.Blank("chip1");
		area.chipLink5 = JobScenes.Blank("chip5");
		area.chipLink10 = JobScenes.Blank("chip10");
		area.chipLink25 = JobScenes.Blank("chip25");
		area.chipLink100 = JobScenes.Blank("chip100");
		return area;
	}

	static void Rock()
	{
		var root = Root("Rock");
		var rock = Sounds(Scenes.Child(root, "RockHandler").AddComponent<RockController>());
		rock.rockSprite = JobScenes.Blank("rock");
		rock.scissorsSprite = JobScenes.Blank("scissors");
		rock.paperSprite = JobScenes.Blank("paper");
		rock.opponentText = Gui(root, "OpponentText");
		foreach (string name in new[] { "WinText", "LoseText", "TieText", "CashText", "ScoreLeftText", "ScoreRightText", "TimerText" })
			Mesh(root, name);
		At(root, "RockArea", -3, 1).AddComponent<SpriteRenderer>();
		At(root, "RockArea2", 3, 1).AddComponent<SpriteRenderer>();
		string[] hands = { "rock", "paper", "scissors" };
		for (int i = 0; i < hands.Length; i++)
			Box(root, "Button_" + hands[i], -5 + 2 * i, -3, 1.5f, 1.5f).AddComponent<RockStyleButton>().objectType = hands[i];
		Box(root, "ButtonStart", 5, -3, 2, 1).AddComponent<RockRestart>();
		root.SetActive(true);
	}

	static void Whack()
	{
		var root = Root("Whack");
		var whack = Scenes.Child(root, "WhackHandler").AddComponent<WhackController>();
		var mole = JobScenes.Blank("mole");
		// Sounds is not called for this handler; the area prefab carries its own AudioSource and
		// the mole sprite.
		whack.whackAreaLink = Prefab("WhackArea", () =>
		{
			var go = new GameObject("WhackArea");
			go.AddComponent<BoxCollider2D>().size = new Vector2(2, 2);
			go.AddComponent<AudioSource>();
			go.AddComponent<WhackArea>().objectSprite = mole;
			return go;
		});
		whack.cashText = Gui(root, "CashText");
		whack.timerText = Gui(root, "TimerText");
		Box(root, "ButtonStart", 7, -3, 2, 1).AddComponent<WhackRestart>();
		root.SetActive(true);
	}

	static void Jewel()
	{
		var root = Root("Jewel");
		var jewel = Sounds(Scenes.Child(root, "JewelHandler").AddComponent<JewelController>());
		// The item prefab is loaded first so the area prefab can hold it as jewelItemLink.
		var item = Prefab("JewelItem", () =>
		{
			var go = new GameObject("JewelItem") { tag = "JewelItems" };
			go.AddComponent<BoxCollider2D>();
			go.AddComponent<JewelItem>();
			return go;
		});
		// The controller lays the board out from the area prefab's place, to the right of and above it: the prefab sits
		// at the view's lower left so all ten columns and six rows are on screen.
		jewel.crossAreaLink = Prefab("JewelArea", () =>
		{
			var go = At(null, "JewelArea", -6.9f, -2);
			go.AddComponent<BoxCollider2D>().size = new Vector2(1.2f, 1.2f);
			go.GetComponent<BoxCollider2D>().isTrigger = true;
			go.AddComponent<JewelArea>().jewelItemLink = item;
			return go;
		});
		jewel.cashText = Gui(root, "CashText");
		jewel.timerText = Gui(root, "TimerText");
		// The selection box and mouse point start at (-50, -50), far from the board.
		At(root, "SelectionBox", -50, -50).AddComponent<SpriteRenderer>();
		var point = Box(root, "JewelMousePoint", -50, -50, 0.1f, 0.1f, "MousePoint");
		point.AddComponent<JewelMousePoint>();
		Box(root, "ButtonStart", -8, -4, 1.5f, 1).AddComponent<JewelRestart>();
		root.SetActive(true);
	}
}
