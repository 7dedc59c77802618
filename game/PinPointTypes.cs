// Kind of map pin in a city. The names are used in the "<TYPE>_UNLOCKED" PlayerPrefs keys.
public enum PinPointTypes
{
	SIGHT,
	JOB_GAME,
	JOB_QUIZ,
	REQUEST,
	HOTEL,
	SLEEP_ON_STREET,
	TOURIST_CENTER,
	TRAVEL_CENTER,
	NEWSPAPER,
	GUITAR,
	SINGLEQUESTION,
	QUEST
}
