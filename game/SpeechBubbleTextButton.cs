/*
 * Closes the linked speech bubble on the first mouse-button release that comes at least one second
 * after this component starts; any later release is ignored.
 */
using UnityEngine;
using System.Collections;

public class SpeechBubbleTextButton : MonoBehaviour
{

    public SpeechBubble SpeechBubble;
    bool clicked;
    bool allowClick;
    
    // Use this for initialization
    void Start()
    {
        StartCoroutine(slowAllowClick());
    }

    IEnumerator slowAllowClick() {
        yield return Yielders.Get(1);
        allowClick = true;
    }

    void Update()
    {
        if (allowClick && !clicked && Input.GetMouseButtonUp(0))
        {
            clicked = true;
            this.SpeechBubble.Close();
        }
    }

}
