using System.Collections;
using UnityEngine;

// The host's part of an animation clip's event: once the clip has played for Delay seconds, calls Function on its object.
public class AnimationEventHost : MonoBehaviour
{
	public float Delay;
	public string Function;

	public static void Add(GameObject go, float delay, string function)
	{
		var host = go.AddComponent<AnimationEventHost>();
		host.Delay = delay;
		host.Function = function;
	}

	IEnumerator Start()
	{
		yield return new WaitForSeconds(Delay);
		SendMessage(Function);
	}
}
