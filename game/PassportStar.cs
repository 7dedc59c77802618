using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

// One of the four city stars on a passport location page: gold when claimed, grey otherwise. An earned
// star in the player's own passport is claimed by a tap.
public class PassportStar : MonoBehaviour
{
	public PassportLocationPage PassportLocation;
	public PassportStarRibbon StarRibbon;
	public GameObject ClaimedStar;
	public GameObject UnclaimedStar;

	public bool Claimed;
	public bool Earned;

	private int number;

	// The star's number (1 to 4) gives its claimed flag in the location, e.g. 2 gives "star2_claimed".
	// It is earned, as CurrencyManager counts it, once the location's figure for its star_type (the
	// type in lower case, e.g. "jobs"; souvenirs are counted) reaches its star_value.
	public void SetStar(IDictionary star, IDictionary location)
	{
		int.TryParse(star["star"] + "", out number);
		int claimed;
		int.TryParse(location["star" + number + "_claimed"] + "", out claimed);
		Claimed = claimed == 1;

		string starType = (star["star_type"] + "").ToLower();
		long achieved = 0;
		if (starType == "souvenirs")
		{
			for (int i = 1; i <= 3; i++)
			{
				if (location["souvenir_" + i] + "" == "1")
				{
					achieved++;
				}
			}
		}
		else
		{
			long.TryParse(location[starType] + "", out achieved);
		}
		long value;
		long.TryParse(star["star_value"] + "", out value);
		Earned = achieved >= value;

		show();
	}

	void show()
	{
		if (ClaimedStar != null)
		{
			ClaimedStar.SetActive(Claimed);
		}
		if (UnclaimedStar != null)
		{
			UnclaimedStar.SetActive(!Claimed);
		}
	}

	void Clicked()
	{
		Claim();
	}

	// As a souvenir is claimed: marked claimed before the server replies, so a second tap sends nothing.
	public void Claim()
	{
		if (Earned && !Claimed && string.IsNullOrEmpty(PassportLocation.Passport.FriendId))
		{
			Claimed = true;

			var data = new Dictionary<string, string>();
			data.Add("s", number + "");
			data.Add("c", PassportLocation.LocationId + "");

			WwwManager.DoPost(WwwManager.API_URL + "claim_location_star.php",
				data,
				(string results) =>
				{
					IDictionary resultData = (IDictionary)Json.Deserialize(results);
					if (resultData.Contains("success") && (bool)resultData["success"] && int.Parse(resultData["code"] + "") == 0)
					{
						CurrencyManager.UnclaimedStars--;
						StarRibbon.Refresh();
						show();
						PassportLocation.CheckCompleted();
					}
				},
				false);
		}
	}
}
