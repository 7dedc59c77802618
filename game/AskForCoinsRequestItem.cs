/*
 * Displays one incoming coin request row, refreshes its texts each frame, and hands the request to
 * AskForCoinsScript.Respond when clicked.
 */
using System;
using I2.Loc;
using UnityEngine;

public class AskForCoinsRequestItem : MonoBehaviour
{
	public AskForCoinsScript AskForCoins;
	public TMPro.TextMeshPro NameText;
	public TMPro.TextMeshPro DetailsText;
	public ProfileImageScript ProfileImage;
	private AskForCoinsRequest request;

	public void Start()
	{
		// Needs SetRequest to have run first, since it reads the stored request.
		ProfileImage.LoadImage(FacebookMethods.GetPictureURL(request.FromFacebookId, 256, 256, "square"));
	}

	public void SetRequest(AskForCoinsRequest r)
	{
		request = r;
	}

	public void Update()
	{
		if (!NameText.text.Equals(request.FromName)) {
			NameText.text = request.FromName;
		}
		// Built each frame; for example, 50 requested gives "50 coins".
		string detailsText = request.RequestedCoins + " coins";
		if (!DetailsText.text.Equals(detailsText)) {
			DetailsText.text = detailsText;
		}
	}

	public void Clicked()
	{
		AskForCoins.Respond(request);
	}
}
