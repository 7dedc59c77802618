/*
 * Drives Rome's ask-for-coins flow with taps and drags, then checks the popups' texts and the form
 * fields the game posts to the test server. Each helper builds on the one before: openFriends
 * waits for the two invitable-friend rows, openRequest goes on to the send popup, and confirmSend
 * opens the text popup on top of it. Tests read Server.Requests afterwards to see which endpoints
 * were called and with which fields.
 */
using System.Linq;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Asking friends for coins and answering their requests, from Rome's ask-for-coins button, signed in to the Facebook stand-in.
public class AskForCoinsTests : CityTest
{
	/// <summary>
	/// Runs after CityTest's constructor has reset the city's statics and registered the scenes,
	/// which load needs, so every test here starts with Rome already up.
	/// </summary>
	public AskForCoinsTests()
	{
		load();
	}

	static T tile<T>() where T : Component
	{
		// Inactive copies of a tile type may exist; Single throws unless exactly one is active in
		// the hierarchy, so a second active tile fails the test.
		return Object.FindObjectsOfType<T>().Single(t => t.gameObject.activeInHierarchy);
	}

	static void openFriends()
	{
		tap(GameObject.Find("CityMenu/AskForCoinsButton"));
		// Exactly two active friend rows means the list has been filled; the extra second lets it
		// settle before anything is tapped.
		Assert.True(EngineLoop.RunUntil(() => Object.FindObjectsOfType<AskForCoinsInvitableFriendItem>().Count(t => t.gameObject.activeInHierarchy) == 2, 5));
		EngineLoop.Run(1);
	}

	// Ben's request tile opens the send popup.
	static AskForCoinsSendScript openRequest()
	{
		openFriends();
		tap(tile<AskForCoinsRequestButton>().gameObject);
		// The popup counts as ready only once it is in PopupsManager's list and its Content child
		// exists.
		Assert.True(EngineLoop.RunUntil(() => opened("AskForCoinsSend") && GameObject.Find("AskForCoinsSend/Content") != null, 5));
		EngineLoop.Run(1);
		return Object.FindObjectOfType<AskForCoinsSendScript>();
	}

	static TextPopupScript confirmSend(AskForCoinsSendScript send)
	{
		tap(send.GetComponentInChildren<AskForCoinsSendYesButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TextPopup/Content") != null, 5));
		// A short run after Content appears, before the caller reads and taps the text popup.
		EngineLoop.Run(0.2f);
		return Object.FindObjectOfType<TextPopupScript>();
	}

	[Fact]
	public void FriendsListNeedsFacebookAndClosesWhenLoginIsRefused()
	{
		// With login refused and the session logged out, the AskForCoins scene still loads but
		// closes again: no script instance, no popup and no friends request are left.
		FB.RefuseLogIn = true;
		FB.LogOut();
		bool shown = false;
		// The handler ORs in each loaded scene's name, so a scene that loads and unloads again
		// within the 2 seconds is still counted as shown.
		SceneManager.sceneLoaded += (scene, mode) => shown |= scene.name == "AskForCoins";
		tap(GameObject.Find("CityMenu/AskForCoinsButton"));
		EngineLoop.Run(2);
		Assert.True(shown);
		Assert.Null(Object.FindObjectOfType<AskForCoinsScript>());
		Assert.Empty(PopupsManager.Instance.Popups);
		Assert.Equal(0, asked("get_call_friends.php"));
	}

	[Fact]
	public void AskingAFriendSendsTheAppRequestAndStoresIt()
	{
		openFriends();
		// The friends request sends both friend ids joined by a comma in its "f" field.
		Assert.Equal("10001,10002", Server.Requests.Last(r => r.Endpoint == "get_call_friends.php").Fields["f"]);
		tap(tile<AskForCoinsFriendButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => opened("AskForCoinsConfirm") && GameObject.Find("AskForCoinsConfirm/Content") != null, 5));
		EngineLoop.Run(1);
		var confirm = Object.FindObjectOfType<AskForCoinsConfirmScript>();
		Assert.Equal("Anna Smith has 250 coins", confirm.UserInfoText.text);
		// The slider's maximum follows the friend's coin count from the info text, 250 here.
		Assert.Equal(250, confirm.Slider.MaxValue);

		tap(confirm.GetComponentInChildren<AskForCoinsConfirmYesButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsConfirm"), 5));
		// Single also checks that exactly one sent_requests call was made.
		Assert.Equal("10001", Server.Requests.Single(r => r.Endpoint == "sent_requests.php").Fields["t"]);
	}

	[Fact]
	public void SendingCoinsSendsThemAndAcceptsTheRequest()
	{
		var send = openRequest();
		// The requested 100 sets the slider's maximum, while Ben's own 40 coins only appear in the
		// info text.
		Assert.Equal(100, send.Slider.MaxValue);
		Assert.Equal("\"Can you send me 100 coins?\"", send.MessageText.text);
		Assert.Equal("Ben Jones has 40 coins", send.UserInfoText.text);

		// Dragging the knob to the right end picks the whole amount.
		var camera = CameraHandler.Instance(send.gameObject).OrthographicTopCamera.GetComponent<Camera>();
		// The knob's world position goes through the top orthographic camera to screen pixels;
		// pressing there, moving 800 pixels right and releasing over three steps drags past the
		// end, so the value stops at the maximum, 100.
		Vector3 knob = camera.WorldToScreenPoint(send.Slider.SliderButton.transform.position);
		Input.SetMouse(knob, true);
		EngineLoop.Step();
		Input.SetMouse(knob + new Vector3(800, 0, 0), true);
		EngineLoop.Step();
		Input.SetMouse(knob + new Vector3(800, 0, 0), false);
		EngineLoop.Run(0.2f);
		Assert.Equal(100, send.Slider.SliderValue);

		var popup = confirmSend(send);
		Assert.Equal("Send 100 coins to Ben Jones?", popup.MessageText.text);
		tap(popup.YesButtonText.GetComponentInParent<TextPopupYesButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsSend"), 5));
		// accept_request gets the request id in "r" and the chosen amount in "a".
		var accept = Server.Requests.Single(r => r.Endpoint == "accept_request.php");
		Assert.Equal(new[] { "7", "100" }, new[] { accept.Fields["r"], accept.Fields["a"] });
	}

	[Fact]
	public void SendingCalledOffClosesThePopup()
	{
		var popup = confirmSend(openRequest());
		tap(popup.NoButtonText.GetComponentInParent<TextPopupNoButton>().gameObject);
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsSend"), 5));
		// Saying no on the confirmation closes the send popup too, yet no accept_request is
		// posted.
		Assert.Equal(0, asked("accept_request.php"));
	}

	[Fact]
	public void DecliningARequestTellsTheServerAndCloses()
	{
		// The decline button is looked up by its path under the send popup's own transform.
		tap(openRequest().transform.Find("Content/DeclineButton").gameObject);
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsSend"), 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "decline_request.php" && r.Fields["r"] == "7");
	}
}
