// Star progress bar of the passport, friend popup and résumé.
public class PassportStarProgressBar : GameProgressBarScript
{
	public PassportStarProgressBar()
	{
		Seconds = 0.5f;
	}
}
