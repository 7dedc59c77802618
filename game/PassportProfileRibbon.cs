/*
 * Clicking the profile ribbon opens the player's own profile in the passport.
 */
using UnityEngine;

public class PassportProfileRibbon : MonoBehaviour {
    public Passport Passport;

	private void Clicked()
    {
        Passport.ShowMyProfile();
    }
}
