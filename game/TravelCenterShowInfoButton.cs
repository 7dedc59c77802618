/*
 * Forwards a click to the travel center, which opens its information popup.
 */
using UnityEngine;

public class TravelCenterShowInfoButton : MonoBehaviour
{
	public TravelCenter TravelCenter;

	void Clicked()
	{
		TravelCenter.ShowInfoPopup();
	}
}
