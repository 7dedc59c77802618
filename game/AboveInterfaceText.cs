/*
 * Applies the configured sortingOrder to this object's renderer at start and again on every GUI
 * event.
 */
using UnityEngine;

public class AboveInterfaceText : MonoBehaviour {
	public int sortingOrder = 10;

	void Start () {
		this.GetComponent<Renderer>().sortingOrder = sortingOrder;
	}

	void OnGUI()
	{
		if(this.GetComponent<TextMesh>() != null)
			this.GetComponent<TextMesh>().GetComponent<Renderer>().sortingOrder = sortingOrder;
	}
}
