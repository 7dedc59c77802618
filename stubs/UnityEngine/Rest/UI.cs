// Stand-in for UnityEngine.UI toggles: a toggle's on state and the group that lists the ones that are on.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.UI
{
	public class Toggle : MonoBehaviour
	{
		public bool isOn;
		public ToggleGroup group;
	}

	public class ToggleGroup : MonoBehaviour
	{
		public IEnumerable<Toggle> ActiveToggles() => FindObjectsOfType<Toggle>().Where(t => t.group == this && t.isOn && t.enabled);
	}
}
