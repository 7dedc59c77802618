/*
 * Clicking flips the passport to the page of the forced city.
 */
using UnityEngine;

public class PassportLocationRibbon : MonoBehaviour {
  public Passport Passport;

  void Clicked() {
    Passport.ShowCurrentLocation ();
  }
}
