using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The server-fed mini-games, each played by input from its start to its own result.
public class QuizGameTests : GameTest
{
	public QuizGameTests()
	{
		SceneLoadingScript.Instance = null;
		SceneLoadingScript.IsShown = SceneLoadingScript.IsHiding = false;
		PopupsManager.Instance = null;
		ReportQuestion.Instance = null;
		ReportQuestion.QuestionsToReport.Clear();
		CityController.Instance = null;
		CityController.LocationQuestions = null;
		CityController.PushRegistered = true;
		CurrencyManager.Instance = null;
		CurrencyManager.Initiated = CurrencyManager.ShouldRefresh = CurrencyManager.HasShownEnergyLowPopUp = false;
		PinPointManager.Instance = null;
		PinPointScript.MouseDown = WalkingPersonScript.MouseDown = MoveCityFirstTime.IsMoving = false;
		EncountersManager.NextEncounter = null;
		AchievementsManager.Instance = null;
		BackpackerManager.Instance = null;
		ParametersManager.Instance = null;
		PlayerPrefs.SetString("uid", "100001");
		ParameterPassing.ClearParameters();
		ParameterPassing.ClearResults();
		Player.currentCitySceneName = "Rome";
		Scenes.Register();
	}

	static void drag(GameObject go, Vector3 to)
	{
		Input.SetMouse(screenPoint(go.transform.position), true);
		EngineLoop.Step();
		Input.SetMouse(screenPoint(to), true);
		EngineLoop.Step();
		Input.SetMouse(screenPoint(to), false);
		EngineLoop.Step();
	}

	// The pre-job's parameters, the game scene, then the intro's start button once the server's job is in.
	static void playJob(string scene, string salary)
	{
		foreach (var p in new[] { ("job_name", "Guide"), ("description", "Show the way"), ("job_id", "7"), ("user_job_id", "77"),
			("salary_per_item", salary), ("min_success_salary", "25"), ("job_level", "1") })
			ParameterPassing.PutParameter(p.Item1, p.Item2);
		SceneManager.LoadScene(scene);
		EngineLoop.Step();
		startIntro();
	}

	static void startIntro()
	{
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("IntroContainer") != null, 10));
		tap(GameObject.Find("IntroContainer").GetComponent<MiniGameIntroduction>().StartButton.gameObject);
	}

	static bool popupShown(string name)
	{
		return GameObject.Find(name) != null;
	}

	static GameObject answer(string text)
	{
		return Object.FindObjectsOfType<TextMeshPro>().Single(t => t.text == text).transform.parent.gameObject;
	}

	[Fact]
	public void SortPaysAQuarterSalaryPerCorrectBox()
	{
		playJob("SortGame", "20");
		var game = Object.FindObjectOfType<SortGameController>();
		var boxes = new[] { game.Box1, game.Box2, game.Box3, game.Box4 };
		var items = new[] { game.Answer1, game.Answer2, game.Answer3, game.Answer4 };
		// Set 1 (330, 96, 828, 56.7) sorted right; set 2 (2.8, 2.1, 8.9, 0.98) with its first two swapped.
		var targets = new[] { new[] { 3, 2, 4, 1 }, new[] { 2, 3, 4, 1 } };
		for (int set = 0; set < 2; set++)
		{
			Assert.True(EngineLoop.RunUntil(() => game.questionNoText.text == (set + 1) + "/2", 20));
			EngineLoop.Run(1);
			for (int i = 0; i < 4; i++)
				drag(items[i].gameObject, boxes[targets[set][i] - 1].transform.position);
		}
		Assert.True(EngineLoop.RunUntil(() => popupShown("JobEndedPopup"), 20));
		Assert.Equal("30", ParameterPassing.GetParameterBundle()["job_earned"]);
		Assert.Equal("1", ParameterPassing.GetParameterBundle()["job_success"]);
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_sort_game_job.php" && r.Fields["i"] == "7");
	}

	[Fact]
	public void ImageGamePaysSalaryForTheNamedArea()
	{
		playJob("ImageGame", "20");
		var game = Object.FindObjectOfType<ImageGameController>();
		// Asked for the tower: tapped right; asked for the bridge: the tower tapped again.
		foreach (string asked in new[] { "The tower", "The bridge" })
		{
			Assert.True(EngineLoop.RunUntil(() => game.CurrentItemText.text == asked, 20));
			EngineLoop.Run(1.2f);
			tap(GameObject.Find("The tower"));
		}
		Assert.True(EngineLoop.RunUntil(() => popupShown("JobEndedPopup"), 20));
		Assert.Equal("20", ParameterPassing.GetParameterBundle()["job_earned"]);
		Assert.Contains(Server.Requests, r => r.Endpoint == "image_game.png");
	}

	[Fact]
	public void QuestionJobAllRightDoublesCashAndSendsTheReport()
	{
		playJob("Question", "10");
		var game = Object.FindObjectOfType<QuestionController>();
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		tap(ReportQuestion.Instance);
		tap(answer("Rome"));
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		tap(answer("Seine"));
		Assert.True(EngineLoop.RunUntil(() => popupShown("ReportQuestionsPopup"), 20));
		EngineLoop.Run(1.5f);
		tap(GameObject.Find("WrongAnswer"));
		Assert.True(EngineLoop.RunUntil(() => popupShown("JobEndedPopup"), 20));
		Assert.Contains(Server.Requests, r => r.Endpoint == "report_question.php" && r.Fields["q"] == "101" && r.Fields["rt"] == "0");
		Assert.Equal("40", ParameterPassing.GetParameterBundle()["job_earned"]);
		Assert.Equal("40", ParameterPassing.GetResultBundle()["earned_cash"]);
		Assert.Equal("2", ParameterPassing.GetResultBundle()["correct_answers"]);
	}

	[Fact]
	public void SouvenirQuizWithAWrongAnswerReturnsToTheCity()
	{
		ParameterPassing.PutParameter("souvenir_id", "9");
		ParameterPassing.PutParameter("job_id", "7");
		ParameterPassing.PutParameter("souvenir_item_image_url", Server.Url + "image_game.png");
		SceneManager.LoadScene("Question");
		EngineLoop.Step();
		startIntro();
		var game = Object.FindObjectOfType<QuestionController>();
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		// The game ticket strikes out one wrong answer; another wrong one is picked.
		tap(game.gameTicketObject);
		EngineLoop.Run(0.5f);
		var answers = Object.FindObjectsOfType<QuestionAnswer>();
		Assert.Single(answers, a => a.hasBeenRemoved);
		tap(answers.First(a => !a.isCorrect() && !a.hasBeenRemoved).gameObject);
		Assert.True(EngineLoop.RunUntil(() => game.mayClick, 20));
		tap(answer("Seine"));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SceneLoadingScript>() != null, 20));
		Assert.Equal("Rome", Object.FindObjectOfType<SceneLoadingScript>().SceneToLoad);
		var results = ParameterPassing.GetResultBundle();
		Assert.Equal("9", results["souvenir_id"]);
		Assert.Equal("10", results["earned_cash"]);
		Assert.Equal("1", results["correct_answers"]);
	}

	[Fact]
	public void TwoSingleQuestionPinsEachPayFiftyForTheRightAnswer()
	{
		// Rome (city 6) for a player who has just logged in; its location questions are 101 and 102.
		PlayerPrefs.SetInt("JUST_LOGGED_IN", 1);
		PlayerPrefs.SetInt("Romefirstmove", 1);
		Server.Answer("get_location_questions", "{\"success\":true,\"code\":0,\"sql_now\":\"0\",\"data\":{\"101\":\"2\",\"102\":\"2\"}}");
		SceneManager.LoadScene("Rome");
		Assert.True(EngineLoop.RunUntil(() => PinPointManager.Instance != null && PlayerPrefs.GetString("LOCATION_QUESTIONS_6", "{}") != "{}", 10));
		EngineLoop.Run(1);
		for (int i = 1; i <= 2; i++)
		{
			tap(Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.SINGLEQUESTION && p.IsShown()).gameObject);
			Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SingleQuestionController>()?.mayClick == true, 10));
			tap(answer("Italy"));
			Assert.True(EngineLoop.RunUntil(() => Server.Requests.Count(r => r.Endpoint == "add_coins.php") == i && !SceneManager.GetSceneByName("SingleQuestion").isLoaded, 10));
			EngineLoop.Run(1);
		}
		Assert.Equal(2, Server.Requests.Count(r => r.Endpoint == "get_question.php" && r.Fields["it"] == "0"));
		Assert.Equal(2, Server.Requests.Count(r => r.Endpoint == "answered_sq.php" && r.Fields["c"] == "1"));
		Assert.All(Server.Requests.Where(r => r.Endpoint == "add_coins.php"), r => Assert.Equal("50", r.Fields["c"]));
	}

	[Fact]
	public void TrissScratchedShowsTheServersWin()
	{
		Scenes.Cameras();
		PopupsManager.Instance.ShowPopup("TrissPopup");
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TrissGameController>()?.ScratchEnabled == true, 10));
		var game = Object.FindObjectOfType<TrissGameController>();
		foreach (TrissSquare square in game.TrissSquares)
		{
			Input.SetMouse(screenPoint(square.ScratchItemsContainer.transform.position), true);
			EngineLoop.Step();
		}
		Input.SetMouse(Vector3.zero, false);
		EngineLoop.Step();
		Assert.True(game.done);
		var wins = game.TrissSquares.Where(s => s.IsWinningSqure).ToList();
		Assert.Equal(3, wins.Count);
		Assert.All(wins, s => Assert.Equal("100x", s.Amount.text));
		Assert.True(EngineLoop.RunUntil(() => !SceneManager.GetSceneByName("TrissPopup").isLoaded, 20));
		Assert.Equal("100", ParameterPassing.GetResultBundle()["only_show_cash"]);
		Assert.Contains(Server.Requests, r => r.Endpoint == "image_game.png");
	}
}
