/*
 * Builds and drives a flip-book passport. Pages placed in the scene are linked into a
 * previous/next chain, and a server request then adds one page per returned location, cloned from
 * a template. For a friend's passport the profile UI is hidden; otherwise the user's profile
 * fields are filled in, and that choice decides the opening page. Update walks currentPage toward
 * FlipToPage one page at a time through FlipTo, whose animation callbacks chain the steps while
 * animating blocks new flips. Horizontal swipes and the buttons only move FlipToPage. Several
 * methods share manualPageAdded, which makes sure the profile page is inserted at index 1 only
 * once.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System;

public class Passport : MonoBehaviour
{
  /// <summary>
  /// Static, so the value lives beyond this component. A value of 0 means unset, and Awake then
  /// replaces it with the player's current city. It is the location that ShowCurrentLocation and
  /// getCurrentLocationWithOffset look for.
  /// </summary>
  public static long ForceCityId = 0;
  public string FriendId;
  public GameObject Tutorial;
  public GameObject CityOverlay;
  public PassportStarRibbon StarRibbon;
  public PassportProfileRibbon ProfileRibbon;

  /// <summary>
  /// Target page index. Update clamps it into [minPage, Pages.Count - 1] and flips one page at a
  /// time toward it.
  /// </summary>
  public int FlipToPage;
  /// <summary>
  /// Index into Pages of the page now shown. It changes in FlipTo's completion callbacks, or where
  /// Start and parseUserObject choose the opening page.
  /// </summary>
  public int currentPage = 0;
  /// <summary>
  /// Lowest index that FlipToPage may take in Update and in backward swipes. It becomes 1 once the
  /// profile page is inserted or a friend's passport is shown.
  /// </summary>
  public int minPage = 0;
  public GameObject PageTemplate;
  public GameObject Loading;
  public GameObject SelectPopup;
  public PassportPage[] ExistingPages;
  /// <summary>
  /// Flip order. Each page's PreviousPage and NextPage must match its neighbours here, so every
  /// insert also rewires those links.
  /// </summary>
  public IList<PassportPage> Pages;
  /// <summary>
  /// True while a chain of flips runs. Update starts nothing new until FlipTo's last callback
  /// clears it.
  /// </summary>
  bool animating = false;
  public Sprite[] SightSprites;
  public Sprite[] StampSprites;
  public PassportMyProfilePage ProfilePage;
  public InputTextField NameTextField;
  public InputTextField EmailTextField;
  public PassportGenderSelect GenderSelect;
  public PassportNationaliySelect NationaliySelect;
  public PassportYobSelect YobSelect;
  public string FacebookUserId;

  public AudioSource flipSound;

  void Awake ()
  {
    FacebookMethods.ActivateApp ();

    // Each recognised key only sets a flag or a field. The bundle is cleared afterwards either
    // way.
    Dictionary<string, string> parameterBundle = ParameterPassing.GetParameterBundle ();
    if (parameterBundle != null) {
      if (parameterBundle.ContainsKey ("force_current_location")) {
        forceCurrentCity = true;
      }
      if (parameterBundle.ContainsKey ("set_show_after_passport")) {
        Postcard.ShowAfterPassport = true;
      }
      if (parameterBundle.ContainsKey ("friend_id")) {
        // Appending "" turns the stored value into a string.
        FriendId = parameterBundle ["friend_id"] + "";
      }
    }
    ParameterPassing.ClearParameters ();

    if (ForceCityId == 0) {
      ForceCityId = Player.currentCityId;
    }

    // Hides every PassportPage under this object. Only the page chosen as the opening page is
    // activated later.
    PassportPage[] existingPages = GetComponentsInChildren<PassportPage> ();
    foreach (PassportPage p in existingPages) {
      p.gameObject.SetActive (false);
    }
  }

	void Start ()
	{
		Pages = new List<PassportPage>();
		PassportPage prevPage = null;

		// ExistingPages are linked in inspector order, with each page's NextPage set once its
		// successor is known.
		foreach (var p in ExistingPages) {
			Pages.Add (p);
			PassportPage passportPage = p.GetComponent<PassportPage> ();
			passportPage.PreviousPage = prevPage;
			if (prevPage != null) {
				prevPage.NextPage = passportPage;
			}
			prevPage = passportPage;
		}

		var parameters = new Dictionary<String,String> ();
		// The "f" parameter is sent only when a friend id was passed in.
		if (!string.IsNullOrEmpty(FriendId)) {
			parameters.Add ("f", FriendId);
		}
		WwwManager.DoPost (WwwManager.API_URL + "get_passport.php", parameters, results => {
			// With a null or non-dictionary result, only the ExistingPages remain in Pages.
			if (results != null) {
				var dictionary = Json.Deserialize(results) as System.Collections.IDictionary;
				if (dictionary != null) {
					var data = dictionary ["data"] as System.Collections.IDictionary;
					var list = data ["locations"] as System.Collections.IList;
					for (int i = 0; i < list.Count; i++) {
						// Each clone gets the template's parent, scale and local position, so
						// every location page sits at the same spot in the stack.
						var go = GameObject.Instantiate (PageTemplate) as GameObject;
						go.GetComponent<PassportLocationPage>();
						go.name = "Page " + (i+1);
						go.transform.parent = PageTemplate.transform.parent;
						go.transform.localScale = PageTemplate.transform.localScale;
						go.transform.localPosition = PageTemplate.transform.localPosition;

						var locationPage = go.GetComponent<PassportLocationPage>();
						// PreviousPage must be set before SetLocation, which reads it to re-skin
						// the previous page when this location is the current city.
						locationPage.PreviousPage = prevPage;
						locationPage.SetLocation (list[i] as System.Collections.IDictionary);
						Pages.Add(locationPage);

						if (prevPage != null) {
							prevPage.NextPage = locationPage;
						}
						prevPage = locationPage;
					}

					// Friend view: it opens a few pages away from the ForceCityId page, and
					// ShowCurrentLocation then sets FlipToPage to that page. If no page matches,
					// FlipToPage stays at 1. minPage 1 keeps page 0 out of reach.
					if (!string.IsNullOrEmpty(FriendId)) {
						ProfileRibbon.gameObject.SetActive (false);
						StarRibbon.gameObject.SetActive (false);
						ProfilePage.gameObject.SetActive (false);
						currentPage = getCurrentLocationWithOffset ();
						Pages [currentPage].gameObject.SetActive (true);
						FlipToPage = 1;
						minPage = 1;
					  ShowCurrentLocation ();

					} else {
						var user = data["user"] as System.Collections.IDictionary;
						parseUserObject(user);

						StarRibbon.Refresh();
					}
				}
			}
		}, false);
	}

  /// <summary>
  /// Copies the server's user fields into the profile widgets. Missing keys become "", 0 or
  /// UNKNOWN. It then picks the opening page unless autoFlip is false, which ConnectWithFacebook
  /// uses so the fields are filled without moving pages.
  /// </summary>
  private void parseUserObject(System.Collections.IDictionary userObject, bool autoFlip = true) {
    bool facebookConnected = false;
    // Any non-null facebook_id counts as connected. It also stores the swipe tutorial and the
    // registration step as done in PlayerPrefs.
    if (userObject ["facebook_id"] != null) {
      FacebookUserId = userObject ["facebook_id"] + "";
      facebookConnected = true;
      PlayerPrefs.SetInt("ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART", 2);
      PlayerPrefs.SetInt("PASSPORT_SWIPED", 1);
    }
    ProfilePage.FacebookConnected = facebookConnected;

    string name = "";
    if (userObject ["name"] != null) {
      name = userObject ["name"] + "";
    }
    string email = "";
    if (userObject ["email"] != null) {
      email = userObject ["email"] + "";
    }
    long nationalityId = 0;
    string nationalityName = "";
    if (userObject ["country_id"] != null) {
      // TryParse leaves 0 when the value is not numeric.
      Int64.TryParse (userObject ["country_id"] + "", out nationalityId);
      nationalityName = userObject ["country_name"] + "";
    }
    Gender gender = Gender.UNKNOWN;
    if (userObject ["gender"] != null) {
      // The raw JSON value is compared with the strings. Any other value keeps UNKNOWN.
      if (userObject ["gender"].Equals ("MALE")) {
        gender = Gender.MALE;
      } else if (userObject ["gender"].Equals ("FEMALE")) {
        gender = Gender.FEMALE;
      }
    }
    long yob = 0;
    if (userObject ["year_of_birth"] != null) {
      Int64.TryParse (userObject ["year_of_birth"] + "", out yob);
    }

    int stars = 0;
    int total_stars = 0;
    if (userObject ["stars"] != null) {
      Int32.TryParse (userObject ["stars"] + "", out stars);
    }
    if (userObject ["total_stars"] != null) {
      Int32.TryParse (userObject ["total_stars"] + "", out total_stars);
    }

    ProfilePage.SetStars (stars, total_stars);
    NameTextField.SetText (name);
    EmailTextField.SetText (email);
    GenderSelect.CurrentGender = gender;
    NationaliySelect.SetItem (nationalityId, nationalityName);
    // Years below 1900, including the 0 left for a missing or unparseable year, leave the year
    // picker unchanged.
    if (yob >= 1900) {
      YobSelect.SetItem (yob, yob + "");
    }

    // A passport counts as created when there is an email or a Facebook connection.
    if (!string.IsNullOrEmpty (email) || facebookConnected) {
      ProfilePage.PassportCreated = true;
      if (autoFlip) {
        this.minPage = 1;
        // Needs at least two pages. For example, [A, B, C] becomes [A, Profile, B, C], with
        // A.NextPage = Profile and B.PreviousPage = Profile.
        if (!manualPageAdded) {
          manualPageAdded = true;
          Pages[0].NextPage = ProfilePage;
          ProfilePage.PreviousPage = Pages[0];
          ProfilePage.NextPage = Pages[1];
          Pages[1].PreviousPage = ProfilePage;
          Pages.Insert(1, ProfilePage);
        }
        // Opening a few pages away from the forced city means ShowCurrentLocation's new FlipToPage
        // is reached by visible flips.
        currentPage = getCurrentLocationWithOffset();
        Pages[currentPage].gameObject.SetActive(true);
        ProfilePage.gameObject.SetActive(true);
        // The profile page stays active but is moved away from the page stack unless it is the
        // opening page.
        if (Pages [currentPage] != ProfilePage) {
          ProfilePage.transform.localPosition = new Vector3 (100, 100, 100);
        }
		    ShowCurrentLocation();
        // The forced city is applied once, then reset to the player's current city.
        Passport.ForceCityId = Player.currentCityId;
      }
    } else if (forceCurrentCity) {
      currentPage = getCurrentLocationWithOffset ();
      Pages[currentPage].gameObject.SetActive(true);
      ShowCurrentLocation ();
    } else {
      ProfilePage.PassportCreated = false;
      // With no passport, page 0 is the opening page.
      if (autoFlip) {
        currentPage = 0;
        Pages[currentPage].gameObject.SetActive(true);
      }
    }

    Tutorial.SetActive (true);
  }
  
  /// <summary>
  /// Linear search by name. For example, location 7 looks for "Stamps_Arrived_7"; null is returned
  /// when nothing matches.
  /// </summary>
  public Sprite GetArrivedStampSprite (long locationId) {
    foreach (var sight in StampSprites) {
      if (sight.name.Equals ("Stamps_Arrived_" + locationId)) {
        return sight;
      }
    }
    return null;
  }
  
  public Sprite GetSightSprite (long locationId, int order, bool completed) {
    // For example, location 3, order 2, completed gives "Passport_Sight_3_2_1". Null is returned
    // when no sprite has that name.
    var spriteName = "Passport_Sight_" + locationId + "_" + order + "_" + (completed ? 1 : 0);
    foreach (var sight in SightSprites) {
      if (sight.name.Equals (spriteName)) {
        return sight;
      }
    }
    return null;
  }
  
  private bool mouseDown = false;
  private Vector3 startPosition;
  private Vector3 endPosition;

  /// <summary>
  /// Time budget for a whole multi-page flip, which is shared out per page below.
  /// </summary>
  float totalFlipTime = .5f;

  private float pagesToFlip;
  
  void Update () {
    if (!animating) {
      if (FlipToPage != currentPage) {
        if (FlipToPage >= Pages.Count) {
          FlipToPage = Pages.Count - 1;
        } else if (FlipToPage < minPage) {
          FlipToPage = minPage;
        }

        pagesToFlip = Mathf.Abs(FlipToPage - currentPage);
        // Per-page time is total / (pages * 2), clamped. For 1 page, 0.5 / 2 = 0.25. For 3 pages,
        // 0.5 / 6 ≈ 0.083, which is raised to 0.2. FlipTo recomputes this with a 0.1 floor.
        PassportPage.FlipTime = Mathf.Clamp(totalFlipTime / (pagesToFlip*2), .2f, 0.5f);

        // Only the first step starts here. FlipTo continues the chain until FlipToPage is reached.
        if (FlipToPage > currentPage) {
          animating = true;
          flipSound.Play();
          FlipTo(currentPage + 1);
        } else if (FlipToPage < currentPage) {
          animating = true;
          flipSound.Play();
          FlipTo(currentPage - 1);
        }
      }
    }

    // Swipes are ignored while the loading overlay, the select popup or the tutorial character is
    // showing.
    if (!Loading.activeInHierarchy && !SelectPopup.activeInHierarchy && !TutorialCharacterScript.Shown) {
      if (Input.GetMouseButtonDown (0)) {
        mouseDown = true;
        startPosition = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera> ().ScreenToWorldPoint (Input.mousePosition);
      }
      if (mouseDown && Input.GetMouseButtonUp (0)) {
        endPosition = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera> ().ScreenToWorldPoint (Input.mousePosition);
        // Vector3.zero serves as "no position" and is reset after each handled release. A press
        // that lands exactly on the world origin is therefore ignored.
        if (startPosition != endPosition && startPosition != Vector3.zero && endPosition != Vector3.zero) {
          float diffX = endPosition.x - startPosition.x;
          float diffY = endPosition.y - startPosition.y;

          // A swipe must move at least 1.5 world units in x, and more in x than in y. For example,
          // from (0, 0) to (-2, 0.5) gives diffX = -2, a leftward swipe, which goes to the next
          // page.
          if (Mathf.Abs (diffX) >= 1.5f && Mathf.Abs (diffY) < Mathf.Abs (diffX)) {
            if (startPosition.x < endPosition.x) {
              if (FlipToPage > minPage) {
                FlipToPage--;
              }
            } else {
              // There is no upper check here. Update clamps FlipToPage to the last page.
              FlipToPage++;
              // The first forward swipe stores the tutorial as done, targets the current city and
              // shows the city overlay after a delay.
              if (PlayerPrefs.GetInt ("PASSPORT_SWIPED", 0) == 0) {
                PlayerPrefs.SetInt("PASSPORT_SWIPED", 1);
                Tutorial.GetComponent<TutorialScript>().Refresh();
                ShowCurrentLocation();
                StartCoroutine(slowShowOverlay());
              }
              PlayerPrefs.SetInt("ROME_INTRO_PASSPORT_REGISTRATION_DETAILS_PART", 2);
              Tutorial.GetComponent<TutorialScript>().Refresh();
            }
          }

        startPosition = endPosition = Vector3.zero;
        }
      }
    }
  }

  IEnumerator slowShowOverlay() {
    yield return Yielders.Get (1);
    if (CityOverlay != null) {
      CityOverlay.SetActive (true);
    }
  }
  
  /// <summary>
  /// Same steps as the first-swipe path. PassportCloseButton calls this while the swipe tutorial is
  /// still pending.
  /// </summary>
  public void AutoFlip() {
    PlayerPrefs.SetInt ("PASSPORT_SWIPED", 1);
    Tutorial.GetComponent<TutorialScript>().Refresh();
    ShowCurrentLocation ();
    StartCoroutine(slowShowOverlay());
  }
  
  /// <summary>
  /// Animates one page, where page must be currentPage ± 1. The completion callback sets
  /// currentPage, recomputes FlipTime for the pages left and recurses. For example, with
  /// currentPage 2 and FlipToPage 5, Forward runs on pages 2, 3 and 4. Backward flips need
  /// currentPage &gt;= 1.
  /// </summary>
  private void FlipTo(int page) {
    if (page < currentPage) {
      if (Pages.Count > currentPage && currentPage >= 1) {
        Pages[currentPage].Back(() => {
          currentPage = page;
          if (FlipToPage < currentPage && currentPage >= 1) {
            pagesToFlip = Mathf.Abs(FlipToPage - currentPage);
            PassportPage.FlipTime = Mathf.Clamp(totalFlipTime / (pagesToFlip*2), .1f, 0.5f);
            FlipTo(currentPage - 1);
          } else {
            animating = false;
          }
        });
      } else {
        // animating must be cleared on every path, or Update would never start another flip.
        animating = false;
      }
    } else {
      if (Pages.Count > currentPage) {
        Pages[currentPage].Forward(() => {
          currentPage = page;
          if (FlipToPage > currentPage && Pages.Count > currentPage + 1) {
            pagesToFlip = Mathf.Abs(FlipToPage - currentPage);
            PassportPage.FlipTime = Mathf.Clamp(totalFlipTime / (pagesToFlip*2), .1f, 0.5f);
            FlipTo(currentPage + 1);
          } else {
            animating = false;
          }
        });
      } else {
        animating = false;
      }
    }
  }

  /// <summary>
  /// Sets FlipToPage to the index of the first location page whose LocationId equals ForceCityId,
  /// counting every page including the profile page. If there is no match, FlipToPage is left
  /// unchanged.
  /// </summary>
  public void ShowCurrentLocation () {
    int page = 0;
    foreach (PassportPage passportPage in Pages) {
      if (passportPage is PassportLocationPage) {
        PassportLocationPage locationPage = passportPage as PassportLocationPage;
        if (locationPage.LocationId == Passport.ForceCityId) {
          FlipToPage = page;
          break;
        }
      }
      page++;
    }
  }

  /// <summary>
  /// Returns the opening index near the forced city. It is 3 pages before the city when the city's
  /// index is 4 or more; otherwise it is 3 after, capped at the last page. Examples: city at 6
  /// gives 3; city at 2 with 10 pages gives 5; city at 2 with 4 pages gives 3. If no page matches,
  /// it returns minPage.
  /// </summary>
  public int getCurrentLocationWithOffset () {
    int page = 0;
    foreach (PassportPage passportPage in Pages) {
      if (passportPage is PassportLocationPage) {
        PassportLocationPage locationPage = passportPage as PassportLocationPage;
        if (locationPage.LocationId == Passport.ForceCityId) {
          // Update clamps only FlipToPage, not this index, so it is kept within the last page here.
          if (page >= 4 && page < Pages.Count) {
            return page - 3;
          }
          else {
            return Mathf.Min(page + 3, Pages.Count - 1);
          }
        }
      }
      page++;
    }
    return minPage;
  }

  /// <summary>
  /// On a successful connection it fetches the profile, fills the widgets without flipping, inserts
  /// the profile page once and sets minPage to 1. It then targets the current city the first time,
  /// or page 1 otherwise.
  /// </summary>
  public void ConnectWithFacebook() {
    ShowLoading();
    Backpacker.ConnectToFacebook((success) => {
      HideLoading();
      if (success) {
        WwwManager.DoPost(WwwManager.API_URL + "get_user_profile.php", null, results => {
          if (results != null) {
            var dictionary = Json.Deserialize(results) as System.Collections.IDictionary;
            if (dictionary != null) {
              var userObject = dictionary ["data"] as System.Collections.IDictionary;

              // This must be read before parseUserObject, which stores PASSPORT_SWIPED as 1 when a
              // facebook_id is present.
              var swiped = PlayerPrefs.GetInt ("PASSPORT_SWIPED", 0);
              parseUserObject (userObject, autoFlip : false);
              ProfilePage.PassportCreated = true;
              ProfilePage.Changed = false;
              if (!manualPageAdded) {
                manualPageAdded = true;
                Pages[0].NextPage = ProfilePage;
                ProfilePage.PreviousPage = Pages[0];
                ProfilePage.NextPage = Pages[1];
                Pages[1].PreviousPage = ProfilePage;
                Pages.Insert(1, ProfilePage);
              }
              minPage = 1;
              if (swiped == 0) {
                PlayerPrefs.SetInt ("PASSPORT_SWIPED", 1);
                Tutorial.GetComponent<TutorialScript>().Refresh();
                ShowCurrentLocation();
              } else {
                FlipToPage = 1;
              }
              
              StarRibbon.Refresh();
            }
          }
        }, false);
      }
    }, FbConnectType.Unknown);
  }
  
  /// <summary>
  /// Checks the email and a name of at least 3 characters, setting each field's error state, and
  /// returns before any request if either fails. Only fields that are set are sent; gender is sent
  /// as its enum integer.
  /// </summary>
  public void SaveUserProfile() {
    bool hasErrors = false;
    if (!EmailTextField.IsValidEmail ()) {
      EmailTextField.SetError (true);
      hasErrors = true;
    } else {
      EmailTextField.SetError (false);
    }
    if (NameTextField.GetText ().Length < 3) {
      NameTextField.SetError (true);
      hasErrors = true;
    } else {
      NameTextField.SetError (false);
    }
    if (hasErrors) {
      return;
    }
    ShowLoading();
    Dictionary<string, string> parameters = new Dictionary<string, string>();
    string name = NameTextField.GetText ();
    if (!string.IsNullOrEmpty (name)) {
      parameters.Add ("n", name);
    }
    string email = EmailTextField.GetText ();
    if (!string.IsNullOrEmpty (email)) {
      parameters.Add ("e", email);
    }
    if (NationaliySelect.SelectedId > 0) {
      parameters.Add ("c", NationaliySelect.SelectedId + "");
    }
    if (YobSelect.SelectedId > 0) {
      parameters.Add ("yob", YobSelect.SelectedId + "");
    }
    if (GenderSelect.CurrentGender != Gender.UNKNOWN) {
      parameters.Add ("g", ((int)GenderSelect.CurrentGender) + "");
    }
    WwwManager.DoPost (WwwManager.API_URL + "save_user_profile.php", parameters, results => {
      HideLoading();
      if (results != null) {
        var dictionary = Json.Deserialize(results) as System.Collections.IDictionary;
        if (dictionary != null) {
          // The response counts as a success only when "success" is present and true.
          bool success = dictionary.Contains("success") && (bool)dictionary["success"];
          if (success) {
            ProfilePage.PassportCreated = true;
            ProfilePage.Changed = false;
            if (PlayerPrefs.GetInt ("PASSPORT_SWIPED", 0) == 0) {
              PlayerPrefs.SetInt ("PASSPORT_SWIPED", 1);
              Tutorial.GetComponent<TutorialScript>().Refresh();
              ShowCurrentLocation();
            }
            StarRibbon.Refresh();
          }
        }
      }
    }, false);
  }

  /// <summary>
  /// Shared by parseUserObject, ConnectWithFacebook and CreateManually, so ProfilePage is inserted
  /// into Pages only once.
  /// </summary>
  private bool manualPageAdded = false;
  private bool forceCurrentCity = false;
  
  /// <summary>
  /// Inserts the profile page if it is missing, then flips to it at index 1.
  /// </summary>
  public void CreateManually() {
    if (!manualPageAdded) {
      manualPageAdded = true;
      Pages[0].NextPage = ProfilePage;
      ProfilePage.PreviousPage = Pages[0];
      ProfilePage.NextPage = Pages[1];
      Pages[1].PreviousPage = ProfilePage;
      Pages.Insert(1, ProfilePage);
      StarRibbon.Refresh();
    }
    minPage = 1;
    FlipToPage = 1;
  }

  public void ShowMyProfile() {
    // When the profile page has been inserted, minPage is 1, so Update clamps this to 1, which is
    // the profile page's index.
    FlipToPage = 0;
  }

  public void HideLoading ()
  {
    // The animator gets "close" first. The object is deactivated after the delay in
    // slowDeactivateLoading.
    Loading.GetComponent<Animator> ().SetBool ("close", true);
    StartCoroutine (slowDeactivateLoading ());
  }

  IEnumerator slowDeactivateLoading() {
    yield return Yielders.Get (.5f);
    Loading.SetActive (false);
  }

  public void ShowLoading ()
  {
    // Reactivates the overlay and resets "close" so the animator shows it again.
    Loading.SetActive (true);
    Loading.GetComponent<Animator> ().SetBool ("close", false);
  }
}
