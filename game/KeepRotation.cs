using UnityEngine;

public class KeepRotation : MonoBehaviour {

	// Update is called once per frame
	void Update () {
        // This resets the world rotation every frame, so it stays upright whatever the parent
        // does.
        transform.rotation = Quaternion.identity;
	}
}
