// Profile gender; sent to save_user_profile.php as its int value, UNKNOWN is never sent.
public enum Gender
{
	UNKNOWN = 0,
	MALE = 1,
	FEMALE = 2
}
