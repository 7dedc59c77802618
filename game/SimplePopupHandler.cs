/*
 * Shows a one-button popup. ShowSimplePopup instantiates the SimplePopup prefab from Resources and
 * stores the title, body and button strings on its handler. Start later copies these strings into
 * the three TextMeshPro objects.
 */
using UnityEngine;
using TMPro;
using Holoville.HOTween.Core;
using Facebook.Unity;

public class SimplePopupHandler : MonoBehaviour {

	public string title;
	public string text;
	public string buttonText;

	public GameObject titleTextMesh;
	public GameObject textTextMesh;
	public GameObject buttonTextMesh;

	public SimplePopupHandler() {}

	/* Static methods */
	public static SimplePopupHandler ShowSimplePopup(string title, string text, string buttonText) {
	
		// The prefab must carry a SimplePopupHandler. Start runs after this method returns, so the
		// strings set below are the ones that get displayed.
		GameObject popup = Instantiate(Resources.Load("GlobalResources/All/SimplePopup") as GameObject);
		popup.name = "SimplePopupHandler (" + title + ")";

		SimplePopupHandler simplePopupHandler = popup.GetComponent<SimplePopupHandler>();

		simplePopupHandler.title = title;
		simplePopupHandler.text = text;
		simplePopupHandler.buttonText = buttonText;
		
		return simplePopupHandler;
	}

	/* Unity methods */
	void Start () {
		titleTextMesh.GetComponent<TextMeshPro>().text = title;
		textTextMesh.GetComponent<TextMeshPro>().text = text;
		buttonTextMesh.GetComponent<TextMeshPro>().text = buttonText;
	}

	void Update () {}


}
