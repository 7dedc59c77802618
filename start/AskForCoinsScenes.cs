/*
 * Builds the three ask-for-coins popups in code: the friends list, the ask confirmation and the
 * send reply. Each builder makes a popup root with Scenes.Popup, adds its script, puts the parts
 * under a Content child, wires each button to the script or tile it acts on, and then activates
 * the root. Profile gives every tile and popup the same picture-and-frame pair, and List gives
 * both rows of the main popup the same setup.
 */
using UnityEngine;

// The ask-friends-for-coins popup (friends, invitable friends and requests) and its ask and send popups, wired as the editor would.
public static class AskForCoinsScenes
{
	public static void Register()
	{
		EngineLoop.RegisterScene("AskForCoins", AskForCoins);
		EngineLoop.RegisterScene("AskForCoinsConfirm", Confirm);
		EngineLoop.RegisterScene("AskForCoinsSend", Send);
	}

	static ProfileImageScript Profile(GameObject parent)
	{
		var image = Scenes.Child(parent, "ProfileImage").AddComponent<ProfileImageScript>();
		// Picture holds the photo and Frame serves as MeasureImage, which is given a sprite of its
		// own.
		image.Image = Scenes.Child(image.gameObject, "Picture").AddComponent<SpriteRenderer>();
		image.MeasureImage = Scenes.Child(image.gameObject, "Frame").AddComponent<SpriteRenderer>();
		image.MeasureImage.sprite = new Sprite();
		return image;
	}

	// A list that scrolls sideways once it is longer than the screen, faded out while a popup is in front.
	static GameObject List(GameObject parent, string name, float y)
	{
		var list = Scenes.Child(parent, name);
		list.transform.localPosition = new Vector3(0, y, -1);
		list.AddComponent<AlphaScript>();
		var scroll = list.AddComponent<ListScrollScript>();
		scroll.Horizontal = true;
		// Scrolling starts disabled, so until it is enabled the list stays where it was placed.
		scroll.enabled = false;
		return list;
	}

	// Root "AskForCoins": the home and others tabs, the requests-and-friends row (request and friend tile templates) and the
	// invitable friends row.
	public static void AskForCoins()
	{
		var root = Scenes.Popup("AskForCoins");
		var ask = root.AddComponent<AskForCoinsScript>();
		ask.Content = Scenes.Child(root, "Content", false);
		JobScenes.Button<AskForCoinsHomeButton>(ask.Content, "HomeButton", new Vector3(-2, 4, -1));
		JobScenes.Button<AskForCoinsOthersButton>(ask.Content, "OthersButton", new Vector3(2, 4, -1));

		// Requests and friends share the Friends row at y 1.5 and its scroll script, while
		// invitable friends have their own row at y -2.5.
		ask.FriendContainer = List(ask.Content, "Friends", 1.5f);
		ask.AskScrollScript = ask.FriendContainer.GetComponent<ListScrollScript>();
		// Each template points back to the popup script, and its button points to the template, so
		// a tapped button can reach both its entry and the popup.
		var request = Scenes.Child(ask.FriendContainer, "RequestTemplate", false).AddComponent<AskForCoinsRequestItem>();
		request.transform.localPosition = new Vector3(-2, 0, 0);
		request.AskForCoins = ask;
		request.NameText = CityScenes.Text(request.gameObject, "Name");
		request.DetailsText = CityScenes.Text(request.gameObject, "Details");
		request.ProfileImage = Profile(request.gameObject);
		JobScenes.Button<AskForCoinsRequestButton>(request.gameObject, "Button", new Vector3(0, -1, -1)).Request = request;
		ask.RequestTemplate = request.gameObject;

		var friend = Scenes.Child(ask.FriendContainer, "FriendTemplate", false).AddComponent<AskForCoinsFriendItem>();
		friend.transform.localPosition = new Vector3(-2, 0, 0);
		friend.AskForCoins = ask;
		friend.NameText = CityScenes.Text(friend.gameObject, "Name");
		friend.DetailsText = CityScenes.Text(friend.gameObject, "Details");
		friend.ProfileImage = Profile(friend.gameObject);
		friend.BackpackImage = CityScenes.Image(Scenes.Child(friend.gameObject, "Backpack"));
		var askButton = JobScenes.Button<AskForCoinsFriendButton>(friend.gameObject, "AskButton", new Vector3(0, -1, -1));
		askButton.Friend = friend;
		// The friend tile keeps references to both the ask button and the WaitingButton.
		friend.AskFriendButton = askButton.gameObject;
		friend.WaitingFriendButton = Scenes.Child(friend.gameObject, "WaitingButton", false);
		ask.FriendTemplate = friend.gameObject;

		ask.InvitableFriendsContainer = List(ask.Content, "InvitableFriends", -2.5f);
		ask.InviteScrollScript = ask.InvitableFriendsContainer.GetComponent<ListScrollScript>();
		var invitable = Scenes.Child(ask.InvitableFriendsContainer, "InvitableFriendTemplate", false).AddComponent<AskForCoinsInvitableFriendItem>();
		invitable.transform.localPosition = new Vector3(-2, 0, 0);
		invitable.AskForCoins = ask;
		invitable.NameText = CityScenes.Text(invitable.gameObject, "Name");
		invitable.ProfileImage = Profile(invitable.gameObject);
		JobScenes.Button<AskForCoinsInvitableFriendButton>(invitable.gameObject, "InviteButton", new Vector3(0, -1, -1)).Friend = invitable;
		ask.InvitableFriendTemplate = invitable.gameObject;
		root.SetActive(true);
	}

	// Root "AskForCoinsConfirm": the friend's picture, name and coins, the amount slider and the yes button.
	public static void Confirm()
	{
		var root = Scenes.Popup("AskForCoinsConfirm");
		var confirm = root.AddComponent<AskForCoinsConfirmScript>();
		confirm.Content = Scenes.Child(root, "Content", false);
		confirm.NameText = CityScenes.Text(confirm.Content, "Name");
		confirm.UserInfoText = CityScenes.Text(confirm.Content, "UserInfo");
		confirm.ProfileImage = Profile(confirm.Content);
		confirm.Slider = CityScenes.Slider(Scenes.Child(confirm.Content, "Slider"), -1);
		// The yes button is wired to the confirm script.
		JobScenes.Button<AskForCoinsConfirmYesButton>(confirm.Content, "YesButton", new Vector3(0, -3, -1)).Confirm = confirm;
		root.SetActive(true);
	}

	// Root "AskForCoinsSend": the asking friend's picture, name, message and coins, the amount slider, the send button
	// and the decline button (HangUp).
	public static void Send()
	{
		var root = Scenes.Popup("AskForCoinsSend");
		var send = root.AddComponent<AskForCoinsSendScript>();
		send.Content = Scenes.Child(root, "Content", false);
		send.NameText = CityScenes.Text(send.Content, "Name");
		send.MessageText = CityScenes.Text(send.Content, "Message");
		send.UserInfoText = CityScenes.Text(send.Content, "UserInfo");
		send.ProfileImage = Profile(send.Content);
		send.Slider = CityScenes.Slider(Scenes.Child(send.Content, "Slider"), -1);
		JobScenes.Button<AskForCoinsSendYesButton>(send.Content, "SendButton", new Vector3(-1, -3, -1)).Send = send;
		// Decline is a plain CityScenes button that MethodButton ties to the root and its HangUp
		// method.
		MethodButton.Add(CityScenes.Button(send.Content, "DeclineButton", new Vector3(1, -3, -1)), root, "HangUp");
		root.SetActive(true);
	}
}
