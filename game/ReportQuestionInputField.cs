/*
 * A TextMeshPro text field with two input paths. On desktop, Update reads Input.inputString while
 * Selected; on mobile, setting Selected opens a TouchScreenKeyboard whose text Update mirrors.
 * enteredString holds the real text and tmp.text the shown text, which differ only when Password
 * masks characters with '*'.
 */
using UnityEngine;
using TMPro;
using System.Text.RegularExpressions;

public class ReportQuestionInputField : MonoBehaviour
{
	public int maxChars = 20; // Change this to set limit
	private string enteredString = string.Empty;

	public GameObject DefaultLabel = null;
	public TextMeshPro tmp = null;
	private string oldText = string.Empty;
	private TouchScreenKeyboard keyboard;
	public TouchScreenKeyboardType KeybordType = TouchScreenKeyboardType.Default;

	public InputTextField NextTextField = null;
	public bool Password = false;

	private bool down = false;
	private bool selected = false;

	void Clicked()
	{
		DefaultLabel.SetActive(false);
		Selected = true;
	}

	void Update()
	{

		if (Selected)
		{
			if (Input.GetMouseButtonDown(0))
			{
				Selected = false;
			}
			if(Input.GetKeyDown(KeyCode.Tab))
			{
				Selected = false;
				if(NextTextField != null)
				{
					NextTextField.Selected = true;
				}
			}
			if (Input.anyKeyDown)
			{
				foreach (char c in Input.inputString)
				{
					// Backspace removes one character from both strings; for example, "ab" becomes
					// "a". Nothing happens when the display is empty.
					if (c == "\b"[0])
					{
						if (tmp.text.Length != 0)
						{
							tmp.text = tmp.text.Substring(0, tmp.text.Length - 1);
							enteredString = enteredString.Substring(0, enteredString.Length - 1);
						}
					}
					else if (c == "\n"[0] || c == "\r"[0]) // enter/return
					{
						Selected = false;
					}
					else
					{
						char tempC = c;
						if (Password)
						{
							tempC = '*';
						}
						// The limit is checked on the shown text, so with maxChars 20 the 21st
						// character is dropped.
						if (tmp.text.Length < maxChars)
						{
							
							tmp.text += tempC;
							enteredString += c;
						}
					}
				}
			}
		}

		if (keyboard != null)
		{
			if (keyboard.done)
			{
				{
					// Deselects the field; setting Selected true would open a new
					// keyboard.
					Selected = false;
					keyboard = null;
					// When the keyboard closes, the text is trimmed and both strings are synced.
					enteredString = enteredString.Trim();
					tmp.text = enteredString;
					oldText = enteredString;
				}
			}
			else
			{
				if (oldText != keyboard.text)
				{
					string tempChar = keyboard.text;
					tempChar = tempChar.Replace(" ", string.Empty);
					{
						enteredString = keyboard.text;
						tmp.text = enteredString;
						oldText = keyboard.text;
					}	
				}
			}
		}
	}

	public void SetText(string text)
	{
		enteredString = text.Trim();
		tmp.text = enteredString;
	}

	public string GetText()
	{
		return enteredString;
	}

	public bool Selected
	{
		get { return selected; }
		set
		{
			this.selected = value;
			if (this.selected)
			{
				if (Application.isMobilePlatform)
				{
					if (Password)
					{
						// The last Open argument is the secure flag, so password fields get a
						// masked mobile keyboard.
						keyboard = TouchScreenKeyboard.Open(enteredString, KeybordType, false, false, true);
					}
					else
					{
						keyboard = TouchScreenKeyboard.Open(enteredString, KeybordType, false, false, false);
					}
				}
				// Empties the display when nothing has been typed yet.
				if (enteredString.Length <= 0)
				{
					tmp.text = string.Empty;
				}
			}
		}
	}

	const string MatchEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
		+ @"([-a-z0-9ÅÄÖåäö!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
		+ @"@[a-z0-9ÅÄÖåäö][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

	public bool IsValidEmail()
	{
		// Matches against tmp.text, not enteredString, so a Password field is tested against its
		// '*' characters.
		return new Regex(MatchEmailPattern, RegexOptions.IgnoreCase).IsMatch(this.tmp.text);
	}
}
