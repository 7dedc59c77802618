// State of the postcard popup: while it is up the city can't be dragged or pinched.
public static class Postcard
{
	public static bool IsPopedUp;
	// Set by the passport so the postcard shows once it closes
	public static bool ShowAfterPassport;
}
