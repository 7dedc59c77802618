/*
 * Toggles the settings animator's Expanded flag; a tutorial click does the same as a normal click.
 */
using UnityEngine;

public class SettingsExpandButton : MonoBehaviour
{
    public Animator SettingsAnimator;

    private void Clicked()
    {
        if (SettingsAnimator != null)
        {
            SettingsAnimator.SetBool("Expanded", !SettingsAnimator.GetBool("Expanded"));
        }
    }

    private void TutorialClicked()
    {
        Clicked();
    }
}
