// Day or night in the city (Player.timeStatus); NONE until the server has said.
public enum DayTime
{
	NONE,
	Day,
	Night
}
