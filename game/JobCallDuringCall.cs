using UnityEngine;

/// <summary>
/// This has no behaviour.
/// </summary>
public class JobCallDuringCall : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
