// Ticket travel mode. Values are the server's travel_type_id, also passed on as the int
// "transportation_type" parameter (flight, 1, is the default when it is missing).
public enum TransportationTypes
{
	FLIGHT = 1,
	TRAIN = 2,
	BOAT = 3,
	BUS = 4
}
