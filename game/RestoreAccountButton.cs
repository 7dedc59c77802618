/*
 * Switches the start screen from the registration view to the restore view, firing the Animator
 * trigger only while registration is showing.
 */
using UnityEngine;

public class RestoreAccountButton : MonoBehaviour {

    public RegistrationButtonsController ButtonsController;

    public void Clicked()
    {
        if (ButtonsController.ShowingRegistration)
        {
            ButtonsController.GetComponent<Animator>().SetTrigger("SwitchToRestoreView");
            ButtonsController.ShowingRegistration = false;
        }
    }
}
