/*
 * Switches the start screen back to the registration view, firing the Animator trigger only while
 * the restore view is showing.
 */
using UnityEngine;

public class StartScreenBackButton : MonoBehaviour
{
    public RegistrationButtonsController ButtonsController;

    public void Clicked()
    {
        if (!ButtonsController.ShowingRegistration)
        {
            ButtonsController.GetComponent<Animator>().SetTrigger("SwitchToRegistrationView");
            ButtonsController.ShowingRegistration = true;
        }
    }
}
