/*
 * Tests that drive the city scene with taps and engine steps, answer the server's endpoints with
 * canned or edited JSON, and check both what the game shows and which requests it sent. Most tests
 * load the city, tap a pin, button or popup, and wait with RunUntil for a popup or a request
 * before asserting on the fields sent. They cover the passport's pages and profile, souvenirs and
 * stars, locked cities, sights and their jobs, achievements and banners, the guitar, daily
 * rewards, quests, encounters, rating, and the level and quest buttons. Static game state is reset
 * in the constructor so that no test inherits another's flags.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Passport, souvenirs, achievements, quests, encounters, friends, guitar, daily rewards, rating and levels, from Rome.
public class PassportTests : CityTest
{
	public PassportTests()
	{
		// xUnit builds a new instance for each test, but static fields survive between tests, so
		// every shared counter and flag these tests read is put back to a known start here.
		CurrencyManager.UnclaimedSouvenirs = CurrencyManager.UnclaimedStars = 0;
		ReceivedAchievementScript.ShowingBanner = false;
		GuitarPinpointScript.GuitarLevel = 0;
		DailyRewardsPopup.Reward = 0;
		CurrencyManager.BackpackLevel = -1;
		// Every test starts with this preference set to 1, before the city loads and reads it.
		PlayerPrefs.SetInt("PASSPORT_SWIPED", 1);
	}

	// A tap on a speech bubble that has been up a second closes it.
	static void tapBubble()
	{
		// Running 1.2 s first makes sure the bubble has been up for more than the one second a
		// closing tap needs. Single then throws if there is no live bubble or more than one.
		EngineLoop.Run(1.2f);
		// Closed bubbles are parked at (20, 20, 20) for a while.
		tap(Object.FindObjectsOfType<SpeechBubble>().Single(b => b.transform.position.x < 20).Container);
	}

	static void tap(Component c)
	{
		// Forwards to the GameObject overload and then runs 0.4 s, so the tap's effects have
		// played out before the caller asserts.
		tap(c.gameObject);
		EngineLoop.Run(0.4f);
	}

	// The passport a first visit opens once the city has panned, on the current city's page.
	Passport openPassport()
	{
		// Deleting this key makes the load behave as a first visit, which is what starts the city
		// pan that ends with the passport opening.
		PlayerPrefs.DeleteKey("Romefirstmove");
		load();
		// Waits up to 20 s for three things together: the pan has finished, the passport popup is
		// open, and its page list exists with more than two pages. The null-conditional keeps the
		// check false rather than throwing while Pages is still unset.
		Assert.True(EngineLoop.RunUntil(() => !MoveCityFirstTime.IsMoving && opened("Passport") && Object.FindObjectOfType<Passport>().Pages?.Count > 2, 20));
		// The extra 1.5 s lets the passport settle on the page it turns to before any test reads
		// currentPage.
		EngineLoop.Run(1.5f);
		return Object.FindObjectOfType<Passport>();
	}

	static PassportLocationPage page(Passport passport, long city)
	{
		// Single throws if the city id has no location page or has more than one, so a wrong id
		// fails the test at once.
		return passport.Pages.OfType<PassportLocationPage>().Single(p => p.LocationId == city);
	}

	[Fact]
	public void PassportProfileIsCreatedCheckedAndSaved()
	{
		var passport = openPassport();
		// Before anything is tapped, the passport should be on Rome's page (location 6), not on
		// the first page.
		Assert.Equal(passport.Pages.IndexOf(page(passport, 6)), passport.currentPage);
		Assert.Equal(new[] { "Rome", "Paris", "London", "Berlin", "Madrid" }, passport.Pages.OfType<PassportLocationPage>().Select(p => p.LocationName));
		// Location 10 has no content yet, so its page shows the coming-soon container.
		Assert.True(page(passport, 10).ComingSoonContainer.activeSelf);
		// Paris (location 7) is locked, and its page shows the star requirement as "3/10".
		Assert.Equal("3/10", page(passport, 7).LockedStars.text);

		// The ribbon turns the passport back to page 0, where the create button is. Page 1 turns
		// out to be the profile page.
		tap(passport.ProfileRibbon);
		Assert.True(EngineLoop.RunUntil(() => passport.currentPage == 0, 5));
		EngineLoop.Run(0.5f);
		tap(passport.ExistingPages[0].GetComponentInChildren<PassportCreateManualButton>());
		Assert.True(EngineLoop.RunUntil(() => passport.currentPage == 1, 5));
		Assert.Same(passport.ProfilePage, passport.Pages[1]);
		EngineLoop.Run(0.5f);

		// These first entries are incomplete on purpose. Saving them must flag both fields with
		// error backgrounds and send no save request.
		tap(passport.NameTextField);
		Input.TypeText("Al\n");
		tap(passport.EmailTextField);
		Input.TypeText("anna@example\n");
		var save = passport.ProfilePage.CreateButton.GetComponent<PassportSaveProfileButton>();
		tap(save);
		Assert.True(passport.NameTextField.ErrorBackground.activeSelf && passport.EmailTextField.ErrorBackground.activeSelf);
		Assert.Equal(0, asked("save_user_profile.php"));

		tap(passport.NameTextField);
		Input.TypeText("ice\n");
		tap(passport.EmailTextField);
		Input.TypeText(".com\n");
		// A single tap on the gender select is enough to choose MALE.
		tap(passport.GenderSelect);
		Assert.Equal(Gender.MALE, passport.GenderSelect.CurrentGender);
		var select = passport.SelectPopup.GetComponent<PassportSelectPopup>();
		tap(passport.NationaliySelect);
		// The tap on Italy is only made once the select popup's scroller is enabled, which is when
		// its list can be used.
		Assert.True(EngineLoop.RunUntil(() => select.Scroller.enabled, 5));
		tap(select.SelectListItems.Single(i => i.GetComponent<PassportSelectItem>().ItemName == "Italy"));
		EngineLoop.Run(0.5f);
		tap(select.transform.Find("DoneButton"));
		EngineLoop.Run(1);
		// The year select opens with 1990 already chosen, so pressing Done keeps it without any
		// scrolling.
		tap(passport.YobSelect);
		EngineLoop.Run(1);
		Assert.Equal(1990, select.SelectedItem.ItemId);
		tap(select.transform.Find("DoneButton"));
		EngineLoop.Run(1);
		// Changed must be true after these picks, before the second save is tried.
		Assert.True(passport.ProfilePage.Changed);

		tap(save);
		Assert.True(EngineLoop.RunUntil(() => asked("save_user_profile.php") == 1, 5));
		var fields = Server.Requests.Single(r => r.Endpoint == "save_user_profile.php").Fields;
		// Gender MALE is expected as "1" in field g. The nationality and year picked above are
		// expected in fields c and yob.
		Assert.Equal(("Alice", "anna@example.com", "1", "53", "1990"), (fields["n"], fields["e"], fields["g"], fields["c"], fields["yob"]));
		// PassportCreated turning true, and the update buttons showing, confirm that the save
		// answer was applied.
		Assert.True(EngineLoop.RunUntil(() => passport.ProfilePage.PassportCreated, 5));
		Assert.True(passport.ProfilePage.UpdateButtons.activeSelf);
	}

	// A passport of two cities opens on the current city's page all the same.
	[Fact]
	public void ShortPassportOpensOnTheCurrentCity()
	{
		// The canned get_passport answer is parsed, cut down to its first two locations, and
		// served again. The passport then has only two city pages, and the test checks that it
		// still turns to Rome's.
		var answer = (IDictionary)MiniJSON.Json.Deserialize(response("get_passport"));
		var locations = (IList)((IDictionary)answer["data"])["locations"];
		while (locations.Count > 2)
			locations.RemoveAt(2);
		Server.Answer("get_passport", MiniJSON.Json.Serialize(answer));
		var passport = openPassport();
		Assert.True(EngineLoop.RunUntil(() => passport.currentPage == passport.Pages.IndexOf(page(passport, 6)), 5));
	}

	// Signed in to Facebook: a friend walks the city; their pin, popup and passport button open their passport.
	[Fact]
	public void FriendsPassportOpensOnTheirCityWithoutProfile()
	{
		// With this preference set, the load asks for the player's friends in the city. The canned
		// answer puts a friend among the walkers.
		PlayerPrefs.SetInt("FBConnected", 1);
		load();
		WalkingPersonScript friend = null;
		// The lambda assigns friend as it searches, so after the wait the variable holds the
		// walker that has a social id and a visible pin.
		Assert.True(EngineLoop.RunUntil(() => (friend = Object.FindObjectsOfType<WalkingPersonScript>().FirstOrDefault(w => w.AssignedFacebook)) != null && friend.Pinpoint.activeSelf, 10));
		// The friends request sends the known ids as one comma-joined list in field f.
		Assert.Equal("10001,10002", Server.Requests.Single(r => r.Endpoint == "get_city_facebook_friends.php").Fields["f"]);
		EngineLoop.Run(0.5f);
		tap(friend.Pinpoint.transform);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("FriendPopupScene/Content") != null && asked("get_friend_info.php") == 1, 10));
		Assert.Equal(friend.FacebookId, Server.Requests.Single(r => r.Endpoint == "get_friend_info.php").Fields["f"]);
		EngineLoop.Run(1);
		tap(GameObject.Find("FriendPopupScene/Content/PassportButton").transform);
		Assert.True(EngineLoop.RunUntil(() => opened("Passport"), 10));
		var passport = Object.FindObjectOfType<Passport>();
		// A friend's passport opens straight on page 1. minPage of 1 keeps page 0 out of reach,
		// and the profile ribbon is hidden.
		Assert.True(EngineLoop.RunUntil(() => passport.currentPage == 1, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_passport.php" && r.Fields["f"] == friend.FacebookId);
		Assert.False(passport.ProfileRibbon.gameObject.activeSelf);
		Assert.Equal(1, passport.minPage);
		// Paris, which is locked in the player's own passport, is not locked in this friend's
		// passport.
		Assert.False(page(passport, 7).LockedContainer.activeSelf);
		// A friend's earned star is not the player's to claim.
		EngineLoop.Run(1);
		// Tapping the friend's earned fourth star of Rome must send no claim.
		tap(page(passport, 6).Star4);
		Assert.Equal(0, asked("claim_location_star.php"));
	}

	// Rome's first souvenir and its fourth star (two single questions answered) are earned and claimed by taps; the
	// fourth star completes the city, and closing the passport fires the city's fireworks.
	[Fact]
	public void ClaimedSouvenirGivesTicketsAndTheFourthStarCompletesTheCityWithFireworks()
	{
		// The canned passport's null email is replaced with an address before the passport opens.
		Server.Answer("get_passport", changed("get_passport", "\"email\":null", "\"email\":\"anna@example.com\""));
		var passport = openPassport();
		var rome = page(passport, 6);
		Assert.True(EngineLoop.RunUntil(() => passport.currentPage == passport.Pages.IndexOf(rome), 5));
		// Only the first souvenir glows, which means only it is ready to claim.
		Assert.True(rome.Souvenir1.SouvenirGlow.activeSelf);
		Assert.False(rome.Souvenir2.SouvenirGlow.activeSelf);

		tap(rome.Souvenir1.SouvenirImageContainer.transform);
		// The claim sets this preference to 1 and sends souvenir 1 of city 6. Its reward of 2
		// tickets is handed on through the result bundle.
		Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetInt("PASSPORT_SOUVENIR_CLAIM") == 1, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "claim_location_souvenir.php" && r.Fields["s"] == "1" && r.Fields["c"] == "6");
		Assert.Equal("2", ParameterPassing.GetResultBundle()["only_show_tickets"]);
		Assert.True(EngineLoop.RunUntil(() => rome.Souvenir1.SouvenirCompleted.activeSelf && !rome.Souvenir1.SouvenirGlow.activeSelf, 5));

		// The completed stamp is hidden until the fourth star is claimed. Claiming it shows the
		// stamp, sets the fireworks flag, and updates the profile page to "4/8 stars earned".
		Assert.False(rome.CompletedStamp.activeSelf);
		tap(rome.Star4);
		Assert.True(EngineLoop.RunUntil(() => rome.Star4.ClaimedStar.activeSelf, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "claim_location_star.php" && r.Fields["s"] == "4" && r.Fields["c"] == "6");
		Assert.True(CityFireworks.Show && rome.CompletedStamp.activeSelf);
		Assert.Equal("4/8 stars earned", passport.ProfilePage.CityStarsText.text);

		EngineLoop.Run(2);
		// Closing the passport starts the fireworks the claim set up.
		tap(GameObject.Find("Passport/CloseButton"));
		var show = Object.FindObjectOfType<CityFireworks>().transform;
		Assert.True(EngineLoop.RunUntil(() => show.GetComponentInChildren<Fireworks>() != null, 10));
		var rocket = show.GetComponentInChildren<Fireworks>().transform;
		var explosion = rocket.parent.Find("Explosion").GetComponent<ParticleSystem>();
		// After 0.3 s the rocket has risen above its start. The explosion that follows must play
		// at the rocket's local position.
		EngineLoop.Run(0.3f);
		Assert.True(rocket.localPosition.y > 0);
		Assert.True(EngineLoop.RunUntil(() => explosion.isPlaying, 5));
		Assert.Equal(rocket.localPosition, explosion.transform.localPosition);
		// The count includes inactive children, so the show only passes once every Fireworks
		// object has been destroyed, within 15 s.
		Assert.True(EngineLoop.RunUntil(() => show.GetComponentsInChildren<Fireworks>(true).Length == 0, 15));
	}

	// A star not yet earned (three single questions asked, two answered) is not claimed by a tap.
	[Fact]
	public void UnearnedStarIsNotClaimed()
	{
		// Changing star_value from 2 to 3 raises what the fourth star needs above what has been
		// answered, so the star is not earned.
		Server.Answer("get_passport", changed("get_passport", "\"star_value\":\"2\"", "\"star_value\":\"3\""));
		var rome = page(openPassport(), 6);
		tap(rome.Star4);
		EngineLoop.Run(1);
		// Neither the Claimed flag nor the claimed-star image may be set, and no claim request may
		// go out.
		Assert.False(rome.Star4.Claimed || rome.Star4.ClaimedStar.activeSelf);
		Assert.Equal(0, asked("claim_location_star.php"));
	}

	// Paris, a swipe on from Rome, is locked: its unlock button offers it for its price in tickets (the player has 20).
	// With enough it is unlocked and, once the passport is closed, the city shows it; with too few the ticket shop
	// offers the missing amount.
	[Theory]
	[InlineData("15")]
	[InlineData("200")]
	public void LockedCityIsUnlockedFromItsPassportPage(string price)
	{
		// Paris's unlock price is set to the case's value. The player's 20 tickets cover 15 but
		// not 200.
		Server.Answer("get_passport", changed("get_passport", "\"unlock_price\":\"200\"", "\"unlock_price\":\"" + price + "\""));
		var passport = openPassport();
		var camera = Camera.main;
		// A press at world x = 2 and a release at x = -1, one engine step apart, make a leftward
		// swipe. That turns the passport from Rome's page to Paris's.
		Input.SetMouse(camera.WorldToScreenPoint(new Vector3(2, 0, 0)), true);
		EngineLoop.Step();
		Input.SetMouse(camera.WorldToScreenPoint(new Vector3(-1, 0, 0)), false);
		EngineLoop.Step();
		var paris = page(passport, 7);
		Assert.True(EngineLoop.RunUntil(() => passport.currentPage == passport.Pages.IndexOf(paris), 5));
		EngineLoop.Run(1);
		tap(paris.LockedContainer.GetComponentInChildren<PassportLocationPageUnlockButton>());
		Assert.True(EngineLoop.RunUntil(() => opened("UnlockCityPopup"), 5));
		Assert.Equal(("Paris", price), (GameObject.Find("UnlockCityPopup").GetComponent<UnlockCityPopup>().NameText.text, GameObject.Find("UnlockCityPopup").GetComponent<UnlockCityPopup>().PriceText.text));
		EngineLoop.Run(1);
		tap(GameObject.Find("UnlockCityPopup/UnlockButton"));
		// When the price is 200, the player is short by 200 - 20 = 180 tickets. The shop is asked
		// for a product of exactly that amount, and no unlock request is sent.
		if (price == "200")
		{
			Assert.True(EngineLoop.RunUntil(() => opened("NotEnoughTicketsPopup") && asked("get_ticket_product_by_amount.php") == 1, 5));
			Assert.Equal("180", Server.Requests.Single(r => r.Endpoint == "get_ticket_product_by_amount.php").Fields["a"]);
			Assert.Equal(0, asked("unlock_location.php"));
			return;
		}
		// When the price is 15, the popup closes after sending the unlock for city 7. Once the
		// passport is closed, the city shows the unlock message.
		Assert.True(EngineLoop.RunUntil(() => !opened("UnlockCityPopup"), 5));
		Assert.Equal("7", Server.Requests.Single(r => r.Endpoint == "unlock_location.php").Fields["c"]);
		EngineLoop.Run(1);
		tap(GameObject.Find("Passport/CloseButton"));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReceivedItemScript (7)")?.GetComponent<ReceivedItemScript>().LocationNameText.text == "Paris is unlocked!", 10));
	}

	// The sight's souvenir job is the photo scene: its camera takes a photo of the landmark.
	[Fact]
	public void SightPinOpensSouvenirAndPlayStartsItsJob()
	{
		// The souvenir's type is changed from Question to Sight, so starting it loads the photo
		// scene rather than a quiz.
		Server.Answer("get_souvenir", changed("get_souvenir", "\"Question\"", "\"Sight\""));
		load();
		var sight = Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.SIGHT);
		Assert.Equal(SightPinPointStatus.Unlocked, sight.GetComponent<SightSeeingPinPoint>().Status);
		tap(sight.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("SouvenirPopUpScene"), 5));
		var popup = Object.FindObjectOfType<SouvenirPopupScript>();
		Assert.True(EngineLoop.RunUntil(() => popup.StartButton.activeSelf, 5));
		// The popup asks for souvenir 11 and shows an energy cost of 10 before its start button
		// appears.
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_souvenir.php" && r.Fields["s"] == "11");
		Assert.Equal("10", popup.EnergyCostText.text);

		EngineLoop.Run(0.5f);
		tap(popup.StartButton.transform);
		Assert.True(EngineLoop.RunUntil(() => ParameterPassing.GetParameterBundle()?.ContainsKey("job_id") == true, 5));
		// The job is applied for with use_tickets set to 1, and the player's tickets drop from 20
		// to 18.
		Assert.Contains(Server.Requests, r => r.Endpoint == "apply_to_souvenir.php" && r.Fields["s"] == "11" && r.Fields["use_tickets"] == "1");
		Assert.Equal(18, CurrencyManager.Tickets);
		var passed = ParameterPassing.GetParameterBundle();
		// The souvenir id, the job id and the sprite name reach the next scene through the
		// parameter bundle.
		Assert.Equal(("11", "31", "Colosseum"), (passed["souvenir_id"], passed["job_id"], passed["souvenir_sprite_name"]));
		// The sight scene only counts as ready once it is active and the loading scene has
		// unloaded.
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Sight" && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 10));

		EngineLoop.Run(1);
		// The sprite is captured before the camera is tapped. The photo must reuse that same
		// sprite object, and the red cross must remove the photo.
		var landmark = GameObject.Find("ImageHolder").GetComponent<SpriteRenderer>().sprite;
		tap(GameObject.Find("CameraButton"));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("Photo") != null, 2));
		Assert.Same(landmark, GameObject.Find("Photo").GetComponent<SpriteRenderer>().sprite);
		tap(GameObject.Find("RedCross(Clone)"));
		Assert.Null(GameObject.Find("Photo"));
	}

	// The sight's souvenir quiz played from its pin: back in the city its result is saved and its rewards shown.
	[Fact]
	public void SouvenirResultIsSavedAndRewardsShown()
	{
		load();
		// The first sight pin is tapped. It opens the souvenir popup whose start button leads to
		// the quiz.
		tap(pin(PinPointTypes.SIGHT).gameObject);
		SouvenirPopupScript souvenir = null;
		Assert.True(EngineLoop.RunUntil(() => (souvenir = Object.FindObjectOfType<SouvenirPopupScript>()) != null && souvenir.StartButton.activeSelf, 5));
		EngineLoop.Run(0.5f);
		tap(souvenir.StartButton.transform);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("IntroContainer") != null && !SceneManager.GetSceneByName("LoadingScene").isLoaded, 15));
		EngineLoop.Run(1);
		tap(GameObject.Find("IntroContainer").GetComponent<MiniGameIntroduction>().StartButton.gameObject);
		var quiz = Object.FindObjectOfType<QuestionController>();
		// The loop runs for as long as the question scene is active. Each pass waits until the
		// controller accepts a click, or is destroyed, then taps the correct answer. Unity's null
		// check makes a destroyed controller read as null, which ends the tapping.
		while (SceneManager.GetActiveScene().name == "Question")
		{
			Assert.True(EngineLoop.RunUntil(() => quiz == null || quiz.mayClick, 20));
			if (quiz != null)
				tap(Object.FindObjectsOfType<QuestionAnswer>().First(a => a.isCorrect()).gameObject);
		}
		Assert.True(EngineLoop.RunUntil(() => opened("PostSouvenirPopUpScene"), 20));
		var post = Object.FindObjectOfType<PostSouvenirPopupScript>();
		// Taps are only meaningful once the post-souvenir popup allows closing.
		Assert.True(EngineLoop.RunUntil(() => !post.GetComponent<Popup>().DisableClosing, 10));
		// The result save sends souvenir 11 with 20 in field e and 2 in field c. The rewards of 20
		// coins, 1 ticket and item 77 go into the result bundle.
		Assert.Contains(Server.Requests, r => r.Endpoint == "save_souvenir_results.php" && r.Fields["s"] == "11" && r.Fields["e"] == "20" && r.Fields["c"] == "2");
		Assert.Equal(1, PlayerPrefs.GetInt("SIGHT_PLAYED"));
		var results = ParameterPassing.GetResultBundle();
		Assert.Equal(("20", "1", "77"), (results["only_show_cash"], results["only_show_tickets"], results["only_show_item"]));

		// Collecting closes the popup and the sight pins are asked for again: the first is now completed.
		int refreshes = asked("get_sights.php");
		tap(post.AcceptSalaryButton);
		Assert.True(EngineLoop.RunUntil(() => !opened("PostSouvenirPopUpScene"), 5));
		Assert.True(EngineLoop.RunUntil(() => asked("get_sights.php") > refreshes, 5));
		EngineLoop.Run(0.5f);
		// After the refresh, sight 11's pin must show as completed.
		var sight = Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.SIGHT && p.ObjectId == 11);
		Assert.Equal(SightPinPointStatus.Completed, sight.GetComponent<SightSeeingPinPoint>().Status);
	}

	// Two jobs reach both achievements (made 50 coins each): the settings popup's badge counts them; claimed one after the
	// other from its achievements button, the rewards add up to 100.
	[Fact]
	public void TwoAchievementsReachedByStatsAreClaimedAndTheirCoinsAddUp()
	{
		// The stats answer reports two jobs, and both achievements are edited to need two and to
		// give 50 coins each.
		Server.Answer("get_user_achievement_stats", "{\"success\":true,\"code\":0,\"data\":{\"jobs\":\"2\"}}");
		Server.Answer("get_achievements", changed("get_achievements", "\"4\"", "\"2\"").Replace("\"coins_gained\":\"0\"", "\"coins_gained\":\"50\""));
		// A player who has seen the settings popup's intro.
		PlayerPrefs.SetInt("Settings_IntroOverlay", 1);
		load();
		// The load counts two unclaimed achievements and shows the first one's banner.
		Assert.True(EngineLoop.RunUntil(() => AchievementsManager.Instance.UnclaimedCount == 2, 5));
		Assert.NotNull(GameObject.Find("ReceivedAchievementScript (First job)"));

		tap(GameObject.Find("SettingsButton"));
		Assert.True(EngineLoop.RunUntil(() => opened("SettingsPopup"), 5));
		var badge = Object.FindObjectOfType<SettingsAchievementNotifications>();
		// The settings badge shows the unclaimed count of 2, and its animator has not been told to
		// close.
		Assert.True(EngineLoop.RunUntil(() => badge.Text.text == "2", 3));
		Assert.False(badge.Animator.GetBool("close"));
		EngineLoop.Run(1);
		// In this popup this button opens the achievements list.
		tap(Object.FindObjectOfType<ResetTutorialButton>());
		Assert.True(EngineLoop.RunUntil(() => opened("AchievementsPopup") && GameObject.Find("AchievementsPopup/Content") != null, 5));
		EngineLoop.Run(1);
		// Only rows whose claim container is active are claimable. There must be exactly two, and
		// both are tapped in turn.
		var rows = Object.FindObjectsOfType<AchievementItemScript>().Where(r => r.ClaimContainer.activeSelf).ToArray();
		Assert.Equal(2, rows.Length);
		foreach (var row in rows)
			tap(row.GetComponentInChildren<AchievementItemClaimScript>());
		Assert.True(EngineLoop.RunUntil(() => asked("claim_achievement.php") == 2 && AchievementsManager.Instance.UnclaimedCount == 0, 5));
		// The two 50-coin rewards are handed on as one cash result of 50 + 50 = 100.
		Assert.Equal("100", ParameterPassing.GetResultBundle()["only_show_cash"]);
		Assert.True(EngineLoop.RunUntil(() => rows[0].CompletedContainer.activeSelf, 5));
	}

	// On Rome's intro the settings menu is locked and a reached achievement shows no banner; once the welcome has opened the
	// menu, the next reached achievement still gets its banner when the player is back in the city.
	[Fact]
	public void BannerSkippedOnTheIntroLeavesTheNextBannerFree()
	{
		Server.Answer("get_user_achievement_stats", "{\"success\":true,\"code\":0,\"data\":{\"jobs\":\"2\"}}");
		Server.Answer("get_achievements", changed("get_achievements", "\"4\"", "\"2\""));
		// JUST_LOGGED_IN set to 0 makes this load run Rome's intro, with the tutorial character
		// and the settings menu still locked.
		PlayerPrefs.SetInt("JUST_LOGGED_IN", 0);
		load();
		// The reached achievement is marked as shown in preferences while its banner never
		// appears.
		Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetInt("AchievementsBannerShown_1") == 1 && TutorialCharacterScript.Shown, 10));
		Assert.Null(GameObject.Find("ReceivedAchievementScript (First job)"));

		// Closing the welcome bubble sets MENU_SETTINGS. The next load then shows the other
		// reached achievement's banner.
		tapBubble();
		Assert.True(EngineLoop.RunUntil(() => PlayerPrefs.GetInt("MENU_SETTINGS") == 1, 5));
		load();
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReceivedAchievementScript (Hard worker)") != null, 5));
	}

	[Fact]
	public void GuitarCountsDownThenItsTicketsAreClaimed()
	{
		load();
		tap(Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.GUITAR).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("GuitarPopup"), 5));
		var guitar = Object.FindObjectOfType<GuitarPopupScript>();
		Assert.True(EngineLoop.RunUntil(() => guitar.ButtonsContainer.activeSelf, 5));
		// The guitar starts in the waiting state, offering 3 tickets.
		Assert.True(guitar.WaitingButton.activeSelf);
		Assert.Equal("3x", guitar.TicketsText.text);
		// One step refreshes the countdown to "00:00:02". The display reaches "00:00:00" within
		// 1.2 s, and then the ready button appears.
		EngineLoop.Step();
		Assert.Equal("00:00:02", guitar.Countdown.text);
		EngineLoop.Run(1.2f);
		Assert.Equal("00:00:00", guitar.Countdown.text);
		Assert.True(EngineLoop.RunUntil(() => guitar.ReadyButton.activeSelf, 5));

		// Claiming sends one claim request, passes the 3 tickets on as a result, and closes the
		// popup.
		tap(guitar.ReadyButton.transform);
		Assert.True(EngineLoop.RunUntil(() => ParameterPassing.GetResultBundle()?.ContainsKey("only_show_tickets") == true, 5));
		Assert.Equal("3", ParameterPassing.GetResultBundle()["only_show_tickets"]);
		Assert.Equal(1, asked("claim_guitar.php"));
		Assert.True(EngineLoop.RunUntil(() => !opened("GuitarPopup"), 5));
	}

	[Fact]
	public void GuitarUpgradeOffersTheNextGuitar()
	{
		load();
		tap(Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.GUITAR).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("GuitarPopup") && Object.FindObjectOfType<GuitarPopupScript>().ButtonsContainer.activeSelf, 5));
		EngineLoop.Run(0.5f);
		// The upgrade button opens the buy popup for item 41, whichever request carried that id.
		tap(Object.FindObjectOfType<GuitarUpgradeButton>());
		Assert.True(EngineLoop.RunUntil(() => opened("BuyItemPopup"), 5));
		Assert.Contains(Server.Requests, r => r.Fields.TryGetValue("i", out var item) && item == "41");
	}

	[Fact]
	public void DailyRewardShowsOncePerDate()
	{
		// The activity answer reports 2 consecutive days. The preference lets the popup show.
		Server.Answer("activity", "{\"success\":true,\"code\":1,\"user_consecutive_days\":\"2\"}");
		PlayerPrefs.SetInt("ALLOW_DAILY_REWARDS", 1);
		load();
		Assert.True(EngineLoop.RunUntil(() => opened("DailyRewardsPopup") && GameObject.Find("DailyRewardsPopup/Content") != null, 5));
		var popup = Object.FindObjectOfType<DailyRewardsPopup>();
		// Day 2 is the current one, so days 1 and 2 carry ticks, day 3 shows as tomorrow, and 75
		// coins are passed on.
		Assert.Equal(2, popup.Days);
		Assert.True(EngineLoop.RunUntil(() => popup.DayScripts[1].ActiveTick.activeSelf, 5));
		Assert.True(popup.DayScripts[0].ActiveTick.activeSelf);
		Assert.True(popup.DayScripts[2].TomorrowContainer.activeSelf);
		Assert.Equal("75", ParameterPassing.GetResultBundle()["only_show_cash"]);

		// A tap on the popups' dark background closes it; the city opened again the same day asks no more.
		EngineLoop.Run(0.5f);
		// This world point lies on the popup's dark background, outside its content.
		tap(new Vector3(-2.7f, -3.5f, 0));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReceivedItemScript (75)") != null, 5));
		// The second load of the same day fetches the city again but sends no new activity request
		// and shows no popup.
		load();
		Assert.True(EngineLoop.RunUntil(() => asked("get_city_data.php") == 2, 5));
		EngineLoop.Run(1);
		Assert.Equal(1, asked("activity.php"));
		Assert.False(opened("DailyRewardsPopup"));
	}

	[Fact]
	public void QuestIsPickedUpThenDroppedOffForItsReward()
	{
		load();
		// The city has exactly one quest pin. Tapping it asks for quest 7 in PICKUP mode.
		var giver = Object.FindObjectsOfType<PinPointScript>().Single(p => p.PinpointType == PinPointTypes.QUEST);
		tap(giver.gameObject);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SpeechBubble>() != null, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_quest.php" && r.Fields["q"] == "7" && r.Fields["t"] == "PICKUP");
		tapBubble();
		var quest = Object.FindObjectOfType<QuestPopupScript>();
		Assert.True(EngineLoop.RunUntil(() => quest.QuestContainer.activeSelf, 5));
		Assert.Equal(("Lost map", "Paris"), (quest.QuestTitle.text, quest.QuestLocationName.text));
		// The popup shows the quest's title, its city name, and the marker for city 7.
		Assert.True(quest.QuestCitiesContainer.transform.Find("City_7").gameObject.activeSelf);

		// Accepting puts the quest's next character on the map; delivering to it gives the reward.
		Server.Answer("get_quests", "{\"success\":true,\"code\":0,\"active_quest\":\"7\",\"data\":{\"id\":\"7\",\"position_x\":\"-1\",\"position_y\":\"1\",\"position_z\":\"-1\",\"character_image_url\":\"\"}}");
		Server.Answer("get_quest", changed("get_quest", "\"PICKUP\"", "\"DROPOFF\""));
		EngineLoop.Run(0.5f);
		tap(quest.GetComponentInChildren<QuestButtonScript>());
		Assert.True(EngineLoop.RunUntil(() => !opened("QuestPopUpScene") && asked("get_quests.php") == 1, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "accept_quest.php" && r.Fields["q"] == "7");
		EngineLoop.Run(1);
		// The quest pin is looked up again because the accept rebuilds it, so the old reference is
		// no longer the one on the map.
		giver = Object.FindObjectsOfType<PinPointScript>().Single(p => p.PinpointType == PinPointTypes.QUEST);
		Assert.Equal(new Vector3(-1, 1, -1), giver.transform.parent.localPosition);
		tap(giver.gameObject);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SpeechBubble>() != null, 5));
		tapBubble();
		// Closing the drop-off bubble completes the quest, shows item 60, and fetches the quest
		// list a second time.
		Assert.True(EngineLoop.RunUntil(() => asked("complete_quest.php") == 1, 5));
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("ReceivedItemScript (60)") != null, 5));
		Assert.True(EngineLoop.RunUntil(() => asked("get_quests.php") == 2, 5));
	}

	[Fact]
	public void EncounterTakesThePlaceOfAQuestionAndRewardsItsAnswer()
	{
		// One encounter with two conversation steps. Answering "Yes" gives 30 coins and moves to
		// step 2, which ends the encounter.
		Server.Answer("get_encounters", "{\"success\":true,\"code\":0,\"data\":{\"id\":\"5\",\"name\":\"Painter\",\"character_image_url\":\"\","
			+ "\"conversations\":[{\"id\":\"1\",\"sort_order\":\"1\",\"end\":\"0\",\"conversation\":[\"Do you like my painting?\"]},"
			+ "{\"id\":\"2\",\"sort_order\":\"2\",\"end\":\"1\",\"conversation\":[\"Thank you, take this!\"]}],"
			+ "\"answers\":[{\"encounter_conversation_id\":\"1\",\"sort_order\":\"1\",\"answer\":\"Yes\",\"reward\":\"30\",\"reward_type\":\"COINS\",\"success\":\"1\",\"next_encounter_conversation_id\":\"2\"},"
			+ "{\"encounter_conversation_id\":\"1\",\"sort_order\":\"2\",\"answer\":\"No\",\"reward\":\"0\",\"reward_type\":\"\",\"success\":\"0\",\"next_encounter_conversation_id\":\"\"}]}}");
		load();
		Assert.Equal("Painter", EncountersManager.NextEncounter.Name);
		// With an encounter queued, the single-question pin opens the encounter instead of a
		// question. The later check confirms no question was asked for.
		tap(Object.FindObjectsOfType<PinPointScript>().First(p => p.PinpointType == PinPointTypes.SINGLEQUESTION).gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("EncounterPopup") && Object.FindObjectOfType<SpeechBubble>() != null, 5));
		tapBubble();
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<EncounterConversationAnswerButton>().Length == 2, 5));
		EngineLoop.Run(0.5f);
		var yes = Object.FindObjectsOfType<EncounterConversationAnswerButton>().Single(b => b.Text.text == "Yes");
		// Tapped twice before it hides: the answer counts once.
		Input.Tap(screenPoint(yes.transform.position));
		tap(yes.gameObject);
		Assert.True(EngineLoop.RunUntil(() => asked("set_encounter_success.php") == 1, 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "set_encounter_success.php" && r.Fields["i"] == "5" && r.Fields["c"] == "6");
		Assert.Single(Server.Requests, r => r.Endpoint == "add_coins.php" && r.Fields["c"] == "30");
		Assert.Equal("30", ParameterPassing.GetResultBundle()["only_show_cash"]);

		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<SpeechBubble>().Any(b => b.BubbleText == "Thank you, take this!"), 5));
		tapBubble();
		Assert.True(EngineLoop.RunUntil(() => !opened("EncounterPopup"), 5));
		// Finishing clears NextEncounter, so the next single-question pin is a plain question
		// again.
		Assert.Null(EncountersManager.NextEncounter);
		Assert.Equal(0, asked("get_question.php"));
	}

	[Fact]
	public void SocialPopupRatesTheAppPerVersion()
	{
		load();
		// Exactly one walker shows a social pin, and that pin opens the popup.
		tap(Object.FindObjectsOfType<WalkingPersonScript>().Single(p => p.SocialPinpoint.activeSelf).SocialPinpoint);
		Assert.True(EngineLoop.RunUntil(() => opened("SocialPopup"), 5));
		var rate = Object.FindObjectOfType<RateButton>();
		EngineLoop.Run(0.5f);
		// Both keys append Application.version, so being seen and being rated are recorded once
		// per app version.
		Assert.Equal(1, PlayerPrefs.GetInt("SeenSocialPopup" + Application.version));
		tap(rate);
		Assert.True(rate.RateStarsContainer.GetComponent<Animator>().GetBool("ShowStars"));
		// Stars[3] is the fourth star, which stores a rating of 4 and opens a store page. The
		// fifth star is then left in a different color from the fourth.
		tap(rate.Stars[3].transform);
		Assert.Equal(4, PlayerPrefs.GetInt("APP_RATED" + Application.version));
		Assert.Contains(Application.OpenedURLs, u => u.Contains("play.google.com"));
		Assert.NotEqual(rate.Stars[3].GetComponent<SpriteRenderer>().color, rate.Stars[4].GetComponent<SpriteRenderer>().color);
		// A second rating in the same version leaves the stored 4 unchanged.
		tap(rate);
		tap(rate.Stars[4].transform);
		Assert.Equal(4, PlayerPrefs.GetInt("APP_RATED" + Application.version));
	}

	[Fact]
	public void PassportButtonOpensThePlayersOwnPassport()
	{
		load();
		tap(GameObject.Find("CityMenu/PassportButton"));
		Assert.True(EngineLoop.RunUntil(() => opened("Passport") && Object.FindObjectOfType<Passport>().Pages?.Count > 2, 10));
		// The player's own passport is asked for without field f, which the friend's passport
		// request carries, and it shows the profile ribbon.
		Assert.False(Server.Requests.Single(r => r.Endpoint == "get_passport.php").Fields.ContainsKey("f"));
		Assert.True(Object.FindObjectOfType<Passport>().ProfileRibbon.gameObject.activeSelf);
	}

	[Fact]
	public void LevelButtonOpensLevelUpWithThePlayersLevel()
	{
		load();
		var button = Object.FindObjectOfType<XpLevelButton>();
		// The level is set after the load and before the tap, so the popup must read it at the
		// moment of the tap.
		CurrencyManager.BackpackLevel = 3;
		tap(button.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("LevelUpPopup"), 5));
		Assert.Equal("3", ParameterPassing.GetParameterBundle()["level"]);
	}

	[Fact]
	public void ActiveQuestButtonOpensTheQuestsView()
	{
		// An active quest of 7 makes the button show its notification. Tapping asks for quest 7 in
		// VIEW mode and clears the notification.
		Server.Answer("get_city_data", changed("get_city_data", "\"active_quest\":\"0\"", "\"active_quest\":\"7\""));
		load();
		var button = Object.FindObjectOfType<ActiveQuestButtonScript>();
		Assert.True(button.NotificationContainer.activeSelf);
		tap(button.gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("QuestPopUpScene"), 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "get_quest.php" && r.Fields["q"] == "7" && r.Fields["t"] == "VIEW");
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<QuestPopupScript>()?.QuestViewContainer.activeSelf == true, 5));
		Assert.False(button.NotificationContainer.activeSelf);
	}
}
