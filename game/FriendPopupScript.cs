/*
 * Shows a friend's name, location, star progress and picture, and sets up a coin slider. Show
 * stores the friend id and opens the popup scene. Awake takes that id from the parameter bundle,
 * or destroys the popup if it is missing, and Start then posts it and fills every field from the
 * reply. The content stays hidden until the reply succeeds, and a null reply or one without
 * "success" destroys the popup.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using SWS;
using BestHTTP;

/// <summary>
/// Friend popup script.
/// </summary>
public class FriendPopupScript : MonoBehaviour
{
	/// <summary>
	/// The content.
	/// </summary>
	public GameObject Content;
	
	/// <summary>
	/// The friend image.
	/// </summary>
	public AsyncImageScript FriendImage;
	
	/// <summary>
	/// The name of the friend.
	/// </summary>
	public TMPro.TextMeshPro FriendNameText;
	
	/// <summary>
	/// The friend location.
	/// </summary>
	public TMPro.TextMeshPro FriendLocationText;

	public TMPro.TextMeshPro HelpTitle;
	public TMPro.TextMeshPro HelpText;
	public TMPro.TextMeshPro StarsText;
	public TMPro.TextMeshPro PassportText;
	public TMPro.TextMeshPro AmountText;
	public PassportStarProgressBar ProgressBar;
	public GameObject ProgressBarGreen;

	/// <summary>
	/// The facebook identifier.
	/// </summary>
	public string FacebookId;
	
	/// <summary>
	/// The name of the friend.
	/// </summary>
	public string FriendName;

	public static void Show(string friendId, Vector3 startPosition)
	{
		// Awake reads this same "friend_id" key, so it must be stored before the popup opens.
		ParameterPassing.PutParameter("friend_id", friendId);
		PopupsManager.Instance.ShowPopup("FriendPopupScene", startPosition, true, true);
	}

	public SliderScript Slider;
	private float lastSliderValue = -1;

	/// <summary>
	/// Awake this instance.
	/// </summary>
	private void Awake()
	{
		// Content stays hidden until Start's request fills it in.
		Content.SetActive(false);
		
		var parameters = ParameterPassing.GetParameterBundle();
		if (!parameters.ContainsKey("friend_id"))
		{
			Destroy(this.gameObject);
			return;
		}
		
		// Clearing the bundle keeps a later popup from reading a stale friend id.
		ParameterPassing.ClearParameters();
		
		FacebookId = parameters["friend_id"] + string.Empty;
	}

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start() 
	{		
		Dictionary<string, string> parameters = new Dictionary<string, string>();
		parameters.Add("f", FacebookId);
		
		WwwManager.DoPost(WwwManager.API_URL + "get_friend_info.php", parameters, delegate(string results) {
			
			if (results != null)
			{
				var jsonData = Json.Deserialize(results) as IDictionary;
				
				// Only the presence of "success" is checked here, not its value.
				if (jsonData.Contains("success"))
				{
					var data 				= jsonData["data"]         	  as IDictionary;
					var location_id 		= data["location_name"] 	  + string.Empty;
					var name				= data["name"]				  + string.Empty;
					// The first word of the full name serves as the friend's first name; "Ana
					// Silva" gives "Ana".
					var firstName           = name.Split(new char [] {' '});
					FriendName = firstName[0];
					
					this.FriendNameText.text = name;
					this.FriendLocationText.text = I2.Loc.ScriptLocalization.Get("Friend popup/FRIEND_POPUP_FRIEND_IN_CITY").Replace("[0]", name).Replace("[1]", location_id);
					this.HelpTitle.text = I2.Loc.ScriptLocalization.Get("Friend popup/FRIEND_POPUP_HELP_TITLE").Replace("[0]", firstName[0]);
					this.HelpText.text = I2.Loc.ScriptLocalization.Get("Friend popup/FRIEND_POPUP_HELP_TEXT").Replace("[0]", firstName[0]);

					var friendName = firstName[0];
					// An "s" is appended unless the name already ends in one, ignoring case, so
					// "Ana" becomes "Anas" and "James" stays "James".
					if (!friendName.ToLower().EndsWith("s"))
					{
						friendName += "s";
					}
					this.PassportText.text = I2.Loc.ScriptLocalization.Get("Friend popup/FRIEND_POPUP_LOOK_PASSPORT").Replace("[0]", friendName);

					var stars = int.Parse(data["stars"] + string.Empty);
					var maxStars = int.Parse(data["max_stars"] + string.Empty);

					StarsText.text = I2.Loc.ScriptLocalization.Get("Passport/PASSPORT_EARNED_STARS").Replace("[0]", stars + string.Empty).Replace("[1]", maxStars + string.Empty);

					// With zero stars, the green bar stays inactive and the capacity is not set; 3
					// of 12 stars gives a capacity of 0.25.
					if (stars > 0)
					{
						ProgressBarGreen.SetActive(true);
						this.ProgressBar.SetCapacity((float)stars/ (float)maxStars);
					}

					FriendImage.LoadImage(FacebookMethods.GetPictureURL(FacebookId, 500, 500), null);

					lastSliderValue    = -1;
					var playerCoins     = int.Parse(data["my_coins"] + string.Empty);
					// The slider's maximum is half the player's coins and it starts at half of
					// that; 90 coins gives a maximum of 45 and a start of 22, because the cast
					// truncates.
					Slider.MaxValue     = (int)Mathf.Round(playerCoins * .5f);
					int sendCoins       = (int) (Slider.MaxValue * .50f);
					AmountText.text     = sendCoins + string.Empty;
					Slider.SliderValue  = sendCoins;
					this.gameObject.GetComponent<Popup>().AllowShow = true;
					this.Content.SetActive(true);
				}
				else
				{
					Destroy(this.gameObject);
				}
			}
			else
			{
				Destroy(this.gameObject);
			}
			
		}, false);
	}
}
