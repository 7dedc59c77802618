/*
 * Holds a job chain's id and name, with three ResumeJob steps.
 */
using UnityEngine;

public class ResumeChainJob 
{
	public long JobChainId;
	public string Name;

	public ResumeJob Job1;
	public ResumeJob Job2;
	public ResumeJob Job3;
}
