// The game's view of a store product: its id (SKU) and the store's price.
public class IAPBpProduct
{
	public string ProductId { get; set; }

	// Price as a number, e.g. "0.99".
	public string Price { get; set; }

	// Price with currency as the store shows it, e.g. "$0.99".
	public string PriceText { get; set; }
}
