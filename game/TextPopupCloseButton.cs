/*
 * Button that closes its text popup without running either callback.
 */
using UnityEngine;

public class TextPopupCloseButton : MonoBehaviour
{
    public TextPopupScript TextPopupScript;

    public void Clicked()
    {
        TextPopupScript.Close();
    }
}
