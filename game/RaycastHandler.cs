/*
 * Turns a short press and release of the primary mouse button into a Clicked message on the 2D
 * collider under the pointer, as seen through the orthographic camera. While a tutorial highlight
 * blocks everything, or SceneLoadingScript exists and is not hiding, only speech bubbles, the
 * highlight overlay and targets listed as current highlights still receive the click. Clicks are
 * skipped while MoveCityFirstTime.IsMoving is true and stop for good once inactiveClicks is
 * called.
 */
using System.Linq;
using UnityEngine;

public class RaycastHandler : MonoBehaviour {

    private bool mouseButtonDown;
    private Camera orthographicCamera;
    private bool clicksInactivated;

    private Vector3 startPosition;

    private void Start() {
        orthographicCamera = gameObject.GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
    }

    void Update() {
        if (!clicksInactivated) {
            if (MoveCityFirstTime.IsMoving) {
                return;
            }

            if (Input.GetMouseButtonDown(0)) {
                startPosition = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);
            }
            
            if (Input.GetMouseButtonUp(0)) {
                Vector3 endPosition = orthographicCamera.ScreenToWorldPoint(Input.mousePosition);

                // Presses that travel 0.4 world units or more are treated as drags and send
                // nothing; for example a press at (1, 1) released at (1.3, 1.2) moves about 0.36
                // and counts as a click.
                if ((endPosition - startPosition).magnitude < 0.4) {

                    Ray ray = orthographicCamera.ScreenPointToRay(Input.mousePosition);
                    Vector2 target = new Vector2(ray.origin.x, ray.origin.y);
                    // A zero direction makes the raycast test only the point under the pointer, so
                    // the hit is the collider found there.
                    RaycastHit2D raycastHit = Physics2D.Raycast(target, new Vector2(0, 0));
                    if (raycastHit) {
                        bool shouldHighlightStopClicks = false;
                        if (TutorialScript.Instance != null && TutorialScript.Instance.TutorialHighlights != null) {
                            TutorialHighlight tutorialHighlightsBlockEverything = TutorialScript.Instance.TutorialHighlights.FirstOrDefault(x => x.BlockEverything);
                            if (tutorialHighlightsBlockEverything != null) {
                                shouldHighlightStopClicks = true;
                            }
                        }
                        if (SceneLoadingScript.Instance != null && !SceneLoadingScript.IsHiding) {
                            shouldHighlightStopClicks = true;
                        }
                        
                        // The highlight may sit on the hit object or on a parent, so a child
                        // collider still maps to its highlight.
                        TutorialHighlight tutorialHighlight = raycastHit.transform.gameObject.GetComponent<TutorialHighlight>();
                        if (tutorialHighlight == null) {
                            tutorialHighlight = raycastHit.transform.gameObject.GetComponentInParent<TutorialHighlight>();
                        }

                        if (!shouldHighlightStopClicks) {
                            // DontRequireReceiver lets objects without a Clicked method ignore the
                            // message instead of logging an error.
                            raycastHit.transform.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
                        }
                        else if (raycastHit.transform.gameObject.GetComponentInParent<SpeechBubble>() != null) {
                            raycastHit.transform.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
                        }
                        else if (raycastHit.transform.gameObject.GetComponent<TutorialHighlightOverlay>() != null) {
                            raycastHit.transform.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
                            foreach (TutorialHighlight curTutorialHighlight in TutorialScript.Instance.TutorialHighlights) {
                                curTutorialHighlight.HideHighlight();
                            }
                        }
                        else if (tutorialHighlight != null) {
                            // When blocked, a highlighted target only passes the click on if its
                            // highlight is one of the tutorial's current highlights.
                            foreach (TutorialHighlight curTutorialHighlight in TutorialScript.Instance.TutorialHighlights) {
                                if (curTutorialHighlight == tutorialHighlight) {
                                    raycastHit.transform.SendMessage("Clicked", SendMessageOptions.DontRequireReceiver);
                                    break;
                                }
                            }
                        }

                        // Any hit highlight is hidden after the click, whether or not the click
                        // was delivered.
                        if (tutorialHighlight != null) {
                            tutorialHighlight.HideHighlight();
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Nothing in this class clears the flag again.
    /// </summary>
    public void inactiveClicks() {
        //nothing can be clicked on anymore
        clicksInactivated = true;
    }
}
