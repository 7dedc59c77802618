/*
 * A text entry box drawn with a TextMeshPro label, fed by physical keys on desktop and by the
 * touch keyboard on mobile. enteredString holds the real text and tmp.text what is shown, which is
 * asterisks when Password is set. Setting Selected to true opens the touch keyboard on mobile;
 * Update then copies its text each frame and trims it when done. GetText returns the real text,
 * while IsValidEmail checks the shown text.
 */
using TMPro;
using UnityEngine;
using System.Text.RegularExpressions;

public class RestoreInputField : MonoBehaviour
{
    public TextMeshPro tmp;
    public TouchScreenKeyboardType KeybordType;
    public InputTextField NextTextField;
    public GameObject ErrorBackground;
    public bool Password;

    /// <summary>
    /// Non-null only while a touch keyboard opened by the Selected setter is active; Update sets it
    /// back to null once the keyboard reports done.
    /// </summary>
    private TouchScreenKeyboard keyboard;

    private string enteredString = string.Empty;
    /// <summary>
    /// Last touch-keyboard text copied, so the label is rebuilt only when that text changes.
    /// </summary>
    private string oldText = string.Empty;
    private bool down = false;
    private bool selected = false;
    /// <summary>
    /// Limit on shown characters for typed keys, checked against tmp.text before each append.
    /// </summary>
    public int maxChars = 20;

    // Use this for initialization
    void Start()
    {
        ErrorBackground.SetActive(false);
    }

    private void Clicked()
    {
        Selected = true;
        ErrorBackground.SetActive(false);
    }

    void Update()
    {
        if (Selected)
        {
            // Selection ends when KeyboardManager reports open, or on any mouse press, Tab or
            // return.
            if (KeyboardManager.Open)
            {
                Selected = false;
            }
            if (Input.GetMouseButtonDown(0))
            {
                Selected = false;
            }
            
            if (Input.GetKeyDown(KeyCode.Tab))
            {
                // Tab deselects this field and selects NextTextField when one is set.
                Selected = false;
                if (NextTextField != null)
                {
                    NextTextField.Selected = true;
                }
            }
            if (Input.anyKeyDown)
            {
                char currentKey;
                string inputSring = Input.inputString;

                // inputString can hold several characters in one frame; each is handled in order,
                // so a backspace followed by a letter replaces the last character.
                for (int i = 0; i < inputSring.Length; i++)
                {
                    currentKey = inputSring[i];
                    if (currentKey == "\b"[0])
                    {
                        //backspace
                        if (tmp.text.Length != 0)
                        {
                            // Backspace trims one character from both the shown and the real text,
                            // so with Password the last asterisk and the last real character go
                            // together.
                            tmp.text = tmp.text.Substring(0, tmp.text.Length - 1);
                            enteredString = enteredString.Substring(0, enteredString.Length - 1);
                        }
                    }
                    else if (currentKey == "\n"[0] || currentKey == "\r"[0])
                    {
                        //enter/return
                        Selected = false;
                    }
                    else
                    {
                        char keyChar = currentKey;
                        if (Password)
                        {
                            keyChar = '*';
                        }
                        // Example: with maxChars 20 and 20 characters shown, further keys are
                        // dropped.
                        if (tmp.text.Length < maxChars)
                        {
                            tmp.text += keyChar;
                            enteredString += currentKey;
                        }
                    }
                }

            }
        }
        if (keyboard != null)
        {
            if (keyboard.done)
            {
                // Finishing the touch keyboard clears the selection and trims the entered text.
                Selected = false;
                keyboard = null;
                // On done the text is trimmed and the label rebuilt, so " abc " becomes "abc",
                // shown as three asterisks for a password.
                enteredString = enteredString.Trim();
                tmp.text = Password ? new string('*', enteredString.Length) : enteredString;
                oldText = enteredString;
            }
            else
            {
                // Only changes are applied, so the label isn't rebuilt every frame.
                if (oldText != keyboard.text)
                {
                    enteredString = keyboard.text;
                    tmp.text = Password ? new string('*', enteredString.Length) : enteredString;
                    oldText = keyboard.text;
                }
            }
        }
    }
    public void SetText(string text)
    {
        // Text set from code is trimmed and shown as is.
        enteredString = text.Trim();
        tmp.text = enteredString;
    }
    public string GetText()
    {
        return enteredString;
    }

    public bool Selected
    {
        get
        {
            return selected;
        }
        set
        {
            selected = value;
            if (selected)
            {
                if (Application.isMobilePlatform)
                {
                    if (Password)
                    {
                        // The fifth argument of TouchScreenKeyboard.Open is the secure flag, so
                        // password fields get a masked system keyboard; either keyboard starts
                        // with the current text.
                        keyboard = TouchScreenKeyboard.Open(enteredString, KeybordType, false, false, true);
                    } else
                    {
                        keyboard = TouchScreenKeyboard.Open(enteredString, KeybordType, false, false, false);
                    }
                }
                // If nothing has been entered, whatever tmp shows is cleared on selection.
                if (enteredString.Length <= 0)
                {
                    tmp.text = string.Empty;
                }
            }
        }
    }

    public bool IsValidEmail()
    {
        string MatchEmailPattern =
            @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
            + @"([-a-z0-9ÅÄÖåäö!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
            + @"@[a-z0-9ÅÄÖåäö][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(MatchEmailPattern, RegexOptions.IgnoreCase).IsMatch(this.tmp.text);
    }

    public void ShowError()
    {
        ErrorBackground.SetActive(true);
    }
}
