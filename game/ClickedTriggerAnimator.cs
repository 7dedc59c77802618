/*
 * On a Clicked message, fires the Clicked trigger on this object's Animator.
 */
using UnityEngine;

public class ClickedTriggerAnimator : MonoBehaviour {
	
	void Clicked () {
		GetComponent<Animator> ().SetTrigger ("Clicked");
	}
}
