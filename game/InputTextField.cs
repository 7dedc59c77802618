using UnityEngine;
using TMPro;
using System.Text.RegularExpressions;

// Text field of the passport profile (name, email): typed with the keys in the editor and through
// TouchScreenKeyboard on phones, shown in tmp (masked with '*' for passwords).
public class InputTextField : MonoBehaviour
{
	public TextMeshPro tmp;
	public TouchScreenKeyboardType KeybordType = TouchScreenKeyboardType.Default;
	public InputTextField NextTextField;
	public GameObject ErrorBackground;
	public bool Password;
	public int maxChars = 40;

	private TouchScreenKeyboard keyboard;
	private string enteredString = string.Empty;
	private string oldText = string.Empty;
	private bool selected = false;

	const string MatchEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
		+ @"([-a-z0-9ÅÄÖåäö!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
		+ @"@[a-z0-9ÅÄÖåäö][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

	void Start()
	{
		SetError(false);
	}

	void Clicked()
	{
		Selected = true;
		SetError(false);
	}

	void Update()
	{
		if (Selected)
		{
			// A press anywhere ends the typing; the tap that selects comes after this check
			if (Input.GetMouseButtonDown(0))
			{
				Selected = false;
			}
			if (Input.GetKeyDown(KeyCode.Tab))
			{
				Selected = false;
				if (NextTextField != null)
				{
					NextTextField.Selected = true;
				}
			}
			if (Input.anyKeyDown)
			{
				foreach (char c in Input.inputString)
				{
					if (c == '\b')
					{
						if (enteredString.Length != 0)
						{
							enteredString = enteredString.Substring(0, enteredString.Length - 1);
							showText();
						}
					}
					else if (c == '\n' || c == '\r')
					{
						Selected = false;
					}
					else if (enteredString.Length < maxChars)
					{
						enteredString += c;
						showText();
					}
				}
			}
		}

		if (keyboard != null)
		{
			if (keyboard.done)
			{
				// The keyboard closed: typing ends and the text is trimmed
				selected = false;
				keyboard = null;
				enteredString = enteredString.Trim();
				oldText = enteredString;
				showText();
			}
			else if (oldText != keyboard.text)
			{
				enteredString = keyboard.text;
				oldText = keyboard.text;
				showText();
			}
		}
	}

	public void SetText(string text)
	{
		enteredString = (text ?? string.Empty).Trim();
		showText();
	}

	public string GetText()
	{
		return enteredString;
	}

	// Shows or hides the red error background
	public void SetError(bool error)
	{
		if (ErrorBackground != null)
		{
			ErrorBackground.SetActive(error);
		}
	}

	public bool IsValidEmail()
	{
		return new Regex(MatchEmailPattern, RegexOptions.IgnoreCase).IsMatch(enteredString);
	}

	// Selecting opens the touch keyboard on phones; setting it again while open would open another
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
					keyboard = TouchScreenKeyboard.Open(enteredString, KeybordType, false, false, Password);
				}
				// An empty field drops its placeholder text
				if (enteredString.Length <= 0)
				{
					tmp.text = string.Empty;
				}
			}
		}
	}

	private void showText()
	{
		tmp.text = Password ? new string('*', enteredString.Length) : enteredString;
	}
}
