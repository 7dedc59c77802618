/*
 * Shows one Facebook friend who can be invited, and sends that friend a Facebook app request when
 * clicked.
 */
using Facebook.Unity;
using Prime31;
using System.Collections.Generic;
using UnityEngine;

public class AskForCoinsInvitableFriendItem : MonoBehaviour
{
	public AskForCoinsScript AskForCoins;
	public TMPro.TextMeshPro NameText;
	public ProfileImageScript ProfileImage;

	private FacebookFriend friend;
	private string locationText;

	private void Start()
	{
		// Silhouette pictures are not loaded, so the row keeps whatever image it already shows.
		if (!friend.ImageIsSilhouette) {
			ProfileImage.LoadImage(friend.ImageUrl);
		}
	}

	public void SetFriend(FacebookFriend f)
	{
		friend = f;
	}

	public void Update()
	{
		if (!NameText.text.Equals(friend.Name)) {
			NameText.text = friend.Name;
		}
	}

	public void Clicked()
	{
		string message = "Travel around the world with me in Backpacker.";

		// The single id is passed as the request's recipient.
		List<string> recipients = new List<string>();
		recipients.Add(friend.InviteableId);

		// Every argument after the recipients is null or empty, so no callback observes the
		// request's result.
		FB.AppRequest(
			message,
			recipients,
			null,
			null,
			null,
			string.Empty,
			string.Empty,
			null);
	}
}
