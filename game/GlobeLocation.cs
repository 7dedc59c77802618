/// <summary>
/// Plain data for a globe location; Locked starts as true until something sets it otherwise.
/// </summary>
public class GlobeLocation{
	
	public long Id;
	public string Name;
	public long CurrentUsers;
    public int RequiredStars;
    public int UnlockPrice;
    public bool ComingSoon;
    public bool Locked = true;
}
