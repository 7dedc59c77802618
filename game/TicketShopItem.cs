/*
 * Holds one ticket pack from the shop catalogue and buys it through IAPManager.
 */
using UnityEngine;

public class TicketShopItem
{
	public long Id;
	public int Tickets;
	public string Name;
	public string LocalName;
	public string LocalTagName;
	public string LocalTicketsText;
	public string TagColor;
	public IAPTypes IAPType;
	private string androidSku;
	private string iosSku;

	public string FacebookUrl;

	public string AndroidSku
	{
		get
		{
			return androidSku;
		}
		set
		{
			androidSku = value;
			// Setting either SKU also resolves IAPType from it, so whichever SKU was set last
			// decides the product.
			IAPType = IAPManager.GetIAPType(androidSku);
		}
	}
	public string IosSku
	{
		get
		{
			return iosSku;
		}
		set
		{
			iosSku = value;
			IAPType = IAPManager.GetIAPType(iosSku);
		}
	}

	public IAPBpProduct GetProduct()
	{
		if (IAPManager.Instance != null)
			return IAPManager.Instance.GetProduct(IAPType);
		return null;
	}

	public void Buy(System.Action<bool, string> callback)
	{
		if (IAPManager.Instance.GetProduct(IAPType) != null)
		{
			IAPManager.Buy(IAPManager.Instance.GetProduct(IAPType).ProductId, callback);
		}

		else
		{
			// Without a matching product the callback fails at once with a message, and no
			// purchase is started.
			callback(false, "No product found");
		}
	}
}
