/*
 * Runs the popup for answering one coin request. Start copies the request details from
 * ParameterPassing, caps the slider and fills the texts. Send asks for confirmation and then
 * accepts with the slider amount, while HangUp declines. The popup closes only when the accept or
 * decline reports success, or when the confirmation is refused.
 */
using System;
using I2.Loc;
using UnityEngine;

public class AskForCoinsSendScript : MonoBehaviour
{
	public string ObjectId;
	public string FacebookId;
	public string FBRequestId;
	public string Name;
	public long UserCoins;

	public long RequestId;
	public int RequestedCoins;

	public TMPro.TextMeshPro NameText;
	public TMPro.TextMeshPro MessageText;
	public TMPro.TextMeshPro UserInfoText;
	public SliderScript Slider;
	public GameObject Content;
	public ProfileImageScript ProfileImage;

	private void Start()
	{
		var parameters = ParameterPassing.GetParameterBundle();
		// Keys that are absent leave the field at its current value.
		if (parameters != null) {
			if (parameters.ContainsKey("AskForCoins_ObjectId")) {
				ObjectId = parameters["AskForCoins_ObjectId"];	
			}

			if (parameters.ContainsKey("AskForCoins_FacebookId")) {
				FacebookId = parameters["AskForCoins_FacebookId"];
			}

			if (parameters.ContainsKey("AskForCoins_FBRequestId")) {
				FBRequestId = parameters["AskForCoins_FBRequestId"];
			}

			if (parameters.ContainsKey("AskForCoins_Name")) {
				Name = parameters["AskForCoins_Name"];
			}

			if (parameters.ContainsKey("AskForCoins_RequestedCoins")) {
				// An unparsable number leaves 0.
				int.TryParse(parameters["AskForCoins_RequestedCoins"], out RequestedCoins);
			}

			if (parameters.ContainsKey("AskForCoins_RequestId")) {
				Int64.TryParse(parameters["AskForCoins_RequestId"], out RequestId);
			}

			if (parameters.ContainsKey("AskForCoins_UserCoins")) {
				Int64.TryParse(parameters["AskForCoins_UserCoins"], out UserCoins);
			}
		}

		// The slider cannot exceed the player's own coins: 500 requested with 200 owned gives a
		// maximum of 200.
		if (RequestedCoins > CurrencyManager.Coins) {
			Slider.SetMaxValue(CurrencyManager.Coins);
		} else {
			Slider.SetMaxValue(RequestedCoins);
		}

		NameText.text = Name + ":";
		MessageText.text = "\"" + ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_MESSAGE").Replace("[0]", RequestedCoins + string.Empty) + "\"";
		UserInfoText.text = ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_USER_INFO").Replace("[0]", Name + string.Empty).Replace("[1]", UserCoins + string.Empty);
		Content.SetActive(true);

		ProfileImage.LoadImage(FacebookMethods.GetPictureURL(FacebookId, 256, 256, "square"));
	}

	public void Send()
	{
		// The slider value fills the confirmation text, and on yes the slider is read again when
		// pressed, so that value is the amount accepted.
		TextPopupScript.Show(ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_CONFIRM_TITLE"), ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_CONFIRM_TEXT").Replace("[0]", Slider.SliderValue + string.Empty).Replace("[1]", Name), ScriptLocalization.Get("Common texts/COMMON_YES"), () => {
			AskForCoinsRequest.Accept(FBRequestId, FacebookId, RequestId, Slider.SliderValue, ObjectId, (success) => {
				// The coin balance refreshes after every accept outcome, success or not.
				if (CurrencyManager.Instance != null)
				{
					CurrencyManager.Instance.Refresh(false);
				}

				if (success) {
					GetComponent<Popup>().Close();
				}
			});
		}, ScriptLocalization.Get("Common texts/COMMON_NO"), () => {
			// Choosing no closes this popup without declining the request.
			GetComponent<Popup>().Close();
		});
	}

	public void HangUp()
	{
		// The popup stays open if declining fails.
		AskForCoinsRequest.Decline(FBRequestId, RequestId, (success) => {
			if (success) {
				GetComponent<Popup>().Close();
			}
		});
	}
}
