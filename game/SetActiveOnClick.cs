/*
 * Activates the target object on click and, when setThisButtonInactive is set, hides this button.
 */
using UnityEngine;

public class SetActiveOnClick : MonoBehaviour {

	public GameObject ObjectToSetActive;
    public bool setThisButtonInactive;

	public void Clicked () {
		ObjectToSetActive.SetActive(true);
        if (setThisButtonInactive)
        {
            gameObject.SetActive(false);
        }
	}
}
