/*
 * Button that runs the popup's yes callback, if any, and closes the popup.
 */
using UnityEngine;

public class TextPopupYesButton : MonoBehaviour
{
    public TextPopupScript TextPopupScript;

    public void Clicked()
    {
        TextPopupScript.YesClicked();
    }
}
