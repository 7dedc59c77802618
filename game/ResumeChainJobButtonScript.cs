/*
 * Forwards a click to ChainJob, passing this button's Job number.
 */
using UnityEngine;

public class ResumeChainJobButtonScript : MonoBehaviour
{
	public ResumeChainJobScript ChainJob;
	public int Job;

	void Clicked()
	{
		ChainJob.Clicked(Job);
	}
}
