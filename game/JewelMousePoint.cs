using MiniJSON;
using SmartLocalization;
using UnityEngine;
using UnityEngine.UI;
using Holoville.HOTween;

/// <summary>
/// Has no behaviour.
/// </summary>
public class JewelMousePoint : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
