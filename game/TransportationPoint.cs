using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// A network node; distance, visited and travelNodes are working state for the route search.
/// </summary>
public class TransportationPoint : MonoBehaviour {

	public int TravelIndex;
	public int cityId;
	public GameObject[] nodes;
	public float distance;
	public bool visited;
	public IList<GameObject> travelNodes = new List<GameObject>();
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
