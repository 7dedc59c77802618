/*
 * Button handler that opens the unlock popup for its location page.
 */
using UnityEngine;

public class PassportLocationPageUnlockButton : MonoBehaviour {
  public PassportLocationPage LocationPage;

  void Clicked() {
    LocationPage.Unlock ();
  }
}
