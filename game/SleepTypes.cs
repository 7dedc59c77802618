// Hotel class. Values are the server's room id, sent back as sleep.php "s"; 1 is sleeping on the
// street (SleepOnStreetController).
public enum SleepTypes
{
	Hotel1Star = 2,
	Hotel3Star = 3,
	Hotel5Star = 4
}
