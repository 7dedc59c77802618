/*
 * Counts the remaining covers in a square and marks the square ready once fewer than a third
 * remain. With 10 covers, 10/3 is 3, so this happens after 8 removals.
 */
using UnityEngine;

public class TrissScratchItemsHolder : MonoBehaviour 
{
	public TrissSquare ParentTrissSquare;

	public int totalScratchItems;
	public int currentScratchItems;

	void Start ()
	{
		totalScratchItems = transform.childCount;
		currentScratchItems = totalScratchItems;
	}

	public void RemoveScratchItem ()
	{
		currentScratchItems--;

		if(currentScratchItems < (totalScratchItems/3) && !ParentTrissSquare.Finnished)
		{
			ParentTrissSquare.Ready ();
		}
	}

}
