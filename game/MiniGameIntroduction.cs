/*
 * Fills and shows a mini game's intro panel. Close only sets the Animator's "Hide" flag; Hidden
 * then sends "StartGame" to the stored controller.
 */
using UnityEngine;
using TMPro;

public class MiniGameIntroduction : MonoBehaviour {

	public GameObject Controller;
	public TextMeshPro IntroTitle;
	public TextMeshPro IntroText;

	public MiniGameStartButton StartButton;

	public void SetIntroContainer(string introText, string jobDescription, GameObject controller){
		// Null or empty texts keep whatever the panel already shows.
		if(IntroTitle != null && !string.IsNullOrEmpty(introText)){
			IntroTitle.text = introText;
		}
		
		if(IntroText != null && !string.IsNullOrEmpty(jobDescription)){
			IntroText.text = jobDescription;
		}
		Controller = controller;
        gameObject.SetActive(true);
	}

	public void Close(){
		GetComponent<Animator>().SetBool("Hide", true);
	}

	public void Hidden(){
		Debug.Log("Hide in MiniGameIntroduction");
		Controller.SendMessage("StartGame");
	}
}
