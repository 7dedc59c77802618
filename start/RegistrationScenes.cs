using System.Linq;
using UnityEngine;

// The registration screen's buttons in SplashScene, the TextPopup scene and the SimplePopup prefab, wired as the editor would.
public static class RegistrationScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("TextPopup", TextPopup);
		EngineLoop.RegisterResource("GlobalResources/All/SimplePopup", SimplePopupPrefab);
	}

	// "Buttons" (hidden until GoToRegistration): quick start, Facebook, the login view and the restore view, which
	// stands off screen to the right until the Animator slides it in (RegistrationViewSlide).
	public static RegistrationButtonsController Buttons(StartupScript startup)
	{
		var registration = startup.registrationObject.GetComponent<RegistrationScript>();
		var buttons = Scenes.Child(startup.registrationObject, "Buttons", false);
		buttons.AddComponent<Animator>();
		var controller = buttons.AddComponent<RegistrationButtonsController>();
		controller.StartUpController = startup;
		Button(buttons, "QuickstartButton", 0, -2.5f).AddComponent<RegistrationQuickstartButtonScript>().registration = registration;
		Button(buttons, "FacebookButton", 0, -3.5f).AddComponent<RegistrationFacebookButtonScript>().registration = registration;

		var login = Scenes.Child(buttons, "LoginView");
		var loginButton = Button(login, "LoginButton", 0, 0.5f).AddComponent<StartScreenLoginButton>();
		loginButton.Controller = controller;
		loginButton.EmailInputField = Field(login, "EmailField", 2.5f, false);
		loginButton.PasswordInputField = Field(login, "PasswordField", 1.5f, true);
		Button(login, "RestoreAccountButton", 0, -0.5f).AddComponent<RestoreAccountButton>().ButtonsController = controller;

		var restore = Scenes.Child(buttons, "RestoreView");
		restore.transform.localPosition = new Vector3(6, 0, 0);
		var send = Button(restore, "SendPasswordButton", 0, 1.5f).AddComponent<StartScreenSendPasswordButton>();
		send.Controller = controller;
		send.InputField = Field(restore, "EmailField", 2.5f, false);
		Button(restore, "BackButton", 0, 0.5f).AddComponent<StartScreenBackButton>().ButtonsController = controller;
		var slide = buttons.AddComponent<RegistrationViewSlide>();
		slide.Login = login.transform;
		slide.Restore = restore.transform;
		return controller;
	}

	static GameObject Button(GameObject parent, string name, float x, float y)
	{
		var go = Scenes.Child(parent, name);
		go.transform.localPosition = new Vector3(x, y, 0);
		go.AddComponent<SpriteRenderer>();
		go.AddComponent<BoxCollider2D>().size = new Vector2(3, 0.8f);
		return go;
	}

	static RestoreInputField Field(GameObject parent, string name, float y, bool password)
	{
		var field = Button(parent, name, 0, y).AddComponent<RestoreInputField>();
		field.tmp = CityScenes.Text(field.gameObject, "Text");
		field.Password = password;
		field.KeybordType = password ? TouchScreenKeyboardType.Default : TouchScreenKeyboardType.EmailAddress;
		field.ErrorBackground = Scenes.Child(field.gameObject, "ErrorBackground");
		field.ErrorBackground.AddComponent<SpriteRenderer>();
		return field;
	}

	// Root "TextPopup": TextPopupScript with its hidden content (title, message, one OK or Yes/No buttons).
	static void TextPopup()
	{
		var root = Scenes.Root("TextPopup");
		var popup = root.AddComponent<TextPopupScript>();
		popup.Content = Scenes.Child(root, "Content", false);
		popup.Content.AddComponent<Animator>();
		popup.TitleText = CityScenes.Text(popup.Content, "Title");
		popup.MessageText = CityScenes.Text(popup.Content, "Message");
		popup.OneButtonsContainer = Scenes.Child(popup.Content, "OneButton");
		var ok = Button(popup.OneButtonsContainer, "OkButton", 0, -1.5f);
		ok.AddComponent<TextPopupYesButton>().TextPopupScript = popup;
		popup.OkButtonText = CityScenes.Text(ok, "Text");
		popup.TwoButtonsContainer = Scenes.Child(popup.Content, "TwoButtons");
		var yes = Button(popup.TwoButtonsContainer, "YesButton", -1, -1.5f);
		yes.AddComponent<TextPopupYesButton>().TextPopupScript = popup;
		popup.YesButtonText = CityScenes.Text(yes, "Text");
		var no = Button(popup.TwoButtonsContainer, "NoButton", 1, -1.5f);
		no.AddComponent<TextPopupNoButton>().TextPopupScript = popup;
		popup.NoButtonText = CityScenes.Text(no, "Text");
		root.SetActive(true);
	}

	// The server-error popup WwwManager shows: title, text and a button that hides it.
	static Object SimplePopupPrefab()
	{
		var go = new GameObject("SimplePopup");
		go.transform.position = new Vector3(0, 0, -7);
		var handler = go.AddComponent<SimplePopupHandler>();
		handler.titleTextMesh = CityScenes.Text(go, "Title").gameObject;
		handler.textTextMesh = CityScenes.Text(go, "Text").gameObject;
		var button = Button(go, "Button", 0, -1.5f);
		button.AddComponent<SetInactiveOnClick>().objectToSetInactive = go;
		handler.buttonTextMesh = CityScenes.Text(button, "Text").gameObject;
		return go;
	}
}

// The host's part of the registration Animator's clips: the last SwitchTo trigger puts the restore view, or the login
// view, on screen and the other one off it.
public class RegistrationViewSlide : MonoBehaviour
{
	public Transform Login;
	public Transform Restore;

	void Update()
	{
		bool restore = GetComponent<Animator>().Triggers.LastOrDefault(t => t.StartsWith("SwitchTo")) == "SwitchToRestoreView";
		Login.localPosition = new Vector3(restore ? -6 : 0, 0, 0);
		Restore.localPosition = new Vector3(restore ? 0 : 6, 0, 0);
	}
}
