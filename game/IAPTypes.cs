// Kind of in-app product; IAPManager.GetIAPType maps a store SKU to it (None for an unknown SKU).
public enum IAPTypes
{
	None,
	CoinsSmall,
	CoinsMedium,
	CoinsLarge,
	CoinsUltra,
	TicketsSmall,
	TicketsMedium,
	TicketsLarge,
	TicketsUltra,
	PackageSmall,
	PackageMedium,
	PackageLarge,
	PackageUltra
}
