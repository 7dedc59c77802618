/*
 * On click, sends "StartGame" to the "GameHandler" object and hides the parent panel.
 */
using UnityEngine;

public class MiniGameRestart : MonoBehaviour {
	GameObject controller;

	private void Clicked(){
		controller= GameObject.Find("GameHandler");
		controller.SendMessage("StartGame");
        transform.parent.gameObject.SetActive(false);
	}
}
