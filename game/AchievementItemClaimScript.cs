/*
 * Keeps the claim button at a fixed local offset; clicks call Claim.
 */
using UnityEngine;

public class AchievementItemClaimScript : MonoBehaviour {
	public AchievementItemScript Achievement;
	
	void Update()
	{
	    transform.localPosition = new Vector3(0.5f, -0.5f, -0.1f);
	}

	void Clicked()
	{
		Achievement.Claim();
	}
}
