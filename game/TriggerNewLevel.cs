/*
 * Starts the level-loading coroutine of the TransportationTowards component on this object's
 * parent.
 */
using UnityEngine;

public class TriggerNewLevel : MonoBehaviour {
	// Use this for initialization
	void Start ()
	{
		
	}
	
	public void triggerNewLevelLoad ()
	{
        TransportationTowards transport = this.gameObject.transform.parent.GetComponent<TransportationTowards>();
        StartCoroutine(transport.loadNewLevel());
	}
}
