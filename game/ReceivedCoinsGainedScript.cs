using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Called by name, such as from an animation event.
/// </summary>
public class ReceivedCoinsGainedScript : MonoBehaviour {
    public ReceivedItemScript ReceivedItem;

    /// <summary>
    /// Animation is done, destroy the object.
    /// </summary>
    private void AnimationDone() {
        if (ReceivedItem != null) {
            Destroy(ReceivedItem.gameObject);
        }
    }
}
