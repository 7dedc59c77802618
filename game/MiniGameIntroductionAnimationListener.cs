/*
 * Sends "StartGame" to the controller held by the sibling MiniGameIntroduction.
 */
using UnityEngine;

public class MiniGameIntroductionAnimationListener : MonoBehaviour {

	public void Hidden(){
		GetComponent<MiniGameIntroduction>().Controller.SendMessage("StartGame");
	}
}
