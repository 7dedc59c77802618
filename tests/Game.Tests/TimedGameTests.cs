using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The timed job mini-games: loaded with the job's parameters, intro, countdown, play by input, the timer's end, the result.
public class TimedGameTests : JobFromCityTest
{
	Camera camera;

	// The job's scene reached from Rome; its job pays 5 an item and succeeds at 40.
	T play<T>(string scene) where T : Component
	{
		playFromCity(scene);
		camera = Camera.main;
		return Object.FindObjectOfType<T>();
	}

	Vector3 screen(Vector3 world) => camera.WorldToScreenPoint(world);

	// Taps the intro's start button, then waits out its hide clip and the 3 s countdown.
	void startPlaying(Component startButton)
	{
		Input.Tap(screen(startButton.transform.position));
		EngineLoop.Run(4.2f);
	}

	// One frame with finger 0 (and the mouse it drives) at a world point.
	void finger(Vector3 world, TouchPhase phase)
	{
		Vector3 at = screen(world);
		Input.SetTouches(new Touch { position = at, phase = phase });
		Input.SetMouse(at, phase != TouchPhase.Ended);
		EngineLoop.Step();
	}

	// Waits for the result popup, checks it and taps its finish button, which hands the result to the city.
	void assertJobEnded(float maxSeconds, long earned, bool success)
	{
		JobEndedPopup popup = null;
		Assert.True(EngineLoop.RunUntil(() => (popup = Object.FindObjectOfType<JobEndedPopup>()) != null, maxSeconds));
		EngineLoop.Run(0.5f);
		Assert.Equal(earned, popup.Earned);
		Assert.Equal(success, popup.Success);
		Assert.Equal(501, popup.UserJobId);
		Assert.True(popup.TitleGame.activeSelf);
		Assert.Equal(!success, popup.GameFailContainer.activeSelf);
		var finish = (success ? popup.EndedContainer : popup.GameFailContainer).GetComponentInChildren<JobEndedFinishButtonScript>();
		Input.Tap(screen(finish.transform.position));
		EngineLoop.Run(0.1f);
		Assert.Equal(earned + "", ParameterPassing.GetResultBundle()["earned_cash"]);
		Assert.Equal("501", ParameterPassing.GetResultBundle()["user_job_id"]);
	}

	T next<T>(HashSet<T> done, System.Func<T, bool> fits, float maxSeconds = 10) where T : Component
	{
		T found = null;
		Assert.True(EngineLoop.RunUntil(() => (found = Object.FindObjectsOfType<T>().FirstOrDefault(o => !done.Contains(o) && fits(o))) != null, maxSeconds));
		done.Add(found);
		return found;
	}

	[Fact]
	public void SlicePaysPerSliceAndPunishesTheBomb()
	{
		var game = play<SliceController>("SliceGame");
		// A fixed seed: the round throws its bomb within its time.
		Random.InitState(3);
		startPlaying(game.IntroContainer.StartButton);
		var done = new HashSet<SliceObject>();
		int fruit = 0, bombs = 0, cash = 0;
		while (fruit < 3 || bombs < 1)
		{
			// A swipe starting where the thrown object will be when the line's trigger is placed (after 3 fruit, the bomb).
			var thrown = next(done, o => o.CompareTag("Objects") && o.transform.position.y > 1 && o.transform.position.y < 4 && Mathf.Abs(o.transform.position.x) < 2 && (fruit < 3 || o.isObstacle), 30);
			Vector3 at = thrown.transform.position + (Vector3)thrown.GetComponent<Rigidbody2D>().velocity * 3 / 60f;
			finger(at, TouchPhase.Began);
			finger(at + Vector3.right, TouchPhase.Moved);
			finger(at + Vector3.right, TouchPhase.Moved);
			finger(at + Vector3.right, TouchPhase.Ended);
			// Both halves of a fruit pay; the bomb takes its punishment, not below 0.
			if (thrown.isObstacle)
				bombs++;
			else
				fruit++;
			cash = thrown.isObstacle ? Mathf.Max(0, cash - game.Punishment) : cash + 2 * game.CashPerSlice;
			Assert.Equal(cash, game.CashCounter.GetCash());
		}
		assertJobEnded(40, cash, cash >= 40);
	}

	[Fact]
	public void FirefighterPaysSalaryTimesFireSizeAndContinues()
	{
		var game = play<FirefighterController>("Firefighter");
		startPlaying(game.IntroContainer.StartButton);
		FirefighterWindow window = null;
		Assert.True(EngineLoop.RunUntil(() => (window = game.Windows.FirstOrDefault(w => w.Fire.Burning)) != null, 5));
		Transform fire = window.Fire.transform;
		Assert.True(EngineLoop.RunUntil(() => fire.localScale.x >= 1.2f, 12));
		EngineLoop.Run(0.3f);
		float size = fire.localScale.x;

		// Steer the beam below the windows, then up into the burning one, and hold it there.
		Transform beam = game.WaterBeam.transform;
		foreach (Vector3 target in new[] { new Vector3(window.transform.position.x, beam.position.y, 0), window.transform.position })
		{
			finger(target, TouchPhase.Began);
			Assert.True(EngineLoop.RunUntil(() => ((Vector2)(beam.position - target)).magnitude < 0.1f, 10));
			finger(target, TouchPhase.Ended);
		}
		Assert.True(EngineLoop.RunUntil(() => !window.Fire.Burning, 5));
		int earned = (int)Mathf.Round(5 * size);
		Assert.Equal(earned, game.CashCounter.GetCash());

		// A continue bought on the failed job's popup for its tickets: 10 more seconds after a countdown.
		JobEndedPopup popup = null;
		Assert.True(EngineLoop.RunUntil(() => (popup = Object.FindObjectOfType<JobEndedPopup>()) != null, 20));
		EngineLoop.Run(0.5f);
		Input.Tap(screen(popup.GameFailContainer.GetComponentInChildren<JobEndedBuyContinueButtonScript>().transform.position));
		BuyContinueScript buy = null;
		Assert.True(EngineLoop.RunUntil(() => (buy = Object.FindObjectOfType<BuyContinueScript>()) != null && buy.ContinuePriceText.text == "5", 5));
		EngineLoop.Run(1f);
		Input.Tap(screen(buy.GetComponentInChildren<BuyContinueButtonScript>().transform.position));
		Assert.True(EngineLoop.RunUntil(() => Server.Requests.Any(r => r.Endpoint == "add_tickets.php" && r.Fields["t"] == "-5") && Object.FindObjectOfType<JobEndedPopup>() == null, 5));
		EngineLoop.Run(1f);
		Assert.Equal(10f, game.CashCounter.GameTimer.timeLeft);
		EngineLoop.Run(11f);
		Assert.Null(Object.FindObjectOfType<JobEndedPopup>());
		assertJobEnded(2, earned, false);
	}

	[Fact]
	public void RecyclePaysTheRightBinAndCostsTheWrongOne()
	{
		var game = play<RecycleController>("RecycleGame");
		startPlaying(game.IntroContainer.StartButton);
		var done = new HashSet<RecycleTrash>();
		// Wrong bin at 0 cash (stays 0), right, right, wrong (-2), the general bin (no change).
		int[] cash = { 0, 5, 10, 8, 8 };
		for (int i = 0; i < cash.Length; i++)
		{
			var trash = next(done, t => t.GetComponent<Collider2D>().enabled);
			string right = trash.collectName, wrong = right == "glass" ? "paper" : "glass";
			string bin = i == 4 ? "trash" : i == 0 || i == 3 ? wrong : right;
			Vector3 target = game.collectors.First(c => c.collectName == bin).transform.position;
			finger(trash.transform.position, TouchPhase.Began);
			for (int frame = 0; frame < 3; frame++)
				finger(target, TouchPhase.Moved);
			finger(target, TouchPhase.Ended);
			EngineLoop.Step();
			Assert.Equal(cash[i], game.CashCounter.GetCash());
		}
		assertJobEnded(30, 8, false);
	}

	[Fact]
	public void ScramblePaysANewWordByItsLength()
	{
		var game = play<ScrambleController>("Scramble");
		var list = (IList)((IDictionary)MiniJSON.Json.Deserialize(game.TextAsset.text))["data"];
		var words = new HashSet<string>(list.Cast<string>());
		var word = trail(game.ScrambleAreas, new List<ScrambleArea>(), p => words.Contains(text(p)));
		var noWord = trail(game.ScrambleAreas, new List<ScrambleArea>(), p => p.Count == 2 && !words.Contains(text(p)));
		startPlaying(game.IntroContainer.StartButton);

		// The word, the same word again, then two letters that are no word.
		foreach (var path in new[] { word, word, noWord })
		{
			finger(path[0].transform.position, TouchPhase.Began);
			foreach (var area in path.Skip(1))
				finger(area.transform.position, TouchPhase.Moved);
			finger(path.Last().transform.position, TouchPhase.Moved);
			finger(path.Last().transform.position, TouchPhase.Ended);
		}
		int[] cashGains = { 0, 6, 10, 15, 20, 30 };
		assertJobEnded(61, cashGains[word.Count], false);
	}

	static string text(List<ScrambleArea> path) => string.Concat(path.Select(a => a.Letter)).ToLower();

	// A path of 2 to 5 adjacent, unused letters that fits.
	static List<ScrambleArea> trail(ScrambleArea[] areas, List<ScrambleArea> path, System.Func<List<ScrambleArea>, bool> fits)
	{
		if (path.Count >= 2 && fits(path))
			return path;
		if (path.Count == 5)
			return null;
		foreach (var area in areas)
		{
			ScrambleArea last = path.LastOrDefault();
			if (path.Contains(area) || last != null && (Mathf.Abs(last.xCoord - area.xCoord) > 1 || Mathf.Abs(last.yCoord - area.yCoord) > 1))
				continue;
			var found = trail(areas, path.Append(area).ToList(), fits);
			if (found != null)
				return found;
		}
		return null;
	}

	[Fact]
	public void HunterPaysAHitAndReturnsToTheCity()
	{
		var game = play<HunterController>("Hunter");
		var bird = next(new HashSet<HunterAnimal>(), b => b.transform.position.x > -2.3f && b.transform.position.x < 0);
		var crosshair = Object.FindObjectOfType<HunterCrosshair>().transform;

		// Drag from the crosshair so it flies onto the bird (leading it), then let go to shoot.
		Vector3 press = crosshair.position;
		Input.SetMouse(screen(press), true);
		EngineLoop.Step();
		for (int frame = 0; frame < 300 && ((Vector2)(bird.transform.position - crosshair.position)).magnitude > 0.1f; frame++)
		{
			Vector3 lead = bird.GetComponent<Rigidbody2D>().velocity / 2.5f;
			Input.SetMouse(screen(press + bird.transform.position - crosshair.position + lead), true);
			EngineLoop.Step();
		}
		Input.SetMouse(Input.mousePosition, false);
		EngineLoop.Step();
		Assert.True(bird.Dead);
		int earned = (int)Mathf.Round(5 * bird.HitFactor);
		Assert.Equal(earned, game.CashCounter.GetCash());
		// The counter's text counts up to it over a second.
		EngineLoop.Run(0.5f);
		Assert.InRange(int.Parse(game.CashCounter.cashText.text), 1, earned - 1);
		Assert.True(EngineLoop.RunUntil(() => game.CashCounter.cashText.text == earned + "", 1));

		Assert.True(EngineLoop.RunUntil(() => ParameterPassing.GetResultBundle() != null, 30));
		Assert.Equal(earned + "", ParameterPassing.GetResultBundle()["earned_cash"]);
		Assert.Equal("501", ParameterPassing.GetResultBundle()["user_job_id"]);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome", 20));
	}

	[Fact]
	public void MemoryDealsItsCardsAndEndsWithNoCash()
	{
		var game = play<MemoryGameGameHandler>("MemoryGame");
		// The card the scene holds and the three its Start deals.
		Assert.Equal(4, Object.FindObjectsOfType<MemoryGame.GameCard>().Length);
		startPlaying(game.IntroContainer.StartButton);
		Assert.InRange(game.CashCounter.GameTimer.timeLeft, 29f, 30f);
		// A tapped card turns its motive up.
		var card = Object.FindObjectsOfType<MemoryGame.GameCard>().First(c => c.transform.position.y == 2);
		Input.Tap(screen(card.transform.position));
		EngineLoop.Run(0.05f);
		Assert.False(card.CardBack.enabled);
		assertJobEnded(31, 0, false);
	}
}
