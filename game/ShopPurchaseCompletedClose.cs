/*
 * Starts the purchase-completed panel's hide animation when clicked.
 */
using UnityEngine;

public class ShopPurchaseCompletedClose : MonoBehaviour
{
	public ShopPurchaseCompletedScript PurchaseCompletedContainer;

	public void Clicked()
	{
		StartCoroutine(PurchaseCompletedContainer.Hide());
	}
}
