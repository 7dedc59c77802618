/*
 * Opens the shop popup with its tickets tab chosen through ParameterPassing.
 */
using UnityEngine;

public class TicketShopButtonScript : MonoBehaviour {

	void Clicked()
	{
		ParameterPassing.PutParameter("store_tab", "tickets");
		PopupsManager.Instance.ShowPopup("ShopPopUpScene");
	}
}
