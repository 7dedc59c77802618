/*
 * Keeps a menu item invisible and unclickable until a named PlayerPrefs integer equals 1, then
 * fades it in. Awake hides it with an added alpha component and disables its child 2D colliders.
 * Update polls every 100 frames and starts the show coroutine once.
 */
using UnityEngine;
using System.Collections;

public enum CityMenyShowType
{
	Alpha,
	Offset
}

public class CityMenuItem : MonoBehaviour
{
	public string RequiresPlayerPref;
	
	public CityMenyShowType ShowType;
		
	public bool DebugShow;
	
	private AlphaScript alphaScript;
	
	private bool hidden;
	
	private Collider2D[] colliders;

	// Use this for initialization
	void Awake ()
	{
		// With no pref name the item is never hidden, so Update's check never passes and
		// alphaScript stays null.
		if (!string.IsNullOrEmpty(RequiresPlayerPref))
		{
			if (PlayerPrefs.GetInt(RequiresPlayerPref, 0) != 1)
			{
				hidden = true;
				alphaScript = gameObject.AddComponent<AlphaScript>();
				alphaScript.alpha = 0;
				
				colliders = gameObject.GetComponentsInChildren<Collider2D>();
				foreach (Collider2D collider in colliders)
				{
					collider.enabled = false;
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () 
	{
		if (hidden && Time.frameCount % 100 == 0)
		{
			if (DebugShow || PlayerPrefs.GetInt(RequiresPlayerPref, 0) == 1)
			{
				hidden = false;
				StartCoroutine(show());
			}
		}
	}
	
	private IEnumerator show()
	{
		// Waits one frame, then starts the fade and re-enables the colliders captured in Awake.
		yield return null;
		alphaScript.Animate(0,1,2);
		if (colliders != null)
		{
		    foreach (Collider2D collider in colliders)
		    {
		        collider.enabled = true;
		    }
		}
	}
	
	private IEnumerator doAnimate(Vector3 endPosition, float time)
	{
		Vector3 velocity = Vector3.zero;
		while (Vector3.Distance(transform.localPosition, endPosition) > 0.01)
		{
			transform.localPosition = Vector3.SmoothDamp(transform.localPosition, endPosition, ref velocity, time);
			yield return null;
		}
		transform.localPosition = endPosition;
		yield return null;
	}
}
