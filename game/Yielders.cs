/*
 * Caches Unity yield instructions so coroutines can reuse them instead of creating new ones. Get
 * keeps one WaitForSeconds per distinct float duration, and the cache is never cleared, so each
 * new duration adds an entry.
 */
using UnityEngine;
using System.Collections.Generic;
 
public static class Yielders
{
	static Dictionary<float, WaitForSeconds> _timeInterval = new Dictionary<float, WaitForSeconds>();
	static WaitForEndOfFrame _endOfFrame = new WaitForEndOfFrame();
	static WaitForFixedUpdate _fixedUpdate = new WaitForFixedUpdate();
 
	public static WaitForEndOfFrame EndOfFrame {
		get { return _endOfFrame; }
	}
 
	public static WaitForFixedUpdate FixedUpdate {
		get { return _fixedUpdate; }
	}
 
	public static WaitForSeconds Get(float seconds)
	{
		// Keys are exact float values, so two durations that differ only by rounding get separate
		// instances.
		if(!_timeInterval.ContainsKey(seconds))
			_timeInterval.Add(seconds, new WaitForSeconds(seconds));
		return _timeInterval[seconds];
	}
}
