/*
 * Holds one city row for the globe's city list, filled from a dictionary whose values are turned
 * into strings and parsed. SetCity reads the city's flags and counts its claimed stars. It then
 * derives Locked from a coming-soon flag, or from a star requirement that the player's current
 * star total does not meet.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Json = System.Collections.IDictionary;

public class GlobeCityListCity
{
    public long CityId;
    public string Name;
    public int Stars;
    public int RequiredStars;
    public bool Visited;
    public bool Locked;
    public bool Star1Claimed;
    public bool Star2Claimed;
    public bool Star3Claimed;
    public bool Star4Claimed;

    public void SetCity(Json city)
    {
        Name = city["name"] + "";
        CityId = long.Parse(city["id"] + "");
        // Each value is turned into a string with + "" and parsed, so an empty or non-numeric
        // value throws a FormatException.
        Visited = int.Parse(city["visited"] + "") == 1 ? true : false;
        RequiredStars = int.Parse(city["stars_required"] + "");
        // Star claims are read only for visited cities. For the rest the flags keep their prior
        // values, false on a new instance, so Stars comes out as 0.
        if (Visited)
        {
            Star1Claimed = int.Parse(city["star1_claimed"] + "") == 1 ? true : false;
            Star2Claimed = int.Parse(city["star2_claimed"] + "") == 1 ? true : false;
            Star3Claimed = int.Parse(city["star3_claimed"] + "") == 1 ? true : false;
            Star4Claimed = int.Parse(city["star4_claimed"] + "") == 1 ? true : false;
        }
        this.Stars = countTrue(Star1Claimed, Star2Claimed, Star3Claimed, Star4Claimed);
        var comingSoon = int.Parse(city["coming_soon"] + "") == 1 ? true : false;

        // Example: an unvisited city that needs 10 stars while the player has 8 is locked. A
        // visited city is locked only when it is coming soon.
        this.Locked = comingSoon || (!Visited && RequiredStars > CurrencyManager.Stars);
    }

    private int countTrue(params bool[] args)
    {
        return args.Count(t => t);
    }
}
