/*
 * Acts as the lottery popup's close control. A click before the game is done triggers AutoScratch.
 * A click afterwards sets the content animator's TrissDone state, waits one second and closes the
 * popup. Disable and Enable fade the button and toggle its collider and animator around loading
 * and the win animation.
 */
using UnityEngine;
using System.Collections;

public class TrissCloseButton : MonoBehaviour 
{
	public TrissGameController TrissController;
	public bool makeShortDelayBeforeDestroying;

    public void Clicked ()
	{
		if(!TrissController.done)
		{
			TrissController.AutoScratch();
		}
		else
		{
			StartCoroutine(destroySoon());
		}
	}

	public void Disable ()
	{
		gameObject.GetComponent<CircleCollider2D>().enabled = false;
		gameObject.GetComponent<Animator>().enabled = false;
		GetComponent<AlphaScript>().Animate(1, 0.4f, 0.2f);
	}
	
	/// <summary>
	/// The collider and animator come back only 0.3 seconds after the 0.2-second fade starts, so
	/// the button cannot be clicked mid-fade.
	/// </summary>
	public IEnumerator Enable ()
	{
		GetComponent<AlphaScript>().Animate(0.4f, 1, 0.2f);
		WaitForSeconds w = Yielders.Get(0.3f);

	    yield return w;

		GetComponent<CircleCollider2D>().enabled = true;
		gameObject.GetComponent<Animator>().enabled = true;
	}
	
	IEnumerator destroySoon()
	{
		//enables the regular rotation
		TrissController.Content.gameObject.GetComponent<Animator>().SetBool("TrissDone", true);

	    WaitForSeconds w = Yielders.Get(1f);
	    yield return w;
        destroy();
    }

	void destroy ()
	{
		// Closes through PopupsManager when the controller carries a Popup component and the
		// manager exists. Otherwise the controller object is destroyed directly.
		if (TrissController.GetComponent<Popup>() != null)
		{
			if (PopupsManager.Instance != null)
			{
				PopupsManager.Instance.ClosePopup(TrissController.gameObject);
			}
			else
			{
				Destroy(TrissController.gameObject);
			}
		}
		else
		{
			Destroy(TrissController.gameObject);
		}
	}
}
