/*
 * Ends the robbery character animation by showing the result popup and hiding the character.
 */
using UnityEngine;

public class RobbedAnimationScript : MonoBehaviour {

    public RobbedPopupScript RobbedPopup;
	public GameObject Character;

    private void RobbedAnimationLaugh () {

    }

    private void RobbedAnimationComplete () {
        RobbedPopup.ShowPopup ();
		Character.SetActive(false);
    }
}
