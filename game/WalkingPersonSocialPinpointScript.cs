/*
 * Makes the social pinpoint above a walking person clickable, opening the SocialPopup through
 * PopupsManager. Start shows an exclamation mark while the PlayerPrefs key for this app version is
 * 0, and a click hides it. Update raycasts the pointer while the button is held or a pinpoint
 * press is active, and honours tutorial and loading blocks. A press over this object sets the
 * shared MouseDown flags, and a release over it calls DidClick. It drives the Animator's
 * mouseIsDown bool throughout.
 */
using System.Linq;
using UnityEngine;

public class WalkingPersonSocialPinpointScript : MonoBehaviour
{
    private bool thisMouseDown;
    public GameObject SocialExclamationMark;

    void Start()
    {
        // The key is not written here, so a click hides the mark only on this object, and a new
        // instance shows it again while the key stays 0.
        if (SocialExclamationMark != null && PlayerPrefs.GetInt("SeenSocialPopup" + Application.version, 0) == 0)
        {
            SocialExclamationMark.SetActive(true);
        }
    }

    void DidClick()
    {
        // The popup appears half a unit above the pinpoint.
        PopupsManager.Instance.ShowPopup("SocialPopup", new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f, gameObject.transform.position.z), true, true);

        if (SocialExclamationMark != null)
        {
            SocialExclamationMark.SetActive(false);
        }
    }

    void Update()
    {
        if (MoveCityFirstTime.IsMoving)
        {
            return;
        }

        // The shared flag keeps handling alive on the release frame, when GetMouseButton is
        // already false, so the release is still detected.
        if (WalkingPersonScript.MouseDown || Input.GetMouseButton(0))
        {
            Ray ray = CameraHandler.Instance(gameObject).GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Vector2 touchPos = new Vector2(ray.origin.x, ray.origin.y);
            RaycastHit2D hit = Physics2D.Raycast(touchPos, new Vector2(0, 0));

            bool blockEverything = false;

            if (TutorialScript.Instance != null)
            {
                if (TutorialScript.Instance.TutorialHighlights != null)
                {
                    if (TutorialScript.Instance.TutorialHighlights.FirstOrDefault(x => x.BlockEverything) != null)
                    {
                        blockEverything = true;
                    }
                }
            }

            // A loading screen that is present and not hiding blocks input just as a blocking
            // tutorial highlight does.
            if (SceneLoadingScript.Instance != null && !SceneLoadingScript.IsHiding)
            {
                blockEverything = true;
            }

            // With no hit there is nothing to let through, so the frame ends and the press flags
            // stay as they were.
            if (blockEverything && hit.transform == null)
            {
                return;
            }

            if (blockEverything && hit.transform.gameObject.GetComponentInParent<SpeechBubble>() == null)
            {
                TutorialHighlight highlight = hit.transform.gameObject.GetComponent<TutorialHighlight>();

                if (highlight == null)
                {
                    highlight = hit.transform.gameObject.GetComponentInParent<TutorialHighlight>();
                }

                if (highlight != null)
                {
                    bool found = false;

                    // The hit highlight must be one the tutorial lists. An unlisted highlight ends
                    // the frame.
                    foreach (TutorialHighlight tutorialHighlight in TutorialScript.Instance.TutorialHighlights)
                    {
                        if (tutorialHighlight == highlight)
                        {
                            found = true;
                            break;
                        }
                    }

                    if (found)
                    {
                        // Letting input through a listed highlight hides it, and handling then
                        // continues below.
                        highlight.HideHighlight(null);
                    }

                    if (!found)
                    {
                        return;
                    }
                }
                else
                {
                    return;
                }
            }

            if (Input.GetMouseButtonDown(0))
            {
                if (hit.transform != null)
                {
                    // Only a press that starts on this object claims the shared flags.
                    if (hit.transform.gameObject == gameObject)
                    {
                        WalkingPersonScript.MouseDown = true;
                        PinPointScript.MouseDown = true;
                        thisMouseDown = true;
                    }
                }
            }
            else if (Input.GetMouseButtonUp(0))
            {
                if (hit.transform != null)
                {
                    // A click needs both the press and the release on this object. Pressing here
                    // and releasing elsewhere only clears the animation.
                    if (hit.transform.gameObject == gameObject && thisMouseDown)
                    {
                        AudioHandler.Instance.PlaySecondaryButton();
                        DidClick();
                    }
                    else
                    {
                        gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                    }
                }
                else
                {
                    gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                }

                // Only the owning instance clears the flags, so releasing after another pinpoint's
                // press leaves them to that pinpoint.
                if (thisMouseDown)
                {
                    WalkingPersonScript.MouseDown = false;
                    PinPointScript.MouseDown = false;
                    thisMouseDown = false;
                }

            }

            if (WalkingPersonScript.MouseDown)
            {
                if (hit.transform != null)
                {
                    if (hit.transform.gameObject == gameObject)
                    {
                        gameObject.GetComponent<Animator>().SetBool("mouseIsDown", true);
                    }
                    else
                    {
                        gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                    }
                }
                else
                {
                    gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                }
            }
        }
        else
        {
            // With no press active and the button up, the pressed animation is reset every frame.
            gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
        }
    }
}
