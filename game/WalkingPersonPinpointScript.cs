/*
 * Makes a friend pinpoint above a walking person clickable, opening the friend popup for that
 * person's FacebookId. Each frame that the button is held or a press is marked in the shared
 * static flag, it raycasts the pointer through the orthographic camera. When a tutorial highlight
 * blocks everything or a loading scene is showing, input passes only at speech bubbles or listed
 * highlights. A press on this object sets the shared flags and its own, and a release on it plays
 * a sound and calls DidClick. The Animator bool mouseIsDown shows the pressed look only while a
 * held pointer stays over it.
 */
using System.Linq;
using UnityEngine;

public class WalkingPersonPinpointScript : MonoBehaviour
{
    public WalkingPersonScript Person;
    /// <summary>
    /// Records that the current press began on this object. A release then counts only if both
    /// press and release hit it, and only this instance clears the shared flags.
    /// </summary>
    private bool thisMouseDown;

    void DidClick()
    {
        // Opens the popup half a unit above the pinpoint.
        FriendPopupScript.Show(Person.FacebookId, new Vector3(gameObject.transform.position.x, gameObject.transform.position.y + 0.5f, gameObject.transform.position.z));
    }

    void Update()
    {
        // No input is handled while MoveCityFirstTime.IsMoving is set.
        if (MoveCityFirstTime.IsMoving)
        {
            return;
        }

        // The shared flag keeps this block running on the release frame, when GetMouseButton
        // already returns false, so GetMouseButtonUp below is still seen.
        if (WalkingPersonScript.MouseDown || Input.GetMouseButton(0))
        {
            Ray ray = CameraHandler.Instance(gameObject).GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Vector2 touchPos = new Vector2(ray.origin.x, ray.origin.y);
            // A ray with zero direction returns the collider under the touch point.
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

            if (SceneLoadingScript.Instance != null && !SceneLoadingScript.IsHiding)
            {
                blockEverything = true;
            }

            // While input is blocked, a miss ends the frame without touching the flags or the
            // animator.
            if (blockEverything && hit.transform == null)
            {
                return;
            }

            // Hits inside a speech bubble pass. Any other hit passes only if it belongs to a
            // highlight in the tutorial's list, which is then hidden.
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
                    if (hit.transform.gameObject == gameObject && thisMouseDown)
                    {
                        AudioHandler.Instance.PlaySecondaryButton();
                        DidClick();
                    }
                    else
                    {
                        // A release over something else only clears the pressed look.
                        gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                    }
                }
                else
                {
                    gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                }

                // Only the instance that owned the press clears the shared flags.
                if (thisMouseDown)
                {
                    WalkingPersonScript.MouseDown = false;
                    PinPointScript.MouseDown = false;
                    thisMouseDown = false;
                }
            }

            // While a press is active, the pressed look follows whether the pointer is still over
            // this object.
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
            gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
        }
    }
}
