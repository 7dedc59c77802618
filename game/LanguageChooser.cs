/*
 * Applies its language code, then makes the controller toggle the flag menu.
 */
using UnityEngine;

public class LanguageChooser : MonoBehaviour {

	public LanguageSettings Controller;
	public string LanguageCode;
	
	public void Clicked(){
		Controller.SetLanguage(LanguageCode);
		Controller.Clicked();
	}
}
