// Prize kind in the scratch lottery.
public enum TrissObjectTypes
{
	COINS,
	TICKETS,
	ITEM
}
