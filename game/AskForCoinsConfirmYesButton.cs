/*
 * Forwards a click to the linked confirm script's Confirm method.
 */
using UnityEngine;

public class AskForCoinsConfirmYesButton : MonoBehaviour {
	public AskForCoinsConfirmScript Confirm;

	private void Clicked()
	{
		Confirm.Confirm();
	}
}
