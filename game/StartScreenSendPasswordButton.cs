/*
 * Passes its field to the controller's SendPassword when clicked.
 */
using UnityEngine;

public class StartScreenSendPasswordButton : MonoBehaviour
{
    public RegistrationButtonsController Controller;
    public RestoreInputField InputField;

    void Clicked()
    {
        Controller.SendPassword(InputField);
    }
}
