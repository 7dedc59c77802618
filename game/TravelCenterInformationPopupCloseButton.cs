/*
 * Forwards a click to the linked information popup, which slides it closed.
 */
using UnityEngine;

public class TravelCenterInformationPopupCloseButton : MonoBehaviour
{
	public TravelCenterInformationPopupScript Popup;

	public void Clicked()
	{
		Popup.ClosePopup();
	}
}
