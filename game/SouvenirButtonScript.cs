/*
 * Starts the souvenir popup's Play on the first click only, since clicked is never reset here.
 */
using UnityEngine;

public class SouvenirButtonScript : MonoBehaviour
{
	public SouvenirPopupScript souvenirPopup;

	public bool clicked;

	private void Clicked()
	{
		if (!clicked)
		{
			clicked = true;
			souvenirPopup.Play();
		}
	}
}
