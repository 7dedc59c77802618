/*
 * Plays each server-fed mini-game from Rome by taps and drags: sort, image, question quiz,
 * souvenir quiz, the single-question pins and the lottery scratch card. Job games go through
 * playJob, which starts the job from the city and then taps the intro's start button; the other
 * games are opened from a pin or the backpack. Each test ends on the game's own result: the
 * job-ended popup with its parameter bundle, a return to Rome with the result bundle, or the
 * requests posted to the test server.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The server-fed mini-games, each reached from the city and played by input from its start to its own result.
public class QuizGameTests : JobFromCityTest
{
	public QuizGameTests()
	{
		// ReportQuestion keeps a static instance and a static list of questions to report, so both
		// are reset for each test.
		ReportQuestion.Instance = null;
		ReportQuestion.QuestionsToReport.Clear();
	}

	/// <summary>
	/// Press on the object's screen point, move to the target with the button held, release: one
	/// engine step each, so the game sees the drag frame by frame.
	/// </summary>
	static void drag(GameObject go, Vector3 to)
	{
		Input.SetMouse(screenPoint(go.transform.position), true);
		EngineLoop.Step();
		Input.SetMouse(screenPoint(to), true);
		EngineLoop.Step();
		Input.SetMouse(screenPoint(to), false);
		EngineLoop.Step();
	}

	// The city's job (5 an item, a success from 40) in the game's scene, then the intro's start button once the server's job is in.
	void playJob(string scene)
	{
		playFromCity(scene);
		startIntro();
	}

	static void startIntro()
	{
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("IntroContainer") != null, 10));
		tap(GameObject.Find("IntroContainer").GetComponent<MiniGameIntroduction>().StartButton.gameObject);
	}

	static bool popupShown(string name)
	{
		// Looks the popup up by object name in the scene, not in PopupsManager's list.
		return GameObject.Find(name) != null;
	}

	static GameObject answer(string text)
	{
		// Single fails if two answers share a text; the text's parent object is what takes the
		// tap.
		return Object.FindObjectsOfType<TextMeshPro>().Single(t => t.text == text).transform.parent.gameObject;
	}

	[Fact]
	public void SortPaysAQuarterSalaryPerCorrectBoxCutPerSet()
	{
		playJob("SortGame");
		var game = Object.FindObjectOfType<SortGameController>();
		var boxes = new[] { game.Box1, game.Box2, game.Box3, game.Box4 };
		var items = new[] { game.Answer1, game.Answer2, game.Answer3, game.Answer4 };
		// Set 1 (330, 96, 828, 56.7) sorted right; set 2 (2.8, 2.1, 8.9, 0.98) with its first two swapped.
		var targets = new[] { new[] { 3, 2, 4, 1 }, new[] { 2, 3, 4, 1 } };
		for (int set = 0; set < 2; set++)
		{
			// The counter shows 1/2, then 2/2, as each set is laid out.
			Assert.True(EngineLoop.RunUntil(() => game.questionNoText.text == (set + 1) + "/2", 20));
			EngineLoop.Run(1);
			for (int i = 0; i < 4; i++)
				drag(items[i].gameObject, boxes[targets[set][i] - 1].transform.position);
		}
		Assert.True(EngineLoop.RunUntil(() => popupShown("JobEndedPopup"), 20));
		// 4 x 1.25, then 2 x 1.25 cut to 2: short of 40.
		Assert.Equal("7", ParameterPassing.GetParameterBundle()["job_earned"]);
		Assert.Equal("0", ParameterPassing.GetParameterBundle()["job_success"]);
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_sort_game_job.php" && r.Fields["i"] == "21");
	}

	[Fact]
	public void ImageGamePaysSalaryForTheNamedArea()
	{
		playJob("ImageGame");
		var game = Object.FindObjectOfType<ImageGameController>();
		// Asked for the tower: tapped right; asked for the bridge: the tower tapped again.
		foreach (string asked in new[] { "The tower", "The bridge" })
		{
			// Each round waits for the asked area's name, then pauses before tapping.
			Assert.True(EngineLoop.RunUntil(() => game.CurrentItemText.text == asked, 20));
			EngineLoop.Run(1.2f);
			tap(GameObject.Find("The tower"));
		}
		Assert.True(EngineLoop.RunUntil(() => popupShown("JobEndedPopup"), 20));
		// Only the first tap matched, so a single salary of 5 is earned.
		Assert.Equal("5", ParameterPassing.GetParameterBundle()["job_earned"]);
		// The picture is downloaded from the test server as image_game.png.
		Assert.Contains(Server.Requests, r => r.Endpoint == "image_game.png");
	}

	[Fact]
	public void QuestionJobAllRightDoublesCashAndSendsTheReport()
	{
		playJob("Question");
		var game = Object.FindObjectOfType<QuestionController>();
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		// Tapping ReportQuestion on the first question marks it for the report popup shown at the
		// end.
		tap(ReportQuestion.Instance);
		tap(answer("Rome"));
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		tap(answer("Seine"));
		Assert.True(EngineLoop.RunUntil(() => popupShown("ReportQuestionsPopup"), 20));
		EngineLoop.Run(1.5f);
		tap(GameObject.Find("WrongAnswer"));
		Assert.True(EngineLoop.RunUntil(() => popupShown("JobEndedPopup"), 20));
		// Choosing WrongAnswer sends report_question with question 101 and rt 0.
		Assert.Contains(Server.Requests, r => r.Endpoint == "report_question.php" && r.Fields["q"] == "101" && r.Fields["rt"] == "0");
		// Both answers right doubles the 20 salary to 40, which is also left for the city as
		// earned_cash.
		Assert.Equal("40", ParameterPassing.GetParameterBundle()["job_earned"]);
		Assert.Equal("40", ParameterPassing.GetResultBundle()["earned_cash"]);
		Assert.Equal("2", ParameterPassing.GetResultBundle()["correct_answers"]);
	}

	[Fact]
	public void SouvenirQuizWithAWrongAnswerReturnsToTheCity()
	{
		// The sight pin's souvenir popup, its start button.
		load();
		tap(pin(PinPointTypes.SIGHT).gameObject);
		SouvenirPopupScript popup = null;
		// The assignment inside the lambda keeps the found popup for the taps after the wait.
		Assert.True(EngineLoop.RunUntil(() => (popup = Object.FindObjectOfType<SouvenirPopupScript>()) != null && popup.StartButton.activeSelf, 5));
		EngineLoop.Run(0.5f);
		tap(popup.StartButton);
		// Waits until the Question scene is active and the loading scene is gone before the intro
		// is looked up.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Question" && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 20));
		startIntro();
		var game = Object.FindObjectOfType<QuestionController>();
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		// The game ticket strikes out one wrong answer; another wrong one is picked.
		tap(game.gameTicketObject);
		EngineLoop.Run(0.5f);
		var answers = Object.FindObjectsOfType<QuestionAnswer>();
		// Exactly one answer is struck out by the ticket.
		Assert.Single(answers, a => a.hasBeenRemoved);
		// A wrong answer still in play is tapped, so the first question is lost.
		tap(answers.First(a => !a.isCorrect() && !a.hasBeenRemoved).gameObject);
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		tap(answer("Seine"));
		// After the last question a SceneLoadingScript heads back to Rome, with the results left
		// for the city: one right answer earns 10.
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SceneLoadingScript>() != null, 20));
		Assert.Equal("Rome", Object.FindObjectOfType<SceneLoadingScript>().SceneToLoad);
		var results = ParameterPassing.GetResultBundle();
		Assert.Equal("11", results["souvenir_id"]);
		Assert.Equal("10", results["earned_cash"]);
		Assert.Equal("1", results["correct_answers"]);
	}

	[Fact]
	public void TwoSingleQuestionPinsEachPayFiftyForTheRightAnswer()
	{
		// Rome's location questions are 101 and 102.
		Server.Answer("get_location_questions", "{\"success\":true,\"code\":0,\"sql_now\":\"0\",\"data\":{\"101\":\"2\",\"102\":\"2\"}}");
		load();
		// The questions are cached in PlayerPrefs before any pin is tapped; "{}" is the default
		// while they are missing.
		Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetString("LOCATION_QUESTIONS_6", "{}") != "{}", 10));
		for (int i = 1; i <= 2; i++)
		{
			// Each round taps the first single-question pin still shown; a pin already answered is
			// expected to be hidden, so the second round reaches the other question.
			tap(Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.SINGLEQUESTION && p.IsShown()).gameObject);
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SingleQuestionController>()?.mayClick == true, 10));
			// The dark background leaves the question open; answered, it closes itself.
			tap(new Vector3(0, -4.5f, 0));
			Assert.True(opened("SingleQuestion"));
			tap(answer("Italy"));
			// A round is done once the i-th add_coins has been posted, the question scene has
			// unloaded and no popup is left.
			Assert.True(EngineLoop.RunUntil(() => Server.Requests.Count(r => r.Endpoint == "add_coins.php") == i && !SceneManager.GetSceneByName("SingleQuestion").isLoaded && PopupsManager.Instance.Popups.Count == 0, 10));
			EngineLoop.Run(1);
		}
		Assert.Equal(2, Server.Requests.Count(r => r.Endpoint == "get_question.php" && r.Fields["it"] == "0"));
		Assert.Equal(2, Server.Requests.Count(r => r.Endpoint == "answered_sq.php" && r.Fields["c"] == "1"));
		// Each right answer pays 50 coins.
		Assert.All(Server.Requests.Where(r => r.Endpoint == "add_coins.php"), r => Assert.Equal("50", r.Fields["c"]));
	}

	[Fact]
	public void LotteryTicketsTrissScratchedShowsTheServersWin()
	{
		// The backpack's lottery ticket, used.
		PlayerPrefs.SetInt("MENU_BACKPACK", 1);
		load();
		tap(GameObject.Find("CityMenu/Backpack"));
		BackpackItem[] cells = null;
		// Exactly one backpack cell named Lottery ticket is expected; the array is kept for the
		// tap after the wait.
		Assert.True(EngineLoop.RunUntil(() => (cells = Object.FindObjectsOfType<BackpackItem>().Where(c => c.ItemName.text == "Lottery ticket").ToArray()).Length == 1, 5));
		EngineLoop.Run(1);
		tap(cells[0].gameObject);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("BackpackItemPopup/UseButton") != null, 5));
		EngineLoop.Run(0.5f);
		tap(GameObject.Find("BackpackItemPopup/UseButton"));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TrissGameController>()?.ScratchEnabled == true, 10));
		var game = Object.FindObjectOfType<TrissGameController>();
		// Eight squares are scratched by holding the button over each in turn, one step per
		// square; the release after the loop ends the scratching.
		foreach (TrissSquare square in game.TrissSquares.Take(8))
		{
			Input.SetMouse(screenPoint(square.ScratchItemsContainer.transform.position), true);
			EngineLoop.Step();
		}
		Input.SetMouse(Vector3.zero, false);
		EngineLoop.Step();
		// The close button scratches the rest, then the card closes.
		Assert.True(EngineLoop.RunUntil(() => game.CloseButton.GetComponent<CircleCollider2D>().enabled, 10));
		tap(game.CloseButton.gameObject);
		Assert.True(game.done);
		var wins = game.TrissSquares.Where(s => s.IsWinningSqure).ToList();
		// Three winning squares, each showing 100x, match the 100 left as only_show_cash.
		Assert.Equal(3, wins.Count);
		Assert.All(wins, s => Assert.Equal("100x", s.Amount.text));
		Assert.True(EngineLoop.RunUntil(() => !SceneManager.GetSceneByName("TrissPopup").isLoaded, 20));
		Assert.Equal("100", ParameterPassing.GetResultBundle()["only_show_cash"]);
		Assert.Contains(Server.Requests, r => r.Endpoint == "image_game.png");
	}
}
