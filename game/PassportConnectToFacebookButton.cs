/*
 * Button handler that starts the passport's Facebook connection flow.
 */
using UnityEngine;

public class PassportConnectToFacebookButton : MonoBehaviour {
  public Passport Passport;

  void Clicked() {
    Passport.ConnectWithFacebook();
  }
}
