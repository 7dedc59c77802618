/*
 * Forwards a click to the not-enough-tickets popup, buying either the product that just covers the
 * shortfall or the better-value product.
 */
using UnityEngine;

//---------------------------------------------------------------------
// NotEnoughTicketsBuyButtonScript.cs -
// Purpose: handles buy button feature for NotEnoughTicketsPopup
//---------------------------------------------------------------------
public class NotEnoughTicketsBuyButtonScript : MonoBehaviour 
{
	public NotEnoughTicketsPopupScript NotEnoughTicketsPopup;
	/// <summary>
	/// Set on each button instance to choose which of the popup's two products it buys.
	/// </summary>
	public bool isEnoughButton = false;

	#region Click Methods

	private void Clicked()
	{
		if(isEnoughButton)
		{
			NotEnoughTicketsPopup.BuyEnoughProduct();
		}
		else
		{
			NotEnoughTicketsPopup.BuyValueableProduct();
		}
	}

	#endregion
}
