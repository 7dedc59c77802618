/*
 * Fills one passport page from a server location dictionary: name, unlock price and one of three
 * states. A visited location shows its arrival stamp, souvenirs and stars, plus the completed
 * stamp once all four stars are claimed. A coming-soon location swaps the star area for a notice.
 * Otherwise a lock with star progress is shown in the player's own passport. CheckCompleted
 * handles a newly claimed star and plays the stamp animation instead of just showing it.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using TMPro;

public class PassportLocationPage : PassportPage {

  public Passport Passport;

  public long LocationId;
  public string LocationName;
  public int LocationUnlockPrice;

  public TextMeshPro LocationNameText;
  public PassportStamp ArrivedStamp;
  public GameObject CompletedStamp;
  public PassportMyProfilePage MyProfile;
  public PassportLocationSouvenir Souvenir1;
  public PassportLocationSouvenir Souvenir2;
  public PassportLocationSouvenir Souvenir3;
  public GameObject StarsContainer;
  public PassportStar Star1;
  public PassportStar Star2;
  public PassportStar Star3;
  public PassportStar Star4;
  public GameObject ComingSoonContainer;
  public GameObject LockedContainer;
  public TextMeshPro LockedStarsDescription;
  public TextMeshPro LockedStars;

  public Sprite LeftCurrentPageSprite;
  public GameObject LeftPageCorner;
  
  public void SetLocation (System.Collections.IDictionary location) {
    // TryParse keeps 0 for a non-numeric id. unlock_price, visited, coming_soon and stars_required
    // must hold integer text, because int.Parse is used for them.
    Int64.TryParse (location ["id"]+"", out LocationId);
    LocationName = location ["name"]+"";
    LocationNameText.text = LocationName;
    LocationUnlockPrice = int.Parse (location ["unlock_price"] + "");

    bool visited = int.Parse (location ["visited"]+"") == 1;
    bool comingSoon = int.Parse (location ["coming_soon"]+"") == 1;
    // On the current city, this page's left half uses the current-page sprite, and the previous
    // page's right half gets the same sprite mirrored. That relies on PreviousPage being set
    // before this call.
    if (LocationId == Player.currentCityId) {
      LeftPage.GetComponent<SpriteRenderer>().sprite = LeftCurrentPageSprite;
      LeftPage.GetComponent<SpriteRenderer>().flipX = false;
      LeftPageCorner.SetActive(true);
      if (PreviousPage != null && PreviousPage.RightPage != null) {
        PreviousPage.RightPage.GetComponent<SpriteRenderer>().sprite = LeftCurrentPageSprite;
        PreviousPage.RightPage.GetComponent<SpriteRenderer>().flipX = true;
      }
    }

    if (visited) {
      ArrivedStamp.GetComponent<SpriteRenderer>().sprite = Passport.GetArrivedStampSprite(LocationId);
      ArrivedStamp.gameObject.SetActive(true);

      var souvenirs = location["souvenirs"] as System.Collections.IList;
      // Entries 0 and 1 fill Souvenir1 and Souvenir2. Every later entry goes to Souvenir3, so with
      // more than three the last one wins. Stars follow the same pattern, with Star4 taking index
      // 3 and above.
      for (int i = 0; i < souvenirs.Count; i++) {
        if (i == 0) {
          Souvenir1.SetSouvenir (souvenirs[i] as System.Collections.IDictionary, location);
        } else if (i == 1) {
          Souvenir2.SetSouvenir (souvenirs[i] as System.Collections.IDictionary, location);
        } else {
          Souvenir3.SetSouvenir (souvenirs[i] as System.Collections.IDictionary, location);
        }
      }

      var stars = location["stars"] as System.Collections.IList;
      for (int i = 0; i < stars.Count; i++) {
        if (i == 0) {
          Star1.SetStar (stars[i] as System.Collections.IDictionary, location);
        } else if (i == 1) {
          Star2.SetStar (stars[i] as System.Collections.IDictionary, location);
        } else if (i == 2) {
          Star3.SetStar (stars[i] as System.Collections.IDictionary, location);
        } else {
          Star4.SetStar (stars[i] as System.Collections.IDictionary, location);
        }
      }

      // All four star slots must report Claimed. A slot not given a star here keeps its previous
      // state.
      if (Star1.Claimed && Star2.Claimed && Star3.Claimed && Star4.Claimed) {
        CompletedStamp.SetActive (true);
        CompletedStamp.GetComponent<PassportStamp>().Show();
      }
    } else if (comingSoon) {
      StarsContainer.SetActive (false);
      ComingSoonContainer.SetActive (true);
    } else {
      int starsRequired = int.Parse (location ["stars_required"]+"");
      // The lock shows only in the player's own passport, when the stars required exceed the
      // current stars. For example, 10 required with 6 owned shows "6/10", and [0] in the
      // description becomes 10.
      if ((string.IsNullOrEmpty (Passport.FriendId) && starsRequired > CurrencyManager.Stars)) {
        LockedContainer.SetActive (true);
        LockedStarsDescription.text = I2.Loc.ScriptLocalization.Get("Unlock city/UNLOCK_CITY_STARS_TEXT").Replace ("[0]", starsRequired + "");
        LockedStars.text = CurrencyManager.Stars + "/" + starsRequired;
      }
    }
  }

  /// <summary>
  /// Adds a star to the profile count. Completing the city sets the CityFireworks.Show flag and
  /// plays the stamp animation.
  /// </summary>
  public void CheckCompleted () {
    MyProfile.IncreaseStars();

    if (Star1.Claimed && Star2.Claimed && Star3.Claimed && Star4.Claimed) {
      CityFireworks.Show = true;

      CompletedStamp.SetActive (true);
      CompletedStamp.GetComponent<PassportStamp>().Stamp();
    }
  }

  public void Unlock() {
    UnlockCityPopup.ShowUnlockPopup (LocationId, LocationName, LocationUnlockPrice);
  }
}
