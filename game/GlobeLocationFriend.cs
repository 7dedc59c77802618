/*
 * Plain data that ties a friend, by Facebook id and name, to a location.
 */
using UnityEngine;

public class GlobeLocationFriend
{
	public long Id;
    public long LocationId;
	public string FacebookId;
	public string Name;
}
