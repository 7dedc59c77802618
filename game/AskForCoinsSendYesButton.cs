/*
 * Passes its click on to the linked send popup's Send.
 */
using UnityEngine;

public class AskForCoinsSendYesButton : MonoBehaviour
{
	public AskForCoinsSendScript Send;

	private void Clicked()
	{
		Send.Send();
	}
}
