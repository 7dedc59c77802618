/*
 * Tests that reach each mini-game the player's way and play it by simulated input to an expected
 * pay. JobFromCityTest.playFromCity swaps the game's scene name into the city answer, then walks
 * the job pin, the pre-job's start button and the loading scene. Each test maps world positions to
 * screen points through the main camera, taps or holds them, and advances EngineLoop between
 * inputs so the game handles one before the next. Expected pay is worked out from what the test
 * observed (score, spin, hands, board) and checked on the end popup, the result bundle or the
 * game's cash text.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// A game reached the player's way: Rome's job pin, whose job answers with the game's scene, the pre-job's start
// button, then LoadingScene, which loads the game and is gone.
public abstract class JobFromCityTest : CityTest
{
	protected JobFromCityTest()
	{
		// English makes shown texts such as "You earned 122 coins!" match; both prefs are set
		// before any test loads the city.
		Player.setLanguage("en");
		PlayerPrefs.SetInt("BLOCK_INTRO_TUTORIAL", 1);
	}

	protected override bool ready()
	{
		// Readiness here rests on CurrencyManager.Initiated alone.
		return CurrencyManager.Initiated;
	}

	protected void playFromCity(string scene)
	{
		// Replace acts only if the default answer holds "scene_name":"SliceGame" exactly;
		// otherwise the answer is unchanged and the wait for the game's scene times out.
		Server.Answer("get_city_data", response("get_city_data").Replace("\"scene_name\":\"SliceGame\"", "\"scene_name\":\"" + scene + "\""));
		load();
		tap(pin(PinPointTypes.JOB_GAME).gameObject);
		PreJobController pre = null;
		// The lambda stores the found controller in pre so it can be tapped after the wait;
		// FindObjectOfType gives null until the pre-job exists.
		Assert.True(EngineLoop.RunUntil(() => (pre = Object.FindObjectOfType<PreJobController>()) != null && pre.StartButton.activeSelf, 10));
		EngineLoop.Run(1);
		tap(pre.StartButton);
		// The game counts as reached only when its scene is active and LoadingScene is no longer
		// loaded.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == scene && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 20));
	}
}

// The older and arcade mini-games, each reached from the city and played by taps to the result its rules give.
public class ArcadeGameTests : JobFromCityTest
{
	/// <summary>
	/// Camera.main is looked up on every call, so points map through the camera of whichever scene
	/// is current.
	/// </summary>
	static Vector3 ToScreen(Vector3 world) => Camera.main.WorldToScreenPoint(world);

	static void Tap(Vector3 world)
	{
		// 0.05 of engine time after each tap lets the game process it before the test taps again
		// or reads state.
		Input.Tap(ToScreen(world));
		EngineLoop.Run(0.05f);
	}

	static void Tap(Component c) => Tap(c.transform.position);
	/// <summary>
	/// GameObject.Find gives null for a missing or inactive object, so a wrong name fails here with
	/// a NullReferenceException.
	/// </summary>
	static void Tap(string name) => Tap(GameObject.Find(name).transform.position);

	/// <summary>
	/// Reads the first coin text of the end popup; it throws while no AfterMiniGamePopUp exists.
	/// </summary>
	static string Coins() => Object.FindObjectOfType<AfterMiniGamePopUp>().numberOfCoinsObjects[0].text;
	static string Result(string key) => ParameterPassing.GetResultBundle()[key];
	static string MeshText(string name) => GameObject.Find(name).GetComponent<TextMesh>().text;

	[Fact]
	public void MemoryPaysTheLadderByMissesAndCollectsTheSalary()
	{
		playFromCity("Memory");
		Tap("StartButton");
		string Name(MemoryCardBack b) => b.cardFront.GetComponent<MemoryCard>().imageName;
		// Misses first: each lowers the next pair's pay by 2 from 14.
		void Round(int misses)
		{
			// 18 cards are nine pairs; the count is checked each round, so a try-again must deal a
			// full board.
			MemoryCardBack[] backs = Object.FindObjectsOfType<MemoryCardBack>();
			Assert.Equal(18, backs.Length);
			for (int i = 0; i < misses; i++)
			{
				// A sure miss: backs[0] and the first card whose image differs.
				Tap(backs[0]);
				Tap(backs.First(b => Name(b) != Name(backs[0])));
				EngineLoop.Run(1.5f);
			}
			// GroupBy keeps first-seen order, so the first pair matched is the one holding
			// backs[0], the next pair after the misses.
			foreach (var pair in backs.GroupBy(Name))
			{
				Tap(pair.First());
				Tap(pair.Last());
				EngineLoop.Run(1.6f);
			}
		}

		// One miss: the first pair pays 12 and the other eight 14, so 12 + 112 = 124.
		Round(1);
		Assert.Equal("124", Coins());
		Assert.Equal("124", Result("earned_cash"));
		// 501 is the id of the job on the city pin, the value JobLoopTests sees sent to start_job.
		Assert.Equal("501", Result("user_job_id"));
		// Try again: the end screen says the new round's amount.
		Tap("TryAgainTicket");
		EngineLoop.Run(0.5f);
		// Two misses: 10 + 8 × 14 = 122, checked on the end text.
		Round(2);
		Assert.Equal("You earned 122 coins!", Object.FindObjectOfType<AfterMiniGamePopUp>().afterGameDescription.text);
		Tap("CollectSalary");
		// Collecting the salary leaves the game for Rome.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome", 20));
	}

	[Fact]
	public void PongPaysPointsAndTheWinToTheJob()
	{
		playFromCity("Pong");
		Tap("StartButton");
		var pong = Object.FindObjectOfType<PongController>();
		var ball = GameObject.Find("PongBall");

		// The finger holds the drag area and keeps the paddle a little under the ball, to send it back steeply;
		// a rally past 20 s it lets go by, so every match ends.
		Input.SetMouse(ToScreen(new Vector3(-3, -4, 0)), true);
		// One step registers the held press before the touch loop starts.
		EngineLoop.Step();
		// At most 36,000 frames (600 s at 60 per second); the loop stops once the end container
		// shows, and rally counts frames since the last point.
		for (int frame = 0, rally = 0, score = 0; frame < 60 * 600 && !pong.afterGameContainer.activeSelf; frame++, rally++)
		{
			if (pong.scoreLeft + pong.scoreRight != score)
				(score, rally) = (pong.scoreLeft + pong.scoreRight, 0);
			// Under 1,200 frames the touch sits 0.6 below the ball; after that the offset flips to
			// 3 above it, the paddle leaves the ball and the point ends.
			Input.SetTouches(new Touch { position = ToScreen(ball.transform.position + Vector3.down * (rally < 60 * 20 ? 0.6f : -3f)) });
			EngineLoop.Step();
		}

		// A match ends when one side has 5.
		Assert.True(pong.scoreLeft == 5 || pong.scoreRight == 5);
		// 10 per left point plus 50 for the win: 5–3 pays 100, a 2–5 loss pays 20.
		string cash = (10 * pong.scoreLeft + (pong.scoreLeft == 5 ? 50 : 0)).ToString();
		Assert.Equal(cash, Coins());
		Assert.Equal(cash, Result("earned_cash"));
		Assert.Equal("501", Result("user_job_id"));
	}

	[Fact]
	public void ItemPaysHitsAndTakesMisses()
	{
		playFromCity("Item");
		Tap("StartButton");
		var item = Object.FindObjectOfType<ItemController>();
		// The names are copied before the wait for mayClick; six distinct names keep each Tile
		// lookup unambiguous.
		string[] memorised = item.itemNames.ToArray();
		Assert.Equal(6, memorised.Distinct().Count());
		Assert.True(EngineLoop.RunUntil(() => item.mayClick, 15));

		ItemArea[] tiles = Object.FindObjectsOfType<ItemArea>();
		// First throws if no tile shows that sprite.
		ItemArea Tile(string sprite) => tiles.First(t => t.GetComponent<SpriteRenderer>().sprite.name == sprite);
		Tap(Tile(memorised[0]));
		// One wrong tile, with a sprite not memorised, between the first hit and the other five.
		Tap(tiles.First(t => !memorised.Contains(t.GetComponent<SpriteRenderer>().sprite.name)));
		foreach (string name in memorised.Skip(1))
			Tap(Tile(name));

		// 57 is the pay for six hits and that one miss.
		Assert.Equal("57", Coins());
		Assert.Equal("57", Result("earned_cash"));
		Assert.Equal("501", Result("user_job_id"));
	}

	[Fact]
	public void RememberPaysEachLevelUntilAWrongTap()
	{
		playFromCity("Remember");
		Tap("StartButton");
		var remember = Object.FindObjectOfType<RememberController>();
		// Each level taps only the areas flagged as chosen; from the second on, NextLevelButton
		// opens it.
		for (int level = 0; level < 2; level++)
		{
			if (level > 0)
				Tap("NextLevelButton");
			Assert.True(EngineLoop.RunUntil(() => remember.mayClick2, 5));
			foreach (RememberArea area in Object.FindObjectsOfType<RememberArea>().Where(a => a.hasBeenChosen))
				Tap(area);
		}
		// Two right levels leave 30 on the counter.
		Assert.Equal("30", GameObject.Find("CashCounter/Cash").GetComponent<TMPro.TextMeshPro>().text);

		Tap("NextLevelButton");
		Assert.True(EngineLoop.RunUntil(() => remember.mayClick2, 5));
		// A tap on an unchosen area ends the game; the pay stays the 30 already earned.
		Tap(Object.FindObjectsOfType<RememberArea>().First(a => !a.hasBeenChosen));
		Assert.Equal("30", Coins());
		Assert.Equal("30", Result("earned_cash"));
	}

	[Fact]
	public void YatzyPaysTheCardTotalWithTheUpperBonus()
	{
		playFromCity("Yatzy");
		var yatzy = Object.FindObjectOfType<YatzyController>();
		var scores = new Dictionary<string, int>();
		// 15 turns fill each of the 15 score areas once.
		for (int turn = 0; turn < 15; turn++)
		{
			Tap("ButtonRollDice");
			EngineLoop.Run(1.2f);
			// First turn only: hold one die and roll again, so countRolls reaches 2.
			if (turn == 0)
			{
				YatzyDice held = Object.FindObjectsOfType<YatzyDice>()[0];
				Tap(held);
				EngineLoop.Run(1f);
				Assert.True(held.isSelected);
				Tap("ButtonRollDice");
				EngineLoop.Run(1.2f);
				Assert.Equal(2, yatzy.countRolls);
			}
			Tap("ButtonSetScore");
			EngineLoop.Run(0.15f);
			// The first clickable area still at -1, its unset value; FindObjectsOfType order
			// decides which, so the categories filled vary.
			YatzyScoreArea area = Object.FindObjectsOfType<YatzyScoreArea>().First(a => !a.mayNotClick && a.value == -1);
			// The preview number shown before the tap must become the stored value.
			int shown = int.Parse(area.GetComponentInChildren<TextMesh>().text);
			Tap(area);
			Assert.Equal(shown, area.value);
			scores[area.typeName] = shown;
			EngineLoop.Run(0.1f);
		}
		EngineLoop.Run(1f);

		int upper = new[] { "Ones", "Twos", "Threes", "Fours", "Fives", "Sixes" }.Sum(t => scores[t]);
		// 50 more when the upper six reach 63: upper 65 and the rest 120 give 235.
		int total = scores.Values.Sum() + (upper >= 63 ? 50 : 0);
		Assert.Equal(15, scores.Count);
		Assert.Equal(total, GameObject.Find("ScoreAreaTotal").GetComponent<YatzyScoreArea>().value);
		Assert.Equal(total.ToString(), MeshText("CashText"));
	}

	[Fact]
	public void CrossPaysTheRoundOutcome()
	{
		playFromCity("Cross");
		var cross = Object.FindObjectOfType<CrossController>();
		var restart = Object.FindObjectOfType<CrossRestart>();
		CrossArea[] cells = null;
		// -1 for an empty cell (no SpriteRenderer), 1 for the player's crossed sprite, 0 for any
		// other sprite, the computer's.
		int Mark(CrossArea a) => a.GetComponent<SpriteRenderer>() == null ? -1 : a.GetComponent<SpriteRenderer>().sprite == a.crossedSprite ? 1 : 0;
		CrossArea Cell(int x, int y) => cells.First(c => c.xCoord == x && c.yCoord == y);
		var lines = new List<CrossArea[]>();
		// A free cell completes a line when two of that line's cells carry the sign.
		bool Completes(CrossArea c, int sign) => lines.Any(l => l.Contains(c) && l.Count(x => Mark(x) == sign) == 2);

		// A round to its end: the player takes a winning cell, else blocks, else the middle, else the first free cell;
		// giving way, the player takes the first free cell of a fixed order that neither wins nor blocks. Returns its pay.
		int Round(bool giveWay)
		{
			cells = Object.FindObjectsOfType<CrossArea>();
			lines.Clear();
			// Eight lines: three with fixed x, three with fixed y, then the two diagonals.
			for (int i = 0; i < 3; i++)
			{
				lines.Add(new[] { Cell(i, 0), Cell(i, 1), Cell(i, 2) });
				lines.Add(new[] { Cell(0, i), Cell(1, i), Cell(2, i) });
			}
			lines.Add(new[] { Cell(0, 0), Cell(1, 1), Cell(2, 2) });
			lines.Add(new[] { Cell(2, 0), Cell(1, 1), Cell(0, 2) });
			CrossArea[] order = { Cell(2, 1), Cell(0, 1), Cell(1, 2), Cell(1, 0), Cell(2, 2), Cell(1, 1), Cell(0, 0), Cell(2, 0), Cell(0, 2) };
			CrossArea[] free() => order.Where(c => Mark(c) == -1).ToArray();
			// Stops when the restart shows, the round being over, or after nine moves.
			for (int move = 0; move < 9 && !restart.isActive; move++)
			{
				// OrderBy puts false before true and is stable, so giving way takes the first free
				// cell in order that completes neither side's line, or the first free cell if all
				// do.
				CrossArea pick = giveWay ? free().OrderBy(c => Completes(c, 0) || Completes(c, 1)).First()
					: free().FirstOrDefault(c => Completes(c, 1)) ?? free().FirstOrDefault(c => Completes(c, 0)) ?? (Mark(Cell(1, 1)) == -1 ? Cell(1, 1) : cells.First(c => Mark(c) == -1));
				Tap(pick);
				// The wait covers the computer's reply.
				EngineLoop.Run(1f);
			}
			Assert.True(restart.isActive);
			bool won = lines.Any(l => l.All(c => Mark(c) == 1));
			bool lost = lines.Any(l => l.All(c => Mark(c) == 0));
			// 50 for a win, 0 for a loss, 20 for a draw.
			return won ? 50 : lost ? 0 : 20;
		}

		// The first round, which the player opens, most often ends with the computer's winning move; the second
		// opens with the computer's move all the same.
		int pay = Round(true);
		Tap(restart);
		EngineLoop.Run(1f);
		// Exactly one computer mark on the fresh board shows the computer opened.
		Assert.Single(Object.FindObjectsOfType<CrossArea>(), c => Mark(c) == 0);
		pay += Round(false);
		// Both rounds summed: a loss then a draw shows "$20".
		Assert.Equal("$" + pay, cross.cashText.text);
	}

	[Fact]
	public void GuessPaysARightAnswerAndAWrongOneCostsALife()
	{
		playFromCity("Guess");
		var guess = Object.FindObjectOfType<GuessController>();
		// The first answer is the right one and pays $10.
		Tap(guess.answer1Text);
		Assert.Equal("$10", guess.cashText.text);

		// 2.6 of engine time brings the next question.
		EngineLoop.Run(2.6f);
		Tap(guess.answer2Text);
		Assert.Equal("$10", guess.cashText.text);
		// A wrong answer keeps the cash and costs one life.
		Assert.Equal("4 lives left", guess.livesText.text);
	}

	[Fact]
	public void HangPaysLettersAndTheWordBonus()
	{
		playFromCity("Hang");
		// Letters in FindObjectsOfType order, repeats kept.
		string[] word = Object.FindObjectsOfType<HangLetterFound>().Select(t => t.letter).ToArray();
		HangLetter[] buttons = Object.FindObjectsOfType<HangLetter>();
		// One wrong letter first.
		Tap(buttons.First(b => !word.Contains(b.letter)));
		foreach (string letter in word.Distinct())
			Tap(buttons.First(b => b.letter == letter));
		EngineLoop.Run(1.5f);

		// 2 per letter of the word, repeats included, plus 20 for the word, less 1 for the wrong
		// letter: 4 letters give 8 + 20 − 1 = 27.
		Assert.Equal((2 * word.Length + 20 - 1).ToString(), MeshText("CashText"));
	}

	[Fact]
	public void KungenPaysEachCardPutOnAnAce()
	{
		playFromCity("Kungen");
		EngineLoop.Run(0.5f);
		var kungen = Object.FindObjectOfType<KungenController>();
		KungenCard[] cards = Object.FindObjectsOfType<KungenCard>();
		KungenCard Hearts(int n) => cards.First(c => c.set == "hearts" && c.number == n);
		// Free cells sorted left to right.
		KungenEmpty[] cells = Object.FindObjectsOfType<KungenEmpty>().OrderBy(e => e.transform.position.x).ToArray();

		// Hearts 3 and 2 lie on the ace: move them to free cells, then send all three to a foundation.
		TapCard(Hearts(3).transform.position + Vector3.down * 0.5f, 1);
		Tap(cells[0]);
		TapCard(Hearts(2).transform.position + Vector3.down * 0.5f, 1);
		Tap(cells[1]);
		Assert.Equal(cells[1].card, Hearts(2));
		// Two taps within one hold send a card to the foundation, where one tap picked it up.
		TapCard(Hearts(1).transform.position + Vector3.down * 0.5f, 2);
		TapCard(Hearts(2).transform.position + Vector3.down * 0.65f, 2);
		TapCard(Hearts(3).transform.position + Vector3.down * 0.65f, 2);

		// Three cards on the ace show $6.
		Assert.Equal("$6", kungen.cashText.text);
	}

	static void TapCard(Vector3 world, int taps)
	{
		// Holds a touch on the point, queues the taps during the hold, releases after 0.1, and
		// waits 0.3 more so the move ends before the next card.
		Input.SetTouches(new Touch { position = ToScreen(world) });
		for (int i = 0; i < taps; i++)
			Input.Tap(ToScreen(world));
		EngineLoop.Run(0.1f);
		Input.SetTouches();
		EngineLoop.Run(0.3f);
	}

	[Fact]
	public void RoulettePaysTheWinningBets()
	{
		playFromCity("Roulette");
		var roulette = Object.FindObjectOfType<RouletteController>();
		// Unity's bool conversion: the cash text exists.
		Assert.True(roulette.cashText);
		Tap("Chip10");
		Tap("red");
		Tap("black");
		Tap("first12");
		// The cash shown once the three bets are placed.
		Assert.Equal("$70", roulette.cashText.text);

		Tap("ButtonStart");
		Assert.True(roulette.isSpinning);
		// Waits until the wheel stopped and the bets are gone through.
		Assert.True(EngineLoop.RunUntil(() => !roulette.isSpinning && roulette.hasFinishedGoingThroughBets, 30));
		int spin = roulette.spinValue;
		// On 1–36 exactly one of red and black wins, +20; first12 adds 30 on 1–12; zero pays
		// neither. Spin 7: 120, spin 25: 90, spin 0: 70.
		Assert.Equal("$" + (70 + (spin == 0 ? 0 : 20 + (spin <= 12 ? 30 : 0))), roulette.cashText.text);
	}

	[Fact]
	public void RockPaysRoundsAndTheMatch()
	{
		playFromCity("Rock");
		var rock = Object.FindObjectOfType<RockController>();
		var restart = Object.FindObjectOfType<RockRestart>();
		var opponent = GameObject.Find("RockArea2").GetComponent<SpriteRenderer>();
		string[] hands = { "rock", "scissors", "paper" };
		// Unseeded, so hands differ per run; expectations come from the opponent's sprite.
		var random = new System.Random();
		int wins = 0, losses = 0;
		while (wins < 5 && losses < 5)
		{
			int hand = random.Next(3);
			Tap("ButtonStart");
			Tap("Button_" + hands[hand]);
			Assert.True(EngineLoop.RunUntil(() => opponent.sprite != null, 6));
			int other = System.Array.IndexOf(hands, opponent.sprite.name);
			// In hands order each beats the next, wrapping: rock beats scissors, scissors paper,
			// paper rock. A win when the opponent's is the one after ours, a loss when ours is the
			// one after theirs, a tie neither.
			wins += other == (hand + 1) % 3 ? 1 : 0;
			losses += hand == (other + 1) % 3 ? 1 : 0;
			Assert.Equal(wins, rock.scoreLeft);
			Assert.Equal(losses, rock.scoreRight);
			// The next round starts only after the restart shows.
			Assert.True(EngineLoop.RunUntil(() => restart.isActive, 10));
		}

		// 15 per win plus 75 for five: five wins pay 150; three wins before five losses pay 45.
		Assert.Equal((15 * wins + (wins == 5 ? 75 : 0)).ToString(), MeshText("CashText"));
	}

	[Fact]
	public void WhackPaysAHitMole()
	{
		playFromCity("Whack");
		var whack = Object.FindObjectOfType<WhackController>();
		WhackArea[] holes = Object.FindObjectsOfType<WhackArea>();
		Assert.True(EngineLoop.RunUntil(() => holes.Any(h => h.hasSpawn), 5));
		// A tap on an empty hole first; one hit then leaves $2.
		Tap(holes.First(h => !h.hasSpawn));
		Tap(holes.First(h => h.hasSpawn));
		Assert.Equal("$2", whack.cashText.text);
	}

	[Fact]
	public void JewelPaysTheRunsASwapMakes()
	{
		playFromCity("Jewel");
		var jewel = Object.FindObjectOfType<JewelController>();
		JewelArea[] areas = Object.FindObjectsOfType<JewelArea>();
		// Settled: no falling, interaction allowed, every area holding a jewel at its own
		// position.
		bool settled() => jewel.mayInteract && !jewel.isFalling && areas.All(a => a.jewelItem != null
			&& !a.jewelItem.isFalling && a.jewelItem.transform.position == a.transform.position);
		Assert.True(EngineLoop.RunUntil(settled, 60));

		var types = new string[10, 6];
		foreach (JewelArea a in areas)
			types[a.xCoord, a.yCoord] = a.jewelItem.objectType;
		// Indexed by run length: 3 pays 2, 4 pays 10, up to 10 paying 100.
		int[] gains = { 0, 0, 0, 2, 10, 15, 25, 40, 60, 80, 100 };
		JewelArea from = null, to = null;
		int pay = 0;
		foreach (JewelArea a in areas)
			foreach (JewelArea b in areas.Where(b => b.xCoord - a.xCoord + b.yCoord - a.yCoord == 1 && (b.xCoord == a.xCoord || b.yCoord == a.yCoord)))
			{
				(types[a.xCoord, a.yCoord], types[b.xCoord, b.yCoord]) = (types[b.xCoord, b.yCoord], types[a.xCoord, a.yCoord]);
				// Swaps the two types, sums the gains of every run on the board, swaps back: a row
				// of 3 and a column of 4 give 2 + 10 = 12.
				int runs = Runs(types).Sum(n => gains[n]);
				(types[a.xCoord, a.yCoord], types[b.xCoord, b.yCoord]) = (types[b.xCoord, b.yCoord], types[a.xCoord, a.yCoord]);
				// Only the first paying swap is kept.
				if (runs > 0 && from == null)
				{
					(from, to, pay) = (a, b, runs);
				}
			}
		Assert.NotNull(from);
		// Cash text after the "$".
		int before = int.Parse(jewel.cashText.text.Substring(1));

		// Press a jewel and drag onto its neighbour.
		void Swap(JewelArea a, JewelArea b)
		{
			// Presses a then b, touch and mouse together, one step each, then releases at b.
			foreach (JewelArea at in new[] { a, b })
			{
				Input.SetTouches(new Touch { position = ToScreen(at.transform.position) });
				Input.SetMouse(ToScreen(at.transform.position), true);
				EngineLoop.Step();
			}
			EngineLoop.Step();
			Input.SetMouse(ToScreen(b.transform.position), false);
			Input.SetTouches();
		}
		Swap(from, to);
		EngineLoop.Run(0.35f);

		// Cash rises by the pay of the swap's runs.
		Assert.Equal("$" + (before + pay), jewel.cashText.text);

		// The next swap starts where the last drag ended (and left the mouse point).
		Assert.True(EngineLoop.RunUntil(settled, 60));
		Swap(to, from);
		// Read without stepping: the drag's start and target areas.
		Assert.Same(to, jewel.activeArea);
		Assert.Same(from, jewel.activeAreaDragTo);
	}

	// Lengths of the runs of 3 or more along both axes.
	static IEnumerable<int> Runs(string[,] t)
	{
		// Axis 0 walks each x line along y, axis 1 each y line along x.
		int w = t.GetLength(0), h = t.GetLength(1);
		for (int axis = 0; axis < 2; axis++)
			for (int line = 0; line < (axis == 0 ? w : h); line++)
			{
				int n = axis == 0 ? h : w, run = 1;
				for (int i = 1; i <= n; i++)
				{
					string prev = axis == 0 ? t[line, i - 1] : t[i - 1, line];
					// At i == n cur is null, which differs from a set prev, so a run reaching the
					// edge is still yielded: A,A,A,B,B,C yields 3 only.
					string cur = i == n ? null : axis == 0 ? t[line, i] : t[i, line];
					if (cur == prev)
						run++;
					else
					{
						if (run >= 3)
							yield return run;
						run = 1;
					}
				}
			}
	}
}
