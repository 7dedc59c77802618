/*
 * Passes its click on to the linked coin request row.
 */
using UnityEngine;

public class AskForCoinsRequestButton : MonoBehaviour
{
	public AskForCoinsRequestItem Request;

	private void Clicked()
	{
		Request.Clicked();
	}
}
