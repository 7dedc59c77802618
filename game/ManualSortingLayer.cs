using UnityEngine;

/// <summary>
/// Moves a particle system's renderer onto a named sorting layer.
/// </summary>
public class ManualSortingLayer : MonoBehaviour
{

	public string sortingLayerName = "AboveDefault";

	// Use this for initialization
	void Start ()
	{
		// Needs a ParticleSystem on the same object, or this throws.
		GetComponent<ParticleSystem>().GetComponent<Renderer>().sortingLayerName = sortingLayerName;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
