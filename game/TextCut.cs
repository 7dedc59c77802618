using UnityEngine;
using TMPro;

/// <summary>
/// Replaces each "¤" marker with a line break in the attached text.
/// </summary>
public class TextCut : MonoBehaviour {

	// Use this for initialization
	void Awake () {
        // Runs once in Awake so the text is fixed before its first frame.
        this.OnGUI();
	}

	void Start () {
		
	}

    // Update is called once per frame
    void Update()
    {

    }

    void OnGUI()
    {

        // Check if there is both a text mesh and a text mesh pro
        TextMesh textMesh = this.gameObject.GetComponent<TextMesh>();
        TextMeshPro textMeshPro = this.gameObject.GetComponent<TextMeshPro>();

        string text = string.Empty;
        // Prefers TextMesh; if neither component exists, the TextMeshPro access throws.
        if (textMesh == null)
        {
            text = textMeshPro.text;
        }
        else
        {
            text = textMesh.text;
        }

        int pos;
        while (true)
        {
            pos = text.LastIndexOf("¤");
            if (pos == -1)
                break;

            // The marker is one character, so the text resumes at pos + 1.
            text = text.Substring(0, pos) + "\n" + text.Substring(pos + 1);
        }

        if (textMesh == null)
        {
            textMeshPro.text = text;
        }
        else
        {
            textMesh.text = text;
        }
    }

}
