/*
 * A click stores the popup's friend id and a current-location flag as parameters, resets
 * Passport.ForceCityId to 0, and opens the Passport popup.
 */
using UnityEngine;
using MiniJSON;
using SWS;
using BestHTTP;

public class FriendPopupPassportButton : MonoBehaviour
{
	public FriendPopupScript FriendPopup;

	/// <summary>
	/// Clicked this instance.
	/// </summary>
	void Clicked()
	{
		ParameterPassing.PutParameter("force_current_location", "1");
		ParameterPassing.PutParameter("friend_id", this.FriendPopup.FacebookId);
		Passport.ForceCityId = 0;
		PopupsManager.Instance.ShowAssetBundlePopup("Passport", true, true);
	}
}
