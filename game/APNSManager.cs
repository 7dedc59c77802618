using UnityEngine;
using Prime31;
using MiniJSON;

public class APNSManager : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// This object removes itself as soon as it starts.
		Destroy(gameObject);
	}
}
