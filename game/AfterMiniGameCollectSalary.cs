/*
 * On click, asks the GameHandler object to go back.
 */
using UnityEngine;

public class AfterMiniGameCollectSalary : MonoBehaviour {
	private void Clicked(){
		GameObject.Find("GameHandler").SendMessage("GoBack");
	}
}
