/*
 * Button handler that makes the passport insert and open the profile page.
 */
using UnityEngine;

public class PassportCreateManualButton : MonoBehaviour {
  public Passport Passport;

  void Clicked() {
    Passport.CreateManually ();
  }
}
