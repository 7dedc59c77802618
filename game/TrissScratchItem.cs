/*
 * Removes one scratch cover. Only the first call reports to the holder; the cover then fades over
 * 0.1 seconds and is deactivated.
 */
using UnityEngine;
using System.Collections;

public class TrissScratchItem : MonoBehaviour 
{
	public TrissScratchItemsHolder ParentHolder;
	private bool hidden = false;

	public void RemoveScratchItem ()
	{
		if(!hidden)
		{
			ParentHolder.RemoveScratchItem ();
			StartCoroutine(hideItem ());
		}

	}

	IEnumerator hideItem ()
	{
		if(!gameObject.activeInHierarchy)
		{
			yield break;
		}

		hidden = true;
		gameObject.GetComponent<AlphaScript>().Animate(1, 0, 0.1f);

	    WaitForSeconds w = Yielders.Get(0.1f);
	    yield return w;
		gameObject.SetActive (false);
	}
}
