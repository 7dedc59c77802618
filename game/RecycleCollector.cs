/*
 * A target bin for the recycle game, identified by collectName, with a GUIText label and a delayed
 * color reset.
 */
using UnityEngine;
using System.Collections;

public class RecycleCollector : MonoBehaviour {
	
	public GUIText labelText;
	
	public string collectName = "test";
	
	public void fixLabels(float positionRelativeX, float positionRelativeY){
		// labelText is replaced by its clone, so later calls clone the previous clone.
		labelText = (GUIText)Instantiate(labelText);
		labelText.text = collectName;
		labelText.transform.position = new Vector3(positionRelativeX, positionRelativeY, labelText.transform.position.z);
	}
	
	public void resetColor() {
		StartCoroutine (resetColorTimeout ());
	}
	
	IEnumerator resetColorTimeout() {
		// After 0.65 seconds the material color goes back to opaque white.
		yield return Yielders.Get (0.65f);
		
		SpriteRenderer sr = GetComponent <SpriteRenderer>();
		sr.GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
	}
}
