/*
 * Forwards a click to the hotel popup with this button's room tier.
 */
using UnityEngine;
using TMPro;

public class SleepInHotelButton : MonoBehaviour
{
	public HotelPopUpController Controller;
	public SleepTypes SleepType;
	
	
	private void Clicked ()
	{
		Controller.Sleep (SleepType);
	}
}
