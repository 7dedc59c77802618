using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public static class ToggleGroupExtension
{
    /// <summary>
    /// Get the active toggle.
    /// </summary>
    /// <returns></returns>
    public static Toggle GetActive(this ToggleGroup aGroup)
    {
        // Returns null when no toggle in the group is on.
        return aGroup.ActiveToggles().FirstOrDefault();
    }
}
