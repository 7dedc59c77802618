// Stand-in for UnityEngine.Animator: keeps the parameters and triggers the game sets; plays nothing.
using System.Collections.Generic;

namespace UnityEngine
{
	public class RuntimeAnimatorController : Object
	{
	}

	public class Animator : Behaviour
	{
		// Names of the bools that are true (a list, so Instantiate copies it).
		List<string> trueBools = new List<string>();

		// Host API: every trigger set, in order (tests may clear it).
		public List<string> Triggers { get; private set; } = new List<string>();
		public bool WasTriggered(string name) => Triggers.Contains(name);
		public double time { get; private set; }

		public RuntimeAnimatorController runtimeAnimatorController { get; set; }

		public bool GetBool(string name) => trueBools.Contains(name);

		public void SetBool(string name, bool value)
		{
			// As in Unity, an animator whose object is inactive takes no parameter (it logs a warning).
			if (!gameObject.activeInHierarchy)
			{
				Debug.LogWarning("Animator is not playing an AnimatorController");
				return;
			}
			trueBools.Remove(name);
			if (value)
				trueBools.Add(name);
		}
		public void SetTrigger(string name) => Triggers.Add(name);
		public void SetTime(double time) => this.time = time;
	}
}
