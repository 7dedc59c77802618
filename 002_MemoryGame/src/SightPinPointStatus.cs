// State of a sight pin or souvenir.
public enum SightPinPointStatus
{
	Locked,
	Unlocked,
	Enabled,
	Completed
}
