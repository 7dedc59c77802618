using UnityEngine;

/// <summary>
/// One hidden-letter tile. isTaken marks it as revealed, which is what the hint logic reads.
/// </summary>
public class HangLetterFound : MonoBehaviour
{	
	[HideInInspector]
	public string letter;
	public bool isTaken;
	
	// Use this for initialization
	void Start ()
	{
	}
	
	// Update is called once per frame
	void Update ()
	{
	}
}
