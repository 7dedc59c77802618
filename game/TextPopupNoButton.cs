/*
 * Button that runs the popup's no callback, if any, and closes the popup.
 */
using UnityEngine;

public class TextPopupNoButton : MonoBehaviour
{
    public TextPopupScript TextPopupScript;

    public void Clicked()
    {
        TextPopupScript.NoClicked();
    }
}
