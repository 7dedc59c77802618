/*
 * Confirms asking a friend for coins. Start reads the friend's id, name and coin count from the
 * parameter bundle, fills the texts, caps the slider and loads the picture. Confirm chains a
 * publish login, the friend request and storing that request, and closes the popup at the end of
 * each path, whether or not a step succeeds.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class AskForCoinsConfirmScript : MonoBehaviour {
	public string ObjectId;
	public string FacebookId;
	public string Name;
	public long UserCoins;

	public TMPro.TextMeshPro NameText;
	public TMPro.TextMeshPro UserInfoText;
	public SliderScript Slider;
	public GameObject Content;
	public ProfileImageScript ProfileImage;

	void Start()
	{
		if(!Facebook.Unity.FB.IsInitialized)
		{
			Facebook.Unity.FB.Init(delegate
			{
				return;
			});
		}

		Dictionary<string, string> data = ParameterPassing.GetParameterBundle();

		if(data != null)
		{
			if(data.ContainsKey("AskForCoins_ObjectId"))
			{
				ObjectId = data["AskForCoins_ObjectId"];
			}
			if(data.ContainsKey("AskForCoins_FacebookId"))
			{
				FacebookId = data["AskForCoins_FacebookId"];
			}
			if(data.ContainsKey("AskForCoins_Name"))
			{
				Name = data["AskForCoins_Name"];
			}
			if(data.ContainsKey("AskForCoins_UserCoins"))
			{
				// A value that does not parse sets UserCoins to 0.
				long.TryParse(data["AskForCoins_UserCoins"], out UserCoins);
			}
		}

		NameText.text = Name + ":";
		UserInfoText.text = I2.Loc.ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_USER_INFO").Replace("[0]", Name+string.Empty).Replace("[1]", UserCoins+string.Empty);

		Content.SetActive(true);

		// The slider maximum is the friend's coins capped at 1000: 2500 gives 1000, 300 gives 300.
		Slider.SetMaxValue(UserCoins > 1000 ? 1000 : UserCoins);
		ProfileImage.LoadImage(FacebookMethods.GetPictureURL(FacebookId, 256, 256, "square"));
	}

	public void Confirm()
	{
		// Read before the login, so later slider changes don't alter the requested amount.
		long amount = Slider.SliderValue;
		FacebookMethods.LoginPublish( (success) => {
			if(success)
			{
				Backpacker.AskForCoinsFromFriend(I2.Loc.ScriptLocalization.Get("Ask for coins/ASK_FOR_COINS_MESSAGE").Replace("[0]", amount+string.Empty), ObjectId, FacebookId, (bool requestSuccess, string requestId, string to) => {
					print(requestSuccess);
					if(requestSuccess)
					{
						Prime31.FlurryAnalytics.logEvent("Asked for coins from friend", false);

						Backpacker.StoreRequests(requestId, to, amount, (bool storeSuccess) => {
							GetComponent<Popup>().Close();
						});
					}
					else
					{
						GetComponent<Popup>().Close();
					}
				});
			}
			else
			{
				GetComponent<Popup>().Close();
			}
		});
	}
}
