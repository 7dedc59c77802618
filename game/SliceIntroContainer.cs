/*
 * Fills the intro popup's title and description, skipping either one when its text is empty,
 * remembers the game controller and shows itself. Close only sets the animator's Hide flag. The
 * game starts later, when Hidden sends StartGame to the stored controller.
 */
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
/// <summary>
/// Shows an informative popup before starting to play. Container that holds this component is fetched with
/// IntroContainer.GetComponent&lt;SliceIntroContainer&gt;().SetIntroContainer(introText, game);
/// </summary>
public class SliceIntroContainer : MonoBehaviour {

    public GameObject Controller;
    public TextMeshPro IntroTitle;
    public TextMeshPro IntroText;
    public MiniGameStartButton StartButton;

    public void SetIntroContainer(string introText, string jobDescription, GameObject controller) {

        if (IntroTitle != null && !string.IsNullOrEmpty(introText)) {

            IntroTitle.text = introText;
        }
        if (IntroText != null && !string.IsNullOrEmpty(jobDescription)) {

            IntroText.text = jobDescription;
        }
        Controller = controller;
        gameObject.SetActive(true);
    }
    
    public void Close()
    {
        GetComponent<Animator>().SetBool("Hide", true);
    }

    public void Hidden()
    {
        Controller.SendMessage("StartGame");
    }
}
