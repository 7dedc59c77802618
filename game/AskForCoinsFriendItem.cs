/*
 * Displays one friend row in the ask-for-coins list. SetFriend stores the friend, starts the
 * backpack image and shows one of the two buttons. Start then loads the profile picture, Update
 * keeps both texts current, and a click asks through AskForCoinsScript unless the friend is
 * pending.
 */
using System;
using I2.Loc;
using UnityEngine;

public class AskForCoinsFriendItem : MonoBehaviour
{
	public AskForCoinsScript AskForCoins;
	public TMPro.TextMeshPro NameText;
	public TMPro.TextMeshPro DetailsText;
	public ProfileImageScript ProfileImage;
	public AsyncImageScript BackpackImage;
	public GameObject AskFriendButton;
	public GameObject WaitingFriendButton;

	private AskForCoinsFriend friend;
	private string locationText;

	public void Start()
	{
		// Reads the friend stored by SetFriend, so SetFriend must run before this object's first
		// frame.
		ProfileImage.LoadImage(FacebookMethods.GetPictureURL(friend.FacebookId, 512, 512, "square"));
	}

	public void SetFriend(AskForCoinsFriend f)
	{
		friend = f;
		BackpackImage.LoadImage(f.BackpackImageUrl);

		WaitingFriendButton.SetActive(false);
		AskFriendButton.SetActive(false);

		if (f.Pending) {
			WaitingFriendButton.SetActive(true);
		} else {
			AskFriendButton.SetActive(true);
		}

		locationText = ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_FRIEND_LOCATION").Replace("[0]", f.Location);
	}

	public void Update()
	{
		// Text is written only when it differs, so unchanged frames leave the text components
		// alone.
		if (!NameText.text.Equals(friend.Name)) {
			NameText.text = friend.Name;
		}
		if (!DetailsText.text.Equals(locationText)) {
			DetailsText.text = locationText;
		}
	}

	public void Clicked()
	{
		if (friend.Pending) {
			return;
		}

		AskForCoins.Ask(friend);
	}
}
