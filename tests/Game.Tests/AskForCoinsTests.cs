using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// Asking friends for coins and answering their requests, from Rome, with the Facebook stand-in never logged in.
public class AskForCoinsTests : CityTest
{
	public AskForCoinsTests()
	{
		FacebookMethods.ReadSessionOpen = FacebookMethods.PublishSessionOpen = false;
		load();
	}

	static void click(Component button)
	{
		button.SendMessage("Clicked");
		EngineLoop.Run(0.2f);
	}

	static T open<T>(string popup) where T : MonoBehaviour
	{
		PopupsManager.Instance.ShowPopup(popup);
		Assert.True(EngineLoop.RunUntil(() => opened(popup) && GameObject.Find(popup + "/Content") != null, 5));
		EngineLoop.Run(1);
		return GameObject.Find(popup).GetComponent<T>();
	}

	// The request tile's click (AskForCoinsScript.Respond) puts these and opens the send popup.
	static AskForCoinsSendScript openRequest()
	{
		ParameterPassing.PutParameter("AskForCoins_ObjectId", "555000");
		ParameterPassing.PutParameter("AskForCoins_FacebookId", "10002");
		ParameterPassing.PutParameter("AskForCoins_Name", "Ben Jones");
		ParameterPassing.PutParameter("AskForCoins_RequestedCoins", "100");
		ParameterPassing.PutParameter("AskForCoins_FBRequestId", "900007");
		ParameterPassing.PutParameter("AskForCoins_RequestId", "7");
		ParameterPassing.PutParameter("AskForCoins_UserCoins", "40");
		return open<AskForCoinsSendScript>("AskForCoinsSend");
	}

	static TextPopupScript confirmSend(AskForCoinsSendScript send)
	{
		click(send.GetComponentInChildren<AskForCoinsSendYesButton>());
		Assert.True(EngineLoop.RunUntil(() => GameObject.Find("TextPopup/Content") != null, 5));
		EngineLoop.Run(0.2f);
		return Object.FindObjectOfType<TextPopupScript>();
	}

	[Fact]
	public void FriendsListNeedsFacebookAndClosesWhenLoginIsCancelled()
	{
		PopupsManager.Instance.ShowPopup("AskForCoins");
		Assert.True(EngineLoop.RunUntil(() => SceneManager.GetSceneByName("AskForCoins").isLoaded, 5));
		EngineLoop.Run(1);
		Assert.Null(Object.FindObjectOfType<AskForCoinsScript>());
		Assert.Empty(PopupsManager.Instance.Popups);
		Assert.False(PopupsManager.Instance.backgroundVisible);
		Assert.Equal(0, asked("save_facebook_user.php"));
		Assert.Equal(0, asked("get_call_friends.php"));
	}

	[Fact]
	public void AskingAFriendClosesWithoutRequestWhenPublishLoginIsCancelled()
	{
		// The friend tile's click (AskForCoinsScript.Ask) puts these and opens the ask popup.
		ParameterPassing.PutParameter("AskForCoins_ObjectId", "555000");
		ParameterPassing.PutParameter("AskForCoins_FacebookId", "10001");
		ParameterPassing.PutParameter("AskForCoins_Name", "Anna Smith");
		ParameterPassing.PutParameter("AskForCoins_UserCoins", "2500");
		var confirm = open<AskForCoinsConfirmScript>("AskForCoinsConfirm");
		Assert.Equal("Anna Smith:", confirm.NameText.text);
		Assert.Equal("Anna Smith has 2500 coins", confirm.UserInfoText.text);
		Assert.Equal(1000, confirm.Slider.MaxValue);

		click(confirm.GetComponentInChildren<AskForCoinsConfirmYesButton>());
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsConfirm"), 5));
		Assert.Equal(0, asked("sent_requests.php"));
	}

	[Fact]
	public void SendingCoinsIsConfirmedThenStaysOpenWhenPublishLoginIsCancelled()
	{
		var send = openRequest();
		Assert.Equal(100, send.Slider.MaxValue);
		Assert.Equal("\"Can you send me 100 coins?\"", send.MessageText.text);
		Assert.Equal("Ben Jones has 40 coins", send.UserInfoText.text);

		// Dragging the knob to the right end picks the whole amount.
		var camera = CameraHandler.Instance(send.gameObject).OrthographicTopCamera.GetComponent<Camera>();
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
		int refreshes = asked("get_user_currency.php");
		click(popup.YesButtonText.GetComponentInParent<TextPopupYesButton>());
		Assert.True(EngineLoop.RunUntil(() => asked("get_user_currency.php") > refreshes, 5));
		EngineLoop.Run(1);
		Assert.True(opened("AskForCoinsSend"));
		Assert.Equal(0, asked("accept_request.php"));
	}

	[Fact]
	public void SendingCalledOffClosesThePopup()
	{
		var popup = confirmSend(openRequest());
		click(popup.NoButtonText.GetComponentInParent<TextPopupNoButton>());
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsSend"), 5));
		Assert.Equal(0, asked("accept_request.php"));
	}

	[Fact]
	public void DecliningARequestTellsTheServerAndCloses()
	{
		// No decline button class is among the sources; the editor's button calls HangUp.
		openRequest().HangUp();
		Assert.True(EngineLoop.RunUntil(() => !opened("AskForCoinsSend"), 5));
		Assert.Contains(Server.Requests, r => r.Endpoint == "decline_request.php" && r.Fields["r"] == "7");
	}
}
