/*
 * Plays a one-time pan of a city object the first time each scene is opened, then may open the
 * passport popup. Start checks a per-scene PlayerPrefs key and works out how far the sprite
 * overhangs the camera view. It then starts the coroutine, which swings the object down, up and
 * back to rest. The static IsMoving flag stays true until the pan and the passport step finish,
 * and PinPointScript ignores taps while it is set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Profiling;
using UnityEngine.SceneManagement;

public class MoveCityFirstTime : MonoBehaviour {
    /// <summary>
    /// Static, so one flag is shared by every scene object that reads it.
    /// </summary>
    public static bool IsMoving;

	public GameObject ObjectToMove;
	// Use this for initialization
	void Start ()
    {
	    if (!PlayerPrefs.HasKey(gameObject.scene.name + "firstmove"))
	    {
            var size = gameObject.GetComponent<SpriteRenderer>().bounds.size.y;
            var camera = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();

            var worldScreenHeight = camera.orthographicSize * 2;
            // Half of the overhang. For example, a sprite 20 units tall with orthographicSize 5
            // gives a view 10 units high and toMove 5, so the object goes to y -5, then to +5,
            // then back to 0.
            var toMove = (size - worldScreenHeight) / 2;

            StartCoroutine(AnimateToYPosition(toMove, 2));

            // Written when the pan starts, so leaving the scene during the pan does not replay it.
            PlayerPrefs.SetInt(gameObject.scene.name + "firstmove", 1);
            IsMoving = true;
        }
	    else
	    {
	        IsMoving = false;
	    }
	}

    private IEnumerator AnimateToYPosition(float toPosition, float speed)
    {
        // Waits one second after the scene starts before moving.
        yield return Yielders.Get(1f);
        var animationStartPos = ObjectToMove.transform.position;
        var animationEndPos = new Vector3(ObjectToMove.transform.position.x, -toPosition, ObjectToMove.transform.position.z);
        // The step per fixed update turns speed into units per second. For example, a distance of
        // 5, speed 2 and fixedDeltaTime 0.02 give a step of 0.008, which takes about 125 fixed
        // updates, or 2.5 seconds.
        var step = (speed / (animationStartPos - animationEndPos).magnitude) * Time.fixedDeltaTime;
        var t = 0f;
        while (t <= 1.0f)
        {
            t += step;
            ObjectToMove.transform.position = Vector3.Lerp(animationStartPos, animationEndPos, t);
            yield return new WaitForFixedUpdate();
        }
        // t overshoots 1 on the last step and Lerp clamps it, so this snaps the object to the
        // exact end point.
        ObjectToMove.transform.position = animationEndPos;

        animationStartPos = ObjectToMove.transform.position;
        animationEndPos = new Vector3(ObjectToMove.transform.position.x, toPosition, ObjectToMove.transform.position.z);
        step = (speed / (animationStartPos - animationEndPos).magnitude) * Time.fixedDeltaTime;
        t = 0f;
        while (t <= 1.0f)
        {
            t += step;
            ObjectToMove.transform.position = Vector3.Lerp(animationStartPos, animationEndPos, t);
            yield return new WaitForFixedUpdate();
        }
        ObjectToMove.transform.position = animationEndPos;

        animationStartPos = ObjectToMove.transform.position;
        animationEndPos = new Vector3(ObjectToMove.transform.position.x, 0, ObjectToMove.transform.position.z);
        step = (speed / (animationStartPos - animationEndPos).magnitude) * Time.fixedDeltaTime;
        t = 0f;
        while (t <= 1.0f)
        {
            t += step;
            ObjectToMove.transform.position = Vector3.Lerp(animationStartPos, animationEndPos, t);
            yield return new WaitForFixedUpdate();
        }
        ObjectToMove.transform.position = animationEndPos;

        yield return null;

        // The passport popup opens only when the MENU_PASSPORT preference is 1, with the current
        // location forced.
        if (PlayerPrefs.GetInt("MENU_PASSPORT", 0) == 1) {
			Passport.ForceCityId = 0;
			ParameterPassing.PutParameter("force_current_location", "1");
			ParameterPassing.PutParameter("set_show_after_passport", "1");
            PopupsManager.Instance.ShowAssetBundlePopup("Passport", true, true);
            yield return Yielders.Get(1f);
        }

        // Cleared only after the passport wait, so pins stay inert until then.
        IsMoving = false;
    }
}
