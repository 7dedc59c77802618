/*
 * Sends the start screen's password-restore and email-login requests to the game server and turns
 * the JSON replies into popups or a hand-off to StartupScript. Both public methods share
 * clickFreezed: it is set before a request or an error popup and cleared by enableClick after a
 * short delay, so clicks made while it is set are ignored. A reply counts only when it has success
 * true and a code that parses as an integer. Code 0 is success and code 1 shows an error; other
 * codes or a null reply show nothing. ShowingRegistration is read and flipped by the buttons that
 * switch views.
 */
using I2.Loc;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class RegistrationButtonsController : MonoBehaviour
{
    public StartupScript StartUpController;
    /// <summary>
    /// True from the moment a request or error popup starts until enableClick's delay runs out;
    /// while it is set, both public methods do nothing.
    /// </summary>
    private bool clickFreezed;
    /// <summary>
    /// Tracks which view the Animator shows; the restore and back buttons fire their trigger only
    /// when this says the other view is showing.
    /// </summary>
    public bool ShowingRegistration = true;

    public void SendPassword(RestoreInputField inputField)
    {
        if (inputField.IsValidEmail() && !clickFreezed)
        {
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("e", inputField.GetText());
            Debug.Log(inputField.GetText());

            // The flag is set before the post so a second click during the request is dropped; it
            // is cleared only from the reply callback, via enableClick.
            clickFreezed = true;

            WwwManager.DoPost(WwwManager.API_URL + "restore_password.php", parameters, delegate (string results)
            {
                // The unfreeze is scheduled first in the callback, so clicks are re-enabled 0.4
                // seconds after any reply, including a null one.
                StartCoroutine(enableClick(0.4f));
                if (results != null)
                {
                    IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(results);
                    Debug.Log(results);
                    if (jsonDictionary.Contains("success") && (bool)jsonDictionary["success"])
                    {
                        int code = -1;
                        // Appending string.Empty turns whatever the JSON parser produced for code,
                        // a number or a string, into text so TryParse handles both; a missing or
                        // non-integer code leaves the reply ignored.
                        if (int.TryParse(jsonDictionary["code"] + string.Empty, out code))
                        {
                            if (code == 0)
                            {
                                TextPopupScript.Show(ScriptLocalization.Get("Start Screen/START_SCREEN_NEW_PASSWORD_SENT_TITLE"), ScriptLocalization.Get("Start Screen/START_SCREEN_NEW_PASSWORD_SENT_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"));
                            }
                            else if (code == 1)
                            {
                                inputField.ShowError();
                                TextPopupScript.Show(ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_EMAIL_TITLE"), ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_EMAIL_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"));
                            }
                        }
                    }
                }
            });
        }
        else if (!clickFreezed)
        {
            // The email failed validation: the flag is still set briefly so repeated clicks can't
            // stack invalid-email popups.
            clickFreezed = true;
            StartCoroutine(enableClick(0.4f));
            inputField.ShowError();
            TextPopupScript.Show(ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_EMAIL_TITLE"), ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_EMAIL_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"));
        }
    }

    /// <summary>
    /// Only the email is validated locally; the password is sent as typed.
    /// </summary>
    public void Login(RestoreInputField emailInputField, RestoreInputField passwordInputField)
    {
        if (emailInputField.IsValidEmail() && !clickFreezed)
        {
            clickFreezed = true;
            Dictionary<string, string> parameters = new Dictionary<string, string>();
            parameters.Add("e", emailInputField.GetText());
            parameters.Add("p", passwordInputField.GetText());

            WwwManager.DoPost(WwwManager.API_URL + "login_email.php", parameters, delegate (string results)
            {
                // Login waits 0.8 seconds after the reply before unfreezing, twice the restore
                // delay.
                StartCoroutine(enableClick(0.8f));
                if (results != null)
                {
                    IDictionary jsonDictionary = (IDictionary)MiniJSON.Json.Deserialize(results);
                    Debug.Log(results);
                    if (jsonDictionary.Contains("success") && (bool)jsonDictionary["success"])
                    {
                        int code = -1;
                        if (int.TryParse(jsonDictionary["code"] + string.Empty, out code))
                        {
                            if (code == 0)
                            {
                                // On code 0 the loading object is shown and JUST_LOGGED_IN is
                                // stored before CheckRegistration takes over the startup flow.
                                StartUpController.LoadingObject.SetActive(true);
                                PlayerPrefs.SetInt("JUST_LOGGED_IN", 1);
                                Facebook.Unity.FB.LogAppEvent(Facebook.Unity.AppEventName.CompletedRegistration);
                                StartUpController.CheckRegistration();
                            }
                            else if (code == 1)
                            {
                                TextPopupScript.Show(ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_LOGIN_TITLE"), ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_LOGIN_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"));
                            }
                        }
                    }
                }
            });
        }
        else if (!clickFreezed)
        {
            emailInputField.ShowError();
            clickFreezed = true;
            StartCoroutine(enableClick(0.4f));
            TextPopupScript.Show(ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_EMAIL_TITLE"), ScriptLocalization.Get("Start Screen/START_SCREEN_INVALID_EMAIL_TEXT"), ScriptLocalization.Get("Common texts/COMMON_OK"));
        }
    }

    /// <summary>
    /// Coroutine that clears clickFreezed after the given number of seconds; Yielders.Get supplies
    /// the wait object.
    /// </summary>
    public IEnumerator enableClick(float time)
    {
        yield return Yielders.Get(time);
        clickFreezed = false;
    }
}
