// State of a sight pin or souvenir; the pins set Unlocked where the souvenir popup reads Enabled (playable).
public enum SightPinPointStatus
{
	Locked,
	Unlocked,
	Enabled = Unlocked,
	Completed
}
