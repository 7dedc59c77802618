/*
 * Drives a tappable map pin: its shown, hidden and locked state in an Animator, its own hit test
 * of mouse input, and what a tap opens. Update first completes a show that was waiting for the
 * pin's type to unlock. Unless the first-time pan is running, it then raycasts under the pointer,
 * lets tutorial highlights or a loading screen block the tap, and tracks press and release on this
 * pin. A release on the pin starts clickedEnumerator, which throttles repeat taps and routes by
 * PinpointType to a popup, an encounter or a scene load.
 */
using System.Collections;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class PinPointScript : MonoBehaviour
{
	public PinPointTypes PinpointType;
    public bool nightObject;
    public long ObjectId;
    public long ObjectExtra;
    public string sceneToOpen;
    public bool opensPopup = true;
    public bool mayClick = true;
    public bool isFastLoad;
	public bool hiddenByDefault;
	public bool shouldShow = true;

	public bool isSelected;
	/// <summary>
	/// Set only when a press lands on this pin, so only that pin handles the matching release.
	/// </summary>
	private bool thisMouseDown;

	public GameObject SleepingParticleSystem;
    public GameObject AttentionAnimation;
    /// <summary>
    /// Static, so it is shared by all pins and stays set while any pin is held.
    /// </summary>
    public static bool MouseDown = false;

    public bool ShouldShowAttentionAnimation;

    public bool IsTypeUnlocked() {
        // In city 6, each pin type needs its own PlayerPrefs key, the enum name plus "_UNLOCKED"
        // such as QUEST_UNLOCKED, set to 1. In every other city all types count as unlocked.
        return Player.currentCityId != 6 || PlayerPrefs.GetInt(PinpointType + "_UNLOCKED", 0) == 1;
    }

    // Use this for initialization
    void Awake() {
        // Night pins, hidden-by-default pins, pins that should not show and locked types start
        // hidden through the animator's "hide" bool.
        if (nightObject || hiddenByDefault || !shouldShow || !IsTypeUnlocked()) {
            GetComponent<Animator>().SetBool("hide", true);
            if (nightObject) {
                SleepingParticleSystem.SetActive(false);
            }
            if (AttentionAnimation != null) {
                AttentionAnimation.SetActive(false);
            }
        }
        // SINGLEQUESTION pins always open the SingleQuestion scene as a popup, whatever the
        // inspector holds.
        if (PinpointType == PinPointTypes.SINGLEQUESTION) {
            sceneToOpen = "SingleQuestion";
            opensPopup = true;
        }
    }

    /// <summary>
    /// Set by Show while the type is locked. Update and IsShown finish the show once it unlocks,
    /// but they do not change AttentionAnimation.
    /// </summary>
    public bool pendingShow;

    // Update is called once per frame
    void Update()
    {
	    if (pendingShow && IsTypeUnlocked()) {
		    pendingShow = false;

		    if (nightObject) {
			    SleepingParticleSystem.SetActive(true);
		    }
		    GetComponent<Animator>().SetBool("popIn", false);
		    GetComponent<Animator>().SetBool("hide", false);
		    shouldShow = true;
		    isSelected = true;
		    mayClick = true;
		    hiddenByDefault = false;
		}

		// No input is handled while the first-visit pan runs.
		if (MoveCityFirstTime.IsMoving) {
            return;
        }

		// Runs while the button is held, or for the pin that took the press. On the release frame
		// GetMouseButton is false, so only the pressed pin gets past here.
		if (thisMouseDown || Input.GetMouseButton(0))
		{
            Ray ray = CameraHandler.Instance(gameObject).GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
			Vector2 start = new Vector2(ray.origin.x, ray.origin.y);
			// A 2D raycast with zero direction returns the collider at the point itself, which is
			// whatever lies under the pointer.
			RaycastHit2D hit = Physics2D.Raycast(start, new Vector2(0, 0));

            bool hasTutorialBlocker = false;
            if (TutorialScript.Instance != null && TutorialScript.Instance.TutorialHighlights != null) {
                // Any highlight flagged BlockEverything blocks taps.
                if (TutorialScript.Instance.TutorialHighlights.FirstOrDefault(x => x.BlockEverything) != null) {
                    hasTutorialBlocker = true;
                }
            }

            // A loading screen that is not hiding also counts as a blocker.
            if (SceneLoadingScript.Instance != null && !SceneLoadingScript.IsHiding) {
                hasTutorialBlocker = true;
            }

            // Under a blocker, a tap on a speech bubble goes through. Otherwise only a tap on one
            // of the current tutorial highlights passes, and that highlight is hidden first. A tap
            // on empty space or on any other object ends this frame's handling.
            if (hasTutorialBlocker && (hit.transform == null || hit.transform.gameObject.GetComponentInParent<SpeechBubble>() == null)) {
                if (hit.transform == null) {
                    return;
                }
                var helpTip = hit.transform.gameObject.GetComponent<TutorialHighlight>();
                if (helpTip == null) {
                    helpTip = hit.transform.gameObject.GetComponentInParent<TutorialHighlight>();
                }
                if (helpTip != null) {
                    bool buttonInHighlight = false;
                    foreach (TutorialHighlight tutorialHighlight in TutorialScript.Instance.TutorialHighlights) {
                        if (tutorialHighlight == helpTip) {
                            buttonInHighlight = true;
                            break;
                        }
                    }
                    if(buttonInHighlight) {
                        helpTip.HideHighlight();
                    }
                    if (!buttonInHighlight) {
                        return;
                    }
                }
                else {
                    return;
                }
            }

            // A press counts only if it lands on this pin.
            if (Input.GetMouseButtonDown(0))
            {
                if (hit.transform != null && hit.transform.gameObject == gameObject)
                {
                    thisMouseDown = true;
                    MouseDown = true;
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                // A release counts as a click only if the pointer is still over this pin.
                // Otherwise the pressed look is reset.
                if (hit.transform != null && hit.transform.gameObject == gameObject) {
                    AudioHandler.Instance.PlaySecondaryButton(1);
                    StartCoroutine(clickedEnumerator());
                }
                else {
                    gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                }
                thisMouseDown = false;
                MouseDown = false;
            }

			// While held, the pressed look follows whether the pointer is over the pin.
			if (thisMouseDown) {
				if (hit.transform != null && hit.transform.gameObject == gameObject) {
					gameObject.GetComponent<Animator>().SetBool("mouseIsDown", true);
				}
				else {
					gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
				}
			}
		}
    }

    /// <summary>
    /// Takes the same click path as a real tap but skips the hit test and tutorial checks.
    /// </summary>
    public void TutorialClicked()
    {
        StartCoroutine(clickedEnumerator());
    }

    IEnumerator clickedEnumerator()
    {
        GetComponent<Animator>().SetBool("clicked", true);
        gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
        // Waits one frame after starting the click animation before checking mayClick.
        yield return null;
        // The tap is ignored while the pin is locked, within 0.8 s of the last click, or after a
        // single question was used.
        if (!mayClick) {
            yield break;
        }

        // A single question stays disabled until Show, StopHide or SetToUnLocked runs. Other types
        // only pause for 0.8 s.
        if (PinpointType == PinPointTypes.SINGLEQUESTION) {
            mayClick = false;
        }
        else {
            StartCoroutine(pauseMayClick());
        }

        if (CityPinchController.Instance != null) {
            CityPinchController.Instance.DefaultZoom();
        }

        if (PinpointType == PinPointTypes.SIGHT) {
            StartCoroutine(startSightPinPointClicked());
        }
        else if (PinpointType == PinPointTypes.SLEEP_ON_STREET) {
            pinPointClicked();
        }
        else if (PinpointType == PinPointTypes.QUEST) {
            // The quest id is passed through ParameterPassing before the popup opens, so the popup
            // can read it.
            ParameterPassing.PutParameter("quest_popup_id", ObjectId.ToString());
            pinPointClicked();
        }
        else if (PinpointType == PinPointTypes.SINGLEQUESTION) {
            StartCoroutine(startSingleQuestionPinPointClicked());
        }
        else if (PinpointType == PinPointTypes.JOB_GAME || PinpointType == PinPointTypes.JOB_QUIZ) {
            ParameterPassing.PutParameter("select_user_job_id", ObjectId.ToString());
            StartCoroutine(startJobPinPointClicked());
        }
        else if (PinpointType == PinPointTypes.TRAVEL_CENTER) {
            StartCoroutine(startTravelCenterPinPointClicked());
        }
        else {
            pinPointClicked();
        }
    }

    IEnumerator startSightPinPointClicked()
    {
        // Adding string.Empty turns the long id into a string.
        ParameterPassing.PutParameter("souvenir_id", ObjectId + string.Empty);
        // Needs a SightSeeingPinPoint component on the same object.
        SouvenirPopupScript.SouvenirStatus = gameObject.GetComponent<SightSeeingPinPoint>().Status;

        Vector3 popUpStartPosition = new Vector3(gameObject.transform.position.x,
            gameObject.transform.position.y + 0.5f, gameObject.transform.position.z);
        PopupsManager.Instance.ShowPopup(sceneToOpen, popUpStartPosition, true, true);

        yield return null;
    }

    IEnumerator startSingleQuestionPinPointClicked() {
        // Asks PinPointManager to show a SINGLEQUESTION pin, then hides this one. Hide also clears
        // ObjectId.
        PinPointManager.Instance.ShowPinpoint(PinPointTypes.SINGLEQUESTION, 1, -1, true);
        Hide();
        // A pending encounter takes priority over the question popup.
        if (EncountersManager.NextEncounter != null) {
            EncountersManager.Instance.ShowEncounter();
        }
        else {
            ParameterPassing.PutParameter("single_question", "1");
            ParameterPassing.PutParameter("city_id", Player.currentCityId + string.Empty);
            pinPointClicked();
        }

        yield return null;
    }

    IEnumerator startJobPinPointClicked()
    {
        pinPointClicked();
        yield return null;
    }

    IEnumerator startTravelCenterPinPointClicked()
    {
        pinPointClicked();
        yield return null;
    }

    /// <summary>
    /// opensPopup chooses between a popup and a full scene load. Ordinary pins open the popup 0.5
    /// units above the pin, and newspaper and single-question pins open without a position, each
    /// with its own flags.
    /// </summary>
    void pinPointClicked()
    {
        if (opensPopup)
        {
            if (PinpointType != PinPointTypes.SINGLEQUESTION && PinpointType != PinPointTypes.NEWSPAPER)
            {
                Vector3 popUpStartPosition = new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f, gameObject.transform.position.z);
                PopupsManager.Instance.ShowPopup(sceneToOpen, popUpStartPosition, true, true);
            }
            else if (PinpointType == PinPointTypes.NEWSPAPER) {
                PopupsManager.Instance.ShowPopup(sceneToOpen, true, false);
            }
            else
            {
                PopupsManager.Instance.ShowPopup(sceneToOpen, false, false);
            }
        }
        else
        {
            SceneLoadingScript.Load(sceneToOpen, isFastLoad);
        }
    }

    void SetClickedFalse()
    {
        // Clears the "clicked" bool that clickedEnumerator sets.
        GetComponent<Animator>().SetBool("clicked", false);
    }

    /// <summary>
    /// Keeps the pin visible but not clickable.
    /// </summary>
    public void SetToLocked() {
        GetComponent<Animator>().SetBool("hide", false);
        GetComponent<Animator>().SetBool("popIn", false);
        mayClick = false;
    }

    public void SetToUnLocked()
    {
        GetComponent<Animator>().SetBool("hide", false);
        GetComponent<Animator>().SetBool("popIn", false);
        mayClick = true;
    }

    public void SetToFinished()
    {
        // Leaves mayClick as it was.
        GetComponent<Animator>().SetBool("hide", false);
        GetComponent<Animator>().SetBool("popIn", false);
    }

    public bool IsShown() {
        // Applies a pending show first, so the result reflects the unlock state.
        if (pendingShow && IsTypeUnlocked()) {
            pendingShow = false;
            if (nightObject) {
                SleepingParticleSystem.SetActive(true);
            }
            GetComponent<Animator>().SetBool("popIn", false);
            GetComponent<Animator>().SetBool("hide", false);
            shouldShow = true;
            isSelected = true;
            mayClick = true;
            hiddenByDefault = false;
        }
        var animator = GetComponent<Animator>();
        // Counts as shown only if neither "hide" nor "popIn" is set and mayClick is true, so a
        // locked pin reports false.
        return !animator.GetBool("hide") && !animator.GetBool("popIn") && mayClick;
    }

    public void Show() {
	    if (IsTypeUnlocked()) {
		    if (nightObject) {
			    SleepingParticleSystem.SetActive(true);
		    }
		    GetComponent<Animator>().SetBool("popIn", false);
		    GetComponent<Animator>().SetBool("hide", false);
		    shouldShow = true;
		    isSelected = true;
		    mayClick = true;
		    hiddenByDefault = false;

            // The attention animation follows ShouldShowAttentionAnimation each time the pin is
            // shown.
            if (ShouldShowAttentionAnimation) {
                AttentionAnimation.SetActive(true);
            }
			else if (AttentionAnimation != null) {
				AttentionAnimation.SetActive(false);
			}
	    }
	    else {
		    // Deferred until the type unlocks, and then picked up in Update or IsShown.
		    pendingShow = true;
	    }
    }

    /// <summary>
    /// Like Show, but without the unlock check and without touching particles or the attention
    /// animation.
    /// </summary>
    public void StopHide()
    {
	    GetComponent<Animator>().SetBool("popIn", false);
	    GetComponent<Animator>().SetBool("hide", false);
	    mayClick = true;
	    shouldShow = true;
	    isSelected = true;
        hiddenByDefault = false;
    }

    public void Hide()
    {
	    GetComponent<Animator>().SetBool("popIn", true);
	    GetComponent<Animator>().SetBool("hide", true);
	    shouldShow = false;
        hiddenByDefault = true;

        // Clears the id, so a quest or job pin needs a new ObjectId before its next click.
        ObjectId = 0;
        if (AttentionAnimation != null) {
            AttentionAnimation.SetActive(false);
        }
    }

    public void PopIn() {
        // Sets only popIn, so IsShown returns false until popIn is cleared, while shouldShow and
        // mayClick stay as they were.
        GetComponent<Animator>().SetBool("popIn", true);
        if (AttentionAnimation != null) {
            AttentionAnimation.SetActive(false);
        }
    }

    /// <summary>
    /// Locks clicks for 0.8 s after a click to stop double taps.
    /// </summary>
    IEnumerator pauseMayClick() {
        mayClick = false;
        yield return Yielders.Get(0.8f);
        mayClick = true;
    }
}
