/*
 * Tests the sign-in choices on the splash scene by stepping the engine loop against a scripted
 * server: quick start, e-mail login, password restore, switching views and Facebook login. The
 * constructor clears static singletons and flags that an earlier test may have left set. Each test
 * then calls showRegistration first, which sets the startup field that button, type and popup all
 * read. Assertions check the requests the server recorded, PlayerPrefs, and the popups and buttons
 * that appear.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The registration jobs, from the buttons the launch shows to an unregistered player.
public class RegistrationTests : GameTest
{
	/// <summary>
	/// The answer to a registration check that lets the launch go on to the city, used for the
	/// check that follows the quick-start login.
	/// </summary>
	const string Registered = "{\"success\":true,\"code\":0,\"registered\":true}";
	StartupScript startup;

	public RegistrationTests()
	{
		// These statics outlive a test in the same process, so each is reset before any scene
		// loads.
		SceneLoadingScript.Instance = null;
		SceneLoadingScript.IsShown = SceneLoadingScript.IsHiding = false;
		LoadingSceneScript.CachedSceneResults = null;
		LoadingSceneScript.IsFast = false;
		BpInterstitialAd.AdLoading = false;
		BackpackerManager.Instance = null;
		PopupsManager.Instance = null;
		MoveCityFirstTime.IsMoving = KeyboardManager.Open = false;
		// Runs after the resets, so scene registration starts from cleared state.
		Scenes.Register();
	}

	StartupScript showRegistration()
	{
		// One step lets the scene's objects exist before Find looks for them; the wait then fails
		// the test at once if the buttons never appear within its limit of 10.
		SceneManager.LoadScene("SplashScene");
		EngineLoop.Step();
		startup = GameObject.Find("SplashScene").GetComponent<StartupScript>();
		Assert.True(EngineLoop.RunUntil(() => startup.ButtonsController.gameObject.activeSelf, 10));
		return startup;
	}

	GameObject button(string path)
	{
		// Paths are relative to the buttons controller, such as "LoginView/EmailField"; a path
		// that isn't found makes the .gameObject access throw.
		return startup.ButtonsController.transform.Find(path).gameObject;
	}

	void type(string field, string text)
	{
		// The tap focuses the field, and the step after typing lets the text arrive before the
		// next tap.
		tap(button(field));
		Input.TypeText(text);
		EngineLoop.Step();
	}

	TextPopupScript popup()
	{
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<TextPopupScript>() != null, 10));
		// One more step after the popup appears lets it run an update before its texts are read.
		EngineLoop.Step();
		return Object.FindObjectOfType<TextPopupScript>();
	}

	[Fact]
	public void QuickStartRegistersAndGoesToCurrentScene()
	{
		showRegistration();
		Server.Answer("check_registration", Registered);
		tap(button("QuickstartButton"));
		// The buttons hide on the tap itself, before any answer arrives.
		Assert.False(startup.ButtonsController.gameObject.activeSelf);
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetActiveScene().name == "Rome", 20));
		var endpoints = Server.Requests.Select(r => r.Endpoint).ToList();
		// The quick-start login must come before the last registration check, and there are two
		// checks: one at launch and one after login.
		Assert.True(endpoints.IndexOf("login_quickstart.php") < endpoints.LastIndexOf("check_registration.php"));
		Assert.Equal(2, asked("check_registration.php"));
	}

	// A quick start that the server fails brings the registration buttons back.
	[Fact]
	public void FailedQuickStartReturnsToRegistration()
	{
		showRegistration();
		Server.Answer("login_quickstart", "{\"success\":false,\"error\":\"No connection\"}");
		tap(button("QuickstartButton"));
		Assert.False(startup.ButtonsController.gameObject.activeSelf);
		// Both conditions are needed: exactly one quick-start request, and the buttons shown again
		// after the failure.
		Assert.True(EngineLoop.RunUntil(() => asked("login_quickstart.php") == 1 && startup.ButtonsController.gameObject.activeSelf, 10));
	}

	[Fact]
	public void EmailLoginLogsIn()
	{
		showRegistration();
		type("LoginView/EmailField", "ann@example.com");
		type("LoginView/PasswordField", "secret");
		tap(button("LoginView/LoginButton"));
		// A second registration check marks a completed login.
		Assert.True(EngineLoop.RunUntil(() => asked("check_registration.php") == 2, 10));
		var login = Server.Requests.Single(r => r.Endpoint == "login_email.php");
		Assert.Equal("ann@example.com", login.Fields["e"]);
		Assert.Equal("secret", login.Fields["p"]);
		Assert.Equal(1, PlayerPrefs.GetInt("JUST_LOGGED_IN"));
	}

	[Fact]
	public void WrongPasswordShowsLoginFailedPopup()
	{
		// Success with code 1 is how the server reports a wrong password; it is set before launch,
		// so the first answer is already scripted.
		Server.Answer("login_email", "{\"success\":true,\"code\":1,\"data\":{}}");
		showRegistration();
		type("LoginView/EmailField", "ann@example.com");
		type("LoginView/PasswordField", "wrong");
		tap(button("LoginView/LoginButton"));
		var shown = popup();
		Assert.Equal("Login failed", shown.TitleText.text);
		Assert.Equal("OK", shown.OkButtonText.text);
		Assert.False(PlayerPrefs.HasKey("JUST_LOGGED_IN"));
		tap(shown.OneButtonsContainer.transform.Find("OkButton").gameObject);
		EngineLoop.Run(1);
		// A destroyed Unity object compares equal to null, so this proves the OK tap removed the
		// popup.
		Assert.True(shown == null);
		// Only the launch check was made, so the failed login never went on.
		Assert.Equal(1, asked("check_registration.php"));
	}

	[Fact]
	public void MalformedEmailIsRefusedBeforeAnyRequest()
	{
		showRegistration();
		// The address has no dot after the domain, so it is refused locally and no login request
		// is sent.
		type("LoginView/EmailField", "ann@example");
		tap(button("LoginView/LoginButton"));
		Assert.Equal("Invalid e-mail", popup().TitleText.text);
		Assert.True(button("LoginView/EmailField/ErrorBackground").activeSelf);
		Assert.Equal(0, asked("login_email.php"));
	}

	[Fact]
	public void ServerErrorOnLoginShowsErrorPopup()
	{
		// An answer without a success field goes to the error popup handler, not to a text popup.
		Server.Answer("login_email", "{\"error\":\"database down\"}");
		showRegistration();
		type("LoginView/EmailField", "ann@example.com");
		tap(button("LoginView/LoginButton"));
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectOfType<SimplePopupHandler>() != null, 10));
		EngineLoop.Step();
		var error = Object.FindObjectOfType<SimplePopupHandler>();
		Assert.Contains("database down", error.textTextMesh.GetComponent<TMPro.TextMeshPro>().text);
		Assert.False(PlayerPrefs.HasKey("JUST_LOGGED_IN"));
	}

	[Fact]
	public void RestorePasswordSendsNewPassword()
	{
		showRegistration();
		tap(button("LoginView/RestoreAccountButton"));
		type("RestoreView/EmailField", "ann@example.com");
		tap(button("RestoreView/SendPasswordButton"));
		Assert.Equal("Password sent", popup().TitleText.text);
		Assert.Equal("ann@example.com", Server.Requests.Single(r => r.Endpoint == "restore_password.php").Fields["e"]);
	}

	[Fact]
	public void RestorePasswordForUnknownEmailShowsError()
	{
		// For restore, code 1 means the e-mail is unknown.
		Server.Answer("restore_password", "{\"success\":true,\"code\":1,\"data\":{}}");
		showRegistration();
		tap(button("LoginView/RestoreAccountButton"));
		type("RestoreView/EmailField", "nobody@example.com");
		tap(button("RestoreView/SendPasswordButton"));
		Assert.Equal("Invalid e-mail", popup().TitleText.text);
		Assert.True(button("RestoreView/EmailField/ErrorBackground").activeSelf);
	}

	[Fact]
	public void SwitchingViewsTriggersTheAnimator()
	{
		showRegistration();
		var animator = startup.ButtonsController.GetComponent<Animator>();
		tap(button("LoginView/RestoreAccountButton"));
		// The second tap, already in the restore view, must not fire the trigger again.
		tap(button("LoginView/RestoreAccountButton"));
		Assert.Equal(1, animator.Triggers.Count(t => t == "SwitchToRestoreView"));
		Assert.False(startup.ButtonsController.ShowingRegistration);
		tap(button("RestoreView/BackButton"));
		Assert.True(animator.WasTriggered("SwitchToRegistrationView"));
		Assert.True(startup.ButtonsController.ShowingRegistration);
	}

	[Fact]
	public void FacebookLoginSendsTheProfileAndLogsIn()
	{
		showRegistration();
		tap(button("FacebookButton"));
		Assert.True(EngineLoop.RunUntil(() => asked("check_registration.php") == 2, 10));
		var login = Server.Requests.Single(r => r.Endpoint == "login_facebook.php");
		Assert.Equal(new[] { "10000", "sam@example.com", "Sam", "Walker", "male" }, new[] { "fb_id", "email", "first_name", "last_name", "gender" }.Select(f => login.Fields[f]));
		Assert.Equal(1, PlayerPrefs.GetInt("JUST_LOGGED_IN"));
	}

	[Fact]
	public void RefusedFacebookLoginReturnsToRegistration()
	{
		Facebook.Unity.FB.RefuseLogIn = true;
		showRegistration();
		int requests = Server.Requests.Count;
		tap(button("FacebookButton"));
		EngineLoop.Run(1);
		Assert.True(startup.ButtonsController.gameObject.activeSelf);
		Assert.False(startup.LoadingObject.activeSelf);
		// Two triggers: one from the launch and one from the return after the refused login.
		Assert.Equal(2, startup.ButtonsController.GetComponent<Animator>().Triggers.Count(t => t == "ShowStartScreenButtons"));
		// No request is made when the login is refused.
		Assert.Equal(requests, Server.Requests.Count);
	}
}
