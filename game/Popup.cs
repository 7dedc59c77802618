/*
 * Animates a popup that lives in its own scene: it slides the popup aside and back in, and closes
 * it with an animation before destroying the object and unloading the scene. MoveAside and MoveIn
 * only record start, end, time and distance, and Update moves the object each frame while isHiding
 * or isShowing is set. Close first switches off the listed objects. It then either lets a
 * PopupContentFromBelow child slide down or shrinks the popup itself, and in both cases it unloads
 * the scene named by the object's name with any " - CLOSING" suffix removed.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.SceneManagement;

public class Popup : MonoBehaviour
{
    public bool SilenceCityMusic, AllowShow = true;
    public GameObject[] ObjectsToDisable;

    public float OutSpeed = 5.0f;
    public float CloseSpeed = 5.0f;

    public float LeftMost = -30;
    public float TopMost = 30;
    public float BottomMost = -30;

    public bool isHiding, isShowing, isClosing;
    private Vector3 originalPosition;
    /// <summary>
    /// Slide speed in local units per second; for example, a slide from x 0 to a LeftMost of -30
    /// covers 30 units in 0.6 s.
    /// </summary>
    private float speed = 50;
    private float startTime;
    private float journeyLength;
    public Vector3 startPopOutPosition;
    public Vector3 startPosition, startScale;
    public Vector3 endPosition;
    bool playedSvoosh;
    public bool DisableClosing;

    void Update()
    {
        if (isHiding == true)
        {
            // Sliding aside stops once x reaches LeftMost, and past the end of the journey the
            // position is pinned to endPosition.
            if (gameObject.transform.localPosition.x > LeftMost)
            {
                float distCovered = (Time.time - startTime) * speed;
                float fracJourney = distCovered / journeyLength;
                if (fracJourney < 1)
                {
                    gameObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, fracJourney);
                }
                else
                {
                    gameObject.transform.localPosition = endPosition;
                }
            }
            else
            {
                isHiding = false;
            }
        }
        else if (isShowing == true)
        {
            // Sliding in stops once x reaches 0; Vector3.Lerp clamps its fraction at 1, so the
            // popup cannot overshoot endPosition.
            if (gameObject.transform.localPosition.x < 0)
            {
                // Distance moved = time * speed.
                float distCovered = (Time.time - startTime) * speed;
                // Fraction of journey completed = current distance divided by total distance.
                float fracJourney = distCovered / journeyLength;
                // Set our position as a fraction of the distance between the markers.
                gameObject.transform.localPosition = Vector3.Lerp(startPosition, endPosition, fracJourney);
            }
            else
            {
                isShowing = false;
            }
        }

        // playedSvoosh makes the sound play once per popup, on the first frame where AllowShow is
        // true.
        if (AllowShow && !playedSvoosh)
        {
            playedSvoosh = true;
            AudioHandler.Instance.PlaySvooshSound(0.5f, 0);
        }
    }

    public void MoveIn()
    {
        // Send the refresh popup message
        gameObject.SendMessage("RefreshPopup", SendMessageOptions.DontRequireReceiver);
        // Do the visual part:
        startPosition = gameObject.transform.localPosition;
        // originalPosition is stored only by MoveAside, so MoveIn should follow it; before that,
        // originalPosition is the zero vector.
        endPosition = originalPosition;
        startTime = Time.time;
        journeyLength = Vector3.Distance(startPosition, endPosition);
        isShowing = true;
    }

    public void MoveAside()
    {
        // Animate the popup aside
        originalPosition = transform.localPosition;
        startPosition = originalPosition;
        endPosition = new Vector3(LeftMost, originalPosition.y, originalPosition.z);
        startTime = Time.time;
        journeyLength = Vector3.Distance(startPosition, endPosition);
        isHiding = true;
    }

    public void Close()
    {
        // Disable all objects so we dont allow multiple clicks on buttons, etc.
        if (ObjectsToDisable != null)
        {
            foreach (GameObject obj in ObjectsToDisable)
            {
                // Null entries in the array are skipped.
                if (obj != null)
                {
                    obj.SetActive(false);
                }
            }
        }

        startPosition = gameObject.transform.localPosition;
        startTime = Time.time;
        journeyLength = Vector3.Distance(startPosition, endPosition);

        isClosing = true;
        
        AudioHandler.Instance.PlaySvooshSound(0.5f, 0);

        // When a PopupContentFromBelow child exists, it handles the close: the popup is destroyed
        // and its scene unloaded only when that child's slide-down finishes.
        if (gameObject.GetComponentInChildren<PopupContentFromBelow>() != null)
        {
            gameObject.GetComponentInChildren<PopupContentFromBelow>().Hide(delegate ()
            {
                string thisSceneName = gameObject.name;
                Destroy(gameObject);
                // The scene is found by the object's name, so the object must carry its scene's
                // name, optionally followed by " - CLOSING".
                SceneManager.UnloadSceneAsync(thisSceneName.Replace(" - CLOSING", string.Empty));
            });
        }
        else
        {
            StartCoroutine(popInToPosition());
        }
    }

    IEnumerator popInToPosition()
    {
        gameObject.SendMessage("Closing", SendMessageOptions.DontRequireReceiver);
        // The tweens start one frame after the Closing message is sent.
        yield return null;

        float animationTime = 0.75f;
        // A start position with both x and y at zero counts as unset, so the popup drops toward y
        // -10 instead.
        if (startPopOutPosition.x == 0f && startPopOutPosition.y == 0f)
        {
            // Default animation from underneath screen
            startPopOutPosition.y = -10f;
        }
        LeanTween.move(gameObject, startPopOutPosition, animationTime).setEase(LeanTweenType.easeInOutCubic);
        // The move and the shrink run together for 0.75 s, and the destroy and unload wait for the
        // scale tween to complete.
        LeanTween.scale(gameObject, Vector3.zero, animationTime).setEase(LeanTweenType.easeOutCubic).setOnComplete(delegate ()
        {
            string thisSceneName = gameObject.name;
            Destroy(gameObject);
            SceneManager.UnloadSceneAsync(thisSceneName.Replace(" - CLOSING", string.Empty));
        });
    }

    // Used by Popup.js
    IEnumerator moveDownAndHide()
    {
        // Send the closing message
        gameObject.SendMessage("Closing", SendMessageOptions.DontRequireReceiver);

        // Define animation variables
        float time = 0.2f;
        float animationStartTime = Time.time;
        Vector3 from = transform.localPosition;
        // The target lies 40 units below the current position, reached over 0.2 s.
        Vector3 to = new Vector3(transform.localPosition.x, transform.localPosition.y - 40, transform.localPosition.z);

        // Move down close the popup
        while (Time.time < (animationStartTime + time))
        {
            transform.localPosition = Vector3.Lerp(from, to, (Time.time - animationStartTime) / time);
            yield return null;
        }
        // The position snaps to the end because the last loop frame stops short of fraction 1.
        transform.localPosition = to;

        // Isn't closing anymore - object has been closed
        isClosing = false;

        // Unload scene
        string sceneName = gameObject.name;
        Destroy(gameObject);
        SceneManager.UnloadSceneAsync(sceneName.Replace(" - CLOSING", string.Empty));
        yield return null;
    }
}
