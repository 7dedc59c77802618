/*
 * Tests of the job loop from Rome, each with the server's default answers or a few of them changed
 * before load. Assertions read the requests the game sent (last, asked), PlayerPrefs, the
 * parameter and result bundles and the shown UI. Random job rolls are made deterministic by
 * seeding UnityEngine.Random at the frame that draws, with seeds searched for values in a wanted
 * range. The constructor clears static state that a previous test in the same process could have
 * left.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The job loop from the city: newspaper, apply and call, pre-job, start, the game's end, the salary, the résumé.
public class JobLoopTests : JobFromCityTest
{
	/// <summary>
	/// Static fields outlive one test's scenes, so each is reset before the test runs.
	/// </summary>
	public JobLoopTests()
	{
		CurrencyManager.Loading = false;
		JobToplistConnected.ToplistFriendsCached = null;
		JobNewsController.OpenedInTouristCenter = false;
		JobEndedPopup.GameController = null;
		LoadingSceneScript.SceneToLoad = null;
	}

	// The default answer with one value changed, which must be there.
	static new string changed(string endpoint, string from, string to)
	{
		string json = response(endpoint);
		// A missing fragment fails here, where Replace alone would change nothing and let the test
		// run on the default answer.
		Assert.Contains(from, json);
		return json.Replace(from, to);
	}

	// The city with no job taken yet, so its job pin is free for the one applied for.
	void cityWithoutJobs()
	{
		// The lazy .*? stops at the first ],"location" after "jobs":[, so only the jobs array is
		// emptied.
		Server.Answer("get_city_data", System.Text.RegularExpressions.Regex.Replace(response("get_city_data"), "\"jobs\":\\[.*?\\],\"location\"", "\"jobs\":[],\"location\""));
	}

	/// <summary>
	/// Last throws when no request to that endpoint was sent; callers pass names with ".php".
	/// </summary>
	GameServer.ServerRequest last(string endpoint) => Server.Requests.Last(r => r.Endpoint == endpoint);

	// The newspaper opened from its pin, with its cards listed and its paper shown.
	JobNewsController openNewspaper()
	{
		tap(pin(PinPointTypes.NEWSPAPER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Job 2") != null, 10));
		EngineLoop.Run(1.5f);
		var news = Object.FindObjectOfType<JobNewsController>();
		// SetBool is ignored while the object is inactive, so Show being true proves the content
		// was active when set.
		Assert.True(news.Content.GetComponent<Animator>().GetBool("Show"));
		return news;
	}

	static JobNewsJobPrefab card(int i) => GameObject.Find("Job " + i).GetComponent<JobNewsJobPrefab>();

	// Taps the card, then the detail popup's apply button, seeded just before the frame of the release, which rolls.
	static void apply(int i, int seed)
	{
		tap(card(i).gameObject);
		EngineLoop.Run(0.5f);
		// A tap at the apply button's world position.
		Input.Tap(screenPoint(Object.FindObjectOfType<JobNewsJobApplyButton>().transform.position));
		EngineLoop.Step();
		// Seeding after the press frame keeps that frame's draws from using the seeded values; the
		// next step is the release that rolls.
		Random.InitState(seed);
		EngineLoop.Step();
	}

	// A seed whose first values all lie in [min, max): a walking person turning in the same frame draws three first.
	static int seed(float min, float max, int count = 1)
	{
		// Tries 0, 1, 2, … and never returns if no seed fits.
		for (int s = 0; ; s++)
		{
			Random.InitState(s);
			// count values are checked, so whichever of the first draws is the roll lands in
			// range.
			if (Enumerable.Range(0, count).All(_ => { float v = Random.value; return v >= min && v < max; }))
				return s;
		}
	}

	[Fact]
	public void NewspaperListsTheCityJobsAndANewPaperCostsItsTickets()
	{
		// string.Replace changes every job with these values, not just the first.
		Server.Answer("get_jobs_for_city", changed("get_jobs_for_city", "\"played\":\"0\",\"success\":\"0\"", "\"played\":\"1\",\"success\":\"1\""));
		load();
		var news = openNewspaper();
		Assert.Equal("6", last("get_jobs_for_city.php").Fields["c"]);
		Assert.Equal("Rome Times", news.NewspaperName.text);
		Assert.Equal("Firefighter", card(1).JobTitle.text);
		Assert.Equal("Cook", card(2).JobTitle.text);
		Assert.Equal("JobQuiz", card(2).JobTypeImage.sprite.name);
		Assert.True(card(1).GreenFrame.activeSelf);
		Assert.True(news.NewNewspaperContainer.activeSelf);
		Assert.Equal("3", news.NewNewspaperPriceText.text);

		tap(news.NewNewspaperContainer.GetComponentInChildren<JobNewNewspaperButton>().gameObject);
		// Buying a new paper fetches the city's jobs a second time.
		Assert.True(EngineLoop.RunUntil(() => asked("get_jobs_for_city.php") == 2, 5));
		// The new paper costs 3 tickets, as its price text said.
		Assert.Equal("-3", last("add_tickets.php").Fields["t"]);
		Assert.Equal("1", last("get_jobs_for_city.php").Fields["nk"]);
		Assert.False(PlayerPrefs.HasKey("NEWSPAPER_KEY"));
	}

	[Fact]
	public void FailedRollIsRememberedForTheDayAndCallingAgainPaysAndRollsAgain()
	{
		load();
		// Day 4 comes from the default answers.
		Assert.Equal(4, CurrencyManager.BackpackerDay);
		openNewspaper();
		// Chain level 2: chance 0.5, halved on day 4; a roll of 0.2 fails.
		apply(2, seed(0.17f, 0.25f, 4));
		var cook = card(2);
		// The key joins day 4 and job 31, the id later sent to apply_to_job.
		Assert.Equal(1, PlayerPrefs.GetInt("JobCallFailed_4_31"));
		var call = Object.FindObjectOfType<JobNewsController>().JobCallContent.GetComponent<JobCallController>();
		Assert.True(EngineLoop.RunUntil(() => call.SpeechBubble.AfterCallNoText.activeSelf, 20));
		Assert.True(EngineLoop.RunUntil(() => cook.CallAgainButton.gameObject.activeSelf && !call.gameObject.activeSelf, 10));
		// A failed roll sends no application.
		Assert.Equal(0, asked("apply_to_job.php"));
		Assert.True(cook.RedFrame.activeSelf);

		// Tickets requests so far, so the Skip below reaches the first one after calling again.
		int tickets = asked("add_tickets.php");
		int roll = seed(0.25f, 1, 8);
		tap(cook.CallAgainButton.gameObject);
		// Reseeding every frame of the wait puts the same in-range values first whichever frame
		// rolls.
		Assert.True(EngineLoop.RunUntil(() => { Random.InitState(roll); return asked("apply_to_job.php") == 1; }, 5));
		// Calling again costs 2 tickets.
		Assert.Equal("-2", Server.Requests.Where(r => r.Endpoint == "add_tickets.php").Skip(tickets).First().Fields["t"]);
		Assert.Equal("31", last("apply_to_job.php").Fields["j"]);
		// A successful call clears the failed day's flag.
		Assert.False(PlayerPrefs.HasKey("JobCallFailed_4_31"));
	}

	// The pre-job of the job on the city's job pin, its job in.
	PreJobController preJob()
	{
		tap(pin(PinPointTypes.JOB_GAME).gameObject);
		PreJobController pre = null;
		// Waits until the pre-job exists and holds its job.
		Assert.True(EngineLoop.RunUntil(() => (pre = Object.FindObjectOfType<PreJobController>()) != null && pre.Job != null, 10));
		EngineLoop.Run(1);
		return pre;
	}

	[Fact]
	public void PreJobCostsEnergyTimesWeatherAndAnEnergyItemUnlocksStart()
	{
		Server.Answer("get_city_data", changed("get_city_data", "\"energy_items\":\"0\"", "\"energy_items\":\"1\"").Replace("\"weather_energy_factor\":\"1\"", "\"weather_energy_factor\":\"1.5\"").Replace("\"energy\":\"10\"", "\"energy\":\"60\"").Replace("\"local_boss_description\":\"\"", "\"local_boss_description\":\"Be quick!\""));
		load();
		var pre = preJob();
		// 60 times the weather factor 1.5 gives 90.
		Assert.Equal("90", pre.energyCostText.text);
		// 80 energy in the default currency answer is below the 90 needed, so start stays hidden.
		Assert.False(pre.StartButton.activeSelf);
		Assert.True(pre.EnergyUpgradeButton.gameObject.activeSelf);
		Assert.Equal("1", pre.EnergyUpgradeButton.AmountText.text);
		Assert.Equal("You are out of energy. Use an item from your backpack to go on.", pre.JobDescription.text);

		// After the item the currency is fetched again; 100 covers the 90 cost and start shows.
		Server.Answer("get_user_currency", changed("get_user_currency", "\"energy\":\"80\"", "\"energy\":\"100\""));
		tap(pre.EnergyUpgradeButton.gameObject);
		Assert.True(EngineLoop.RunUntil(() => pre.StartButton.activeSelf, 10));
		Assert.Equal("0", last("consume_item.php").Fields["i"]);
		Assert.Equal("1", ParameterPassing.GetResultBundle()["item_consumed"]);
		Assert.False(pre.EnergyUpgradeButton.gameObject.activeSelf);
		Assert.Equal("Be quick!", pre.JobDescription.text);
		Assert.True(pre.Toplist.NotConnectedContainer.activeSelf);
	}

	[Fact]
	public void StartWithoutEnergyStaysOnThePreJob()
	{
		// code 1 with null data is a refused start.
		Server.Answer("start_job", "{\"success\":true,\"code\":1,\"data\":null}");
		load();
		var pre = preJob();
		var start = pre.StartButton.GetComponent<PreJobStartButton>();
		tap(start.gameObject);
		// mayClick returns once the answer is handled.
		Assert.True(EngineLoop.RunUntil(() => start.mayClick, 5));
		Assert.Equal("501", last("start_job.php").Fields["j"]);
		EngineLoop.Run(2);
		Assert.Equal("Rome", SceneManager.GetActiveScene().name);
		// No scene parameters: no game was loaded.
		Assert.Null(ParameterPassing.GetParameterBundle());
	}

	[Fact]
	public void OldGameTryAgainSpendsATicketAndResetsTheGame()
	{
		playFromCity("Memory");
		var memory = Object.FindObjectOfType<MemoryController>();
		tap(GameObject.Find("StartButton"));
		var backs = Object.FindObjectsOfType<MemoryCardBack>();
		foreach (var pair in backs.GroupBy(b => b.cardFront.GetComponent<MemoryCard>().imageName))
		{
			tap(pair.First().gameObject);
			tap(pair.Last().gameObject);
			EngineLoop.Run(1.6f);
		}
		Assert.True(memory.afterGameContainer.activeSelf);
		// After all nine pairs the end container shows its try-again ticket button.
		tap(memory.afterGameContainer.GetComponentInChildren<AfterMiniGameTryAgainTicketButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => asked("add_tickets.php") == 1, 5));
		// Trying again costs 1 ticket.
		Assert.Equal("-1", last("add_tickets.php").Fields["t"]);
		EngineLoop.Run(1);
		Assert.False(memory.afterGameContainer.activeSelf);
	}

	[Fact]
	public void SalaryIsSavedAndItsResultsAreHandedToTheCity()
	{
		PlayerPrefs.SetInt("MENU_BACKPACK", 1);
		// Results put before load make the city show the post-job for job 601 with 60 earned.
		ParameterPassing.PutResult("user_job_id", "601");
		ParameterPassing.PutResult("earned_cash", "60");
		load();
		PostJobController post = null;
		Assert.True(EngineLoop.RunUntil(() => (post = Object.FindObjectOfType<PostJobController>()) != null, 5));
		Assert.True(EngineLoop.RunUntil(() => post.AcceptSalaryButton.activeInHierarchy && post.AcceptSalaryButton.GetComponent<Collider2D>().enabled, 20));
		var save = last("save_job_earnings.php");
		Assert.Equal("601", save.Fields["j"]);
		Assert.Equal("60", save.Fields["e"]);
		var results = ParameterPassing.GetResultBundle();
		// 60 plus the wallet's 10% gives 66, also the total shown.
		Assert.Equal("66", results["only_show_cash"]);
		Assert.Equal("1", results["refresh_achievements"]);
		Assert.Equal("1", results["only_show_tickets"]);
		Assert.Equal("90", results["only_show_item"]);
		Assert.Equal(1, PlayerPrefs.GetInt("ReceivedDiploma_21"));
		Assert.Equal(1, PlayerPrefs.GetInt("HAS_PLAYED_JOB"));
		Assert.Equal(0.5f, post.ProgressBar.transform.localScale.x, 3);
		Assert.Equal("66", post.PostJobValuesObject.TotalValueObject.text);
		Assert.Equal("10%", post.PostJobValuesObject.SalaryWalletPercentObject.text);
		// The share link carries job 21 and the locale id.
		Assert.Equal("http://www.travelplay.example/shares/jobs/?i=21&l=" + WwwManager.LOCALE_ID + "&s=1", post.FbShareButton.GetComponent<PostJobFacebookShareButtonScript>().Url);
		tap(post.FbShareButton);
		Assert.NotNull(GameObject.Find("FacebookShareCompleted(Clone)"));

		tap(post.UpgradeWalletButton.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup") && GameObject.Find("BuyItemPopup/BuyButton") != null, 5));
		// The wallet upgrade opens the buy popup for item 41.
		Assert.Equal("41", ParameterPassing.GetParameterBundle()["item_id"]);
		EngineLoop.Run(0.5f);
		tap(GameObject.Find("BuyItemPopup/BuyButton"));
		Assert.True(EngineLoop.RunUntil(() => !opened("BuyItemPopup"), 5));
		Assert.Equal("41", last("buy_item.php").Fields["i"]);
		// The bought item shows the maximum wallet icon.
		Assert.True(EngineLoop.RunUntil(() => post.UpgradeWalletButton.HaveMaximumWalletIcon.activeSelf, 5));

		// The post-job slides back in once the buy popup is gone.
		EngineLoop.Run(1);
		tap(post.AcceptSalaryButton);
		// Accepting the salary unloads the post-job scene and brings an object named with the
		// total, 66.
		Assert.True(EngineLoop.RunUntil(() => !SceneManager.GetSceneByName("PostJobPopUpScene").isLoaded, 5));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReceivedItemScript (66)") != null, 5));
	}

	[Fact]
	public void ResumeListsChainsAndJobsSortsAndShowsAJob()
	{
		PlayerPrefs.SetInt("MENU_XP", 1);
		load();
		tap(GameObject.Find("CityMenu/ResumeButton"));
		ResumePopup resume = null;
		Assert.True(EngineLoop.RunUntil(() => (resume = Object.FindObjectOfType<ResumePopup>()) != null && resume.Content.activeSelf, 10));
		EngineLoop.Run(1.5f);
		// Two of six diplomas collected.
		Assert.Equal("2 of 6 diplomas", resume.JobsCollectedText.text);
		var chain = Object.FindObjectsOfType<ResumeChainJobScript>().Single();
		Assert.Equal("Kitchen", chain.Name.text);
		Assert.True(chain.Crown1.activeSelf && chain.Success1.activeSelf && chain.Fail2.activeSelf);
		Assert.Equal(0.4f, chain.Job3Alpha.alpha);
		// Sort key −10y − x: higher rows first, then left to right within a row.
		string[] names() => Object.FindObjectsOfType<ResumeJobScript>().OrderBy(j => j.transform.localPosition.y * -10 - j.transform.localPosition.x).Select(j => j.Name.text).ToArray();
		Assert.Equal(new[] { "Baker", "Firefighter", "Guide" }, names());

		var guide = Object.FindObjectsOfType<ResumeJobScript>().Single(j => j.Name.text == "Guide");
		Assert.Equal(0.4f, guide.GetComponent<AlphaScript>().alpha);
		// Sorting by diploma changes the order from Baker first to Firefighter first.
		tap(resume.GetComponentsInChildren<ResumeSortButton>().Single(b => b.SortOrder == ResumePopupOrder.Diploma).gameObject);
		EngineLoop.Run(1);
		Assert.True(EngineLoop.RunUntil(() => names().Length == 3 && Object.FindObjectOfType<ResumeChainJobScript>() != null, 5));
		Assert.Equal(new[] { "Firefighter", "Baker", "Guide" }, names());

		// The rows slide back in.
		EngineLoop.Run(1);
		// Chain button for job 2, whose locations request sends 31.
		var cook = Object.FindObjectOfType<ResumeChainJobScript>().GetComponentsInChildren<ResumeChainJobButtonScript>().Single(b => b.Job == 2);
		tap(cook.gameObject);
		ResumeJobPopup job = null;
		Assert.True(EngineLoop.RunUntil(() => (job = Object.FindObjectOfType<ResumeJobPopup>()) != null && job.Content.activeSelf, 10));
		Assert.Equal("31", last("get_job_locations.php").Fields["j"]);
		Assert.Equal("Cook", job.JobNameText.text);
		Assert.Equal("Available in Rome, Spain and Asia", job.LocationsText.text);
		// The failed stamp and fail diploma match the chain's Fail2 mark.
		Assert.True(job.FailedStamp.activeSelf);
		Assert.Equal("FailDiploma2", job.Diploma.sprite.name);

		// The friends' toplist: connecting signs in and ranks the friends' earnings, the player's row marked.
		tap(job.Toplist.NotConnectedContainer.GetComponentInChildren<JobToplistConnectButton>().gameObject);
		// Connecting lists three friend rows; the request sends the two friend ids.
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<JobToplistFriendItem>().Length == 3, 5));
		Assert.Equal("10001,10002", last("get_job_facebook_friends.php").Fields["f"]);
		var me = Object.FindObjectsOfType<JobToplistFriendItem>().Single(f => f.MeBackground.activeSelf);
		Assert.Equal(new[] { "2.", "Sam Walker" }, new[] { me.PositionText.text, me.NameText.text });
	}

	[Fact]
	public void WholeLoopFromNewspaperToTheSalaryRequest()
	{
		// The pin is free, so the job applied for can take it.
		cityWithoutJobs();
		load();
		openNewspaper();
		// Set after load, so the loaded day does not replace it.
		CurrencyManager.BackpackerDay = 1;
		// Seed 0 before the release; this roll leads to a sent application.
		apply(1, 0);
		// A tapped call fast-forwards; the job applied for gets the city's job pin.
		var call = Object.FindObjectOfType<JobNewsController>().JobCallContent.GetComponent<JobCallController>();
		Assert.True(EngineLoop.RunUntil(() => call.gameObject.activeInHierarchy, 2));
		// 15 characters: "+39 " and the number as shown.
		Assert.True(EngineLoop.RunUntil(() => call.Phone.PhoneNumber.text.Length == 15, 5));
		Assert.StartsWith("+39 ", call.Phone.PhoneNumber.text);
		tap(call.gameObject);
		// A tapped call runs at three times speed until the jobs are fetched again.
		Assert.Equal(3f, Time.timeScale);
		Assert.True(EngineLoop.RunUntil(() => asked("get_user_jobs.php") == 1, 20));
		Assert.Equal(1f, Time.timeScale);
		Assert.Equal("21", last("apply_to_job.php").Fields["j"]);
		Assert.Equal(1, PlayerPrefs.GetInt("JOB_GAME_UNLOCKED"));
		// The pin then holds the user job 601 made from job 21.
		Assert.True(EngineLoop.RunUntil(() => pin(PinPointTypes.JOB_GAME).ObjectId == 601 && !SceneManager.GetSceneByName("JobNewsPopup").isLoaded, 5));

		var pre = preJob();
		Assert.Equal("Firefighter", pre.JobName.text);
		// Default answers give a cost of 10.
		Assert.Equal("10", pre.energyCostText.text);
		tap(pre.StartButton);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Firefighter", 20));
		// Start sends the user job id, 601, not the job id 21.
		Assert.Equal("601", last("start_job.php").Fields["j"]);

		EngineLoop.Run(0.5f);
		var game = Object.FindObjectOfType<FirefighterController>();
		Assert.Equal(10, game.SalaryPerItem);
		// The round runs out with no fire put out.
		tap(game.IntroContainer.StartButton.gameObject);
		JobEndedPopup ended = null;
		// No fire put out: the round ends by time, up to 40.
		Assert.True(EngineLoop.RunUntil(() => (ended = Object.FindObjectOfType<JobEndedPopup>()) != null, 40));
		EngineLoop.Run(1);
		Assert.False(ended.Success);
		tap(ended.GameFailContainer.GetComponentInChildren<JobEndedFinishButtonScript>().gameObject);

		// Finishing saves earnings after the return to Rome.
		Assert.True(EngineLoop.RunUntil(() => asked("save_job_earnings.php") == 1, 30));
		Assert.Equal("Rome", SceneManager.GetActiveScene().name);
		var save = last("save_job_earnings.php");
		Assert.Equal("601", save.Fields["j"]);
		// Nothing earned, so 0 is saved.
		Assert.Equal("0", save.Fields["e"]);
	}
}
