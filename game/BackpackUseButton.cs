/*
 * Passes a click on to the linked popup's Consume request.
 */
using UnityEngine;

public class BackpackUseButton : MonoBehaviour
{
	public BackpackItemPopUp BackpackItemPopUp;

	public void Clicked()
	{
		this.BackpackItemPopUp.Consume ();
	}
}
