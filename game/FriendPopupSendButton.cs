/*
 * Sends the coin amount chosen on the friend popup's slider to that friend through the server,
 * then locks the controls, shows a localized confirmation and cross-fades the send and sent
 * visuals.
 */
using System;
using System.Collections;
using UnityEngine;
using System.Collections.Generic;
using MiniJSON;

public class FriendPopupSendButton : MonoBehaviour {
	public AlphaScript SendAlpha;
	public AlphaScript SentAlpha;
	public TMPro.TextMeshPro SentText;
	public BoxCollider2D SliderButton;
	public FriendPopupScript FriendPopup;

	private bool clicked = false;

	private void Clicked() {
		// Ignores clicks while a request is still pending.
		if (clicked) {
			return;
		}
		
		// A zero slider value sends nothing.
		if (FriendPopup.Slider.GetValue() > 0) {
			clicked = true;
			
			Dictionary <string, string> parameters = new Dictionary<string, string> ();
			parameters.Add ("f", FriendPopup.FacebookId);
			parameters.Add ("c", FriendPopup.Slider.GetValue () + string.Empty);
			
			WwwManager.DoPost (WwwManager.API_URL + "send_coins.php", parameters, delegate(string results) {
				if (results != null) {
					IDictionary json = (IDictionary)Json.Deserialize (results);
					// A response holding a success key counts as a completed send; the collider,
					// animator and slider button are then disabled so no further sends happen.
					if (json.Contains ("success")) {
						GetComponent <BoxCollider2D> ().enabled = false;
						GetComponent <Animator> ().enabled = false;
						SliderButton.enabled = false;
						SentText.text = I2.Loc.ScriptLocalization.Get ("Friend popup/FRIEND_POPUP_SENT_TEXT").Replace ("[0]", FriendPopup.Slider.GetValue () + string.Empty).Replace ("[1]", FriendPopup.FriendName + string.Empty);
						SendAlpha.Animate (1, 0, 1);
						SentAlpha.Animate (0, 1, 2);
						
						if (CurrencyManager.Instance != null) {
							CurrencyManager.Instance.Refresh ();
						}
					}
				}
				
				// Cleared whatever the outcome, so another click can send again while the controls
				// are still enabled.
				clicked = false;
			});
		}
	}
}
