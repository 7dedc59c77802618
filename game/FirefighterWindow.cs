/*
 * Forwards ReduceFire and StartFire calls to the assigned Fire component.
 */
using UnityEngine;

public class FirefighterWindow : MonoBehaviour
{
	public FirefighterFireScript Fire;

	public void ReduceFire ()
	{
		Fire.ReduceFire ();
	}

	public void StartFire()
	{
		Fire.StartFire ();
	}
}
