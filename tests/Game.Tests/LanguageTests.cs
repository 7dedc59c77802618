/*
 * Picks Swedish in Settings, closes the popup and opens the newspaper pin, checking that the
 * player's language, the newspaper's name and the jobs request's "l" field all follow.
 */
using UnityEngine;
using Xunit;

// The language chosen in Settings: the game's texts and every request's locale follow it.
public class LanguageTests : CityTest
{
	[Fact]
	public void ChoosingSwedishChangesTheTextsAndSendsItsLocale()
	{
		PlayerPrefs.SetInt("Settings_IntroOverlay", 1);
		load();
		tap(GameObject.Find("CityMenu/SettingsButton"));
		Assert.True(EngineLoop.RunUntil(() => opened("SettingsPopup") && GameObject.Find("SettingsPopup/Content") != null, 5));
		EngineLoop.Run(1);
		var language = Object.FindObjectOfType<LanguageSettings>();
		tap(language.gameObject);
		EngineLoop.Run(0.3f);
		tap(language.SwedishFlag);
		Assert.Equal("sv", Player.language);

		// The newspaper is opened only after Settings has closed, so its texts and request are
		// made in the new language.
		SleepWeatherTests.close();
		Assert.False(opened("SettingsPopup"));
		tap(pin(PinPointTypes.NEWSPAPER).gameObject);
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<JobNewsController>() != null && GameObject.Find("Job 2") != null, 10));
		Assert.Equal("Rome Tidning", Object.FindObjectOfType<JobNewsController>().NewspaperName.text);
		Assert.Equal("sv", Server.Requests.FindLast(r => r.Endpoint == "get_jobs_for_city.php").Fields["l"]);
	}
}
