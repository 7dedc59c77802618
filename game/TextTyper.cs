/*
 * Types text into the attached TextMeshPro one character at a time; WriteLetters must be run as a
 * coroutine.
 */
using UnityEngine;
using System.Collections;
using TMPro;

public class TextTyper : MonoBehaviour
{
    public TextMeshPro TextObject;

    // -----

    void OnEnable()
    {
        // The Inspector value is replaced by this object's own TextMeshPro, and the text is
        // cleared.
        TextObject = gameObject.GetComponent<TextMeshPro>();
        TextObject.text = string.Empty;
    }

    public IEnumerator WriteLetters(string text, float timeBetweenLetters = 0.4f)
    {
        yield return Yielders.Get(timeBetweenLetters);
        char[] lettersArray = text.ToCharArray();
        int lettersCount = lettersArray.Length;
        // Each letter waits its turn after an initial wait; for example, "Hi" at 0.4 s shows H at
        // 0.4 s and i at 0.8 s, and the coroutine ends at 1.2 s.
        for (int a=0; a<lettersCount; a++)
        {
            // Write next letter
            TextObject.text += lettersArray[a];
            yield return Yielders.Get(timeBetweenLetters);
        }
    }
}
