/*
 * Passes its email and password fields to the controller's Login when clicked.
 */
using UnityEngine;

public class StartScreenLoginButton : MonoBehaviour
{

    public RegistrationButtonsController Controller;
    public RestoreInputField EmailInputField;
    public RestoreInputField PasswordInputField;

    void Clicked()
    {
        Controller.Login(EmailInputField, PasswordInputField);
    }
}
