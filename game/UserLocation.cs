/// <summary>
/// Plain per-location record with no logic: int and long tallies of questions, jobs, days, money
/// earned and spent, sleeps by lodging type and guitar tickets, plus souvenir and star values with
/// their claimed flags.
/// </summary>
public class UserLocation
{
    public int SingleQuestions;
	public int Jobs;
	public int JobChainJobs;
	public int Days;
    public long Earned;
    public long Spent;
	public long StreetSleeps;
	public long Hotel1Sleeps;
	public long Hotel3Sleeps;
	public long Hotel5Sleeps;
	public long GuitarTickets;
	public bool Souvenir1;
	public bool Souvenir2;
	public bool Souvenir3;
	public bool Souvenir1Claimed;
	public bool Souvenir2Claimed;
	public bool Souvenir3Claimed;
	public int CustomStar1;
	public int CustomStar2;
	public int CustomStar3;
	public int CustomStar4;
	public bool Star1Claimed;
	public bool Star2Claimed;
	public bool Star3Claimed;
	public bool Star4Claimed;
}
