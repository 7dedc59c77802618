/*
 * Clicking this button asks the passport to save the user profile.
 */
using UnityEngine;

public class PassportSaveProfileButton : MonoBehaviour
{
    public Passport Passport;

    private void Clicked()
    {
        Passport.SaveUserProfile();
    }
}
