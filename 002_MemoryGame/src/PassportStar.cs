using UnityEngine;
using System.Collections;

// One of the four city stars on a passport location page: gold when claimed, grey otherwise.
public class PassportStar : MonoBehaviour
{
	public GameObject ClaimedStar;
	public GameObject UnclaimedStar;

	public bool Claimed;

	// The star's number (1 to 4) gives its claimed flag in the location, e.g. 2 gives "star2_claimed"
	public void SetStar(IDictionary star, IDictionary location)
	{
		int number;
		int.TryParse(star["star"] + "", out number);
		int claimed;
		int.TryParse(location["star" + number + "_claimed"] + "", out claimed);
		Claimed = claimed == 1;

		if (ClaimedStar != null)
		{
			ClaimedStar.SetActive(Claimed);
		}
		if (UnclaimedStar != null)
		{
			UnclaimedStar.SetActive(!Claimed);
		}
	}
}
