// Kind of reward shown by the received-item animation.
public enum ReceivedItemType
{
	ITEM,
	COINS,
	TICKETS,
	LOCATION
}
