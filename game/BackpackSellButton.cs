/*
 * Passes a click on to the linked popup's Sell request.
 */
using UnityEngine;

public class BackpackSellButton : MonoBehaviour
{
	public BackpackItemPopUp BackpackItemPopUp;

	public void Clicked()
	{
		this.BackpackItemPopUp.Sell ();
	}
}
