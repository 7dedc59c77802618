/*
 * At start, activates every walker under this object, including inactive ones, which the search
 * also returns.
 */
using UnityEngine;

public class WalkingPeopleController : MonoBehaviour 
{
	void Start ()
	{
		WalkingPersonScript[] walkers = GetComponentsInChildren<WalkingPersonScript>(true);
		foreach(WalkingPersonScript walker in walkers)
		{
			walker.gameObject.SetActive (true);
		}
	}
}
