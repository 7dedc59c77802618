using System.Collections;
using UnityEngine;

// The host's part of an animation clip's event: once the clip has played for Delay seconds, calls Function on its object.
// The clip plays from Start, or, given a Cue, once the object's Animator shows it: the bool Parameter turned true, the
// trigger Parameter set, or the Animator enabled.
public class AnimationEventHost : MonoBehaviour
{
	public enum Cues { None, Bool, Trigger, Enabled }

	public float Delay;
	public string Function;
	public Cues Cue;
	public string Parameter;
	bool started;

	public static void Add(GameObject go, float delay, string function, Cues cue = Cues.None, string parameter = null)
	{
		var host = go.AddComponent<AnimationEventHost>();
		host.Delay = delay;
		host.Function = function;
		host.Cue = cue;
		host.Parameter = parameter;
	}

	void Start()
	{
		if (Cue == Cues.None)
			Play();
	}

	void Update()
	{
		if (started || Cue == Cues.None || !Cued(GetComponent<Animator>()))
			return;
		Play();
	}

	bool Cued(Animator animator)
	{
		if (Cue == Cues.Bool)
			return animator.GetBool(Parameter);
		if (Cue == Cues.Trigger)
			return animator.WasTriggered(Parameter);
		return animator.enabled;
	}

	void Play()
	{
		started = true;
		StartCoroutine(play());
	}

	IEnumerator play()
	{
		yield return new WaitForSeconds(Delay);
		SendMessage(Function);
	}
}
