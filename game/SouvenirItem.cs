/*
 * Groups the souvenirs of one city. Souvenirs can be looked up by id, the claimed ones can be
 * counted, and the country's flag sprite is found by name in Resources.
 */
using System.Collections.Generic;
using Holoville.HOTween.Core;
using UnityEngine;

public class SouvenirItem
{
    public int cityId;
    public string cityName;
    public string countryName;

    public List<Souvenir> souvenirs;

    public SouvenirItem(int cityId, string cityName, string countryName)
    {
        this.cityId = cityId;
        this.cityName = cityName;
        this.countryName = countryName;
        this.souvenirs = new List<Souvenir>();
    }

    /// <summary>
    /// Runs a linear search and returns the first souvenir with this id, or null when none matches.
    /// </summary>
    public Souvenir getSouvenir(int souvenirId)
    {
        foreach (Souvenir souvenir in this.souvenirs)
        {
            if (souvenir.id == souvenirId)
            {
                return souvenir;
            }
        }
        return null;
    }

    /// <summary>
    /// No duplicate check is made, so the same id can appear twice and getSouvenir returns the
    /// first one.
    /// </summary>
    public void addSouvenir(Souvenir souvenir)
    {
        this.souvenirs.Add(souvenir);
    }

    public int getSouvenirClaimedCount()
    {
        int claimedCount = 0;
        foreach (Souvenir souvenir in this.souvenirs)
        {
            if (souvenir.hasClaimed)
            {
                claimedCount++;
            }
        }
        return claimedCount;
    }

    public string getCityName()
    {
        return this.cityName;
    }

    public Sprite getFlagImage()
    {
        // Every call loads all sprites under PopUp/Flags and picks the one named Flag_ plus the
        // country name; it returns null when no sprite matches.
        var resources = Resources.LoadAll<Sprite>("PopUp/Flags/");
        foreach (var resource in resources)
        {
            if (resource.name == "Flag_" + countryName)
                return resource;
        }
        return null;
    }

}
