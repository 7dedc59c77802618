/*
 * Drives one city marker on a rotating globe: it keeps the marker facing a target, shows its stars
 * when it nears the globe's front, and fans out up to four friend icons around it. A click turns
 * the two globe rotators and zooms so the marker faces the camera, then opens the shared location
 * popup and brings the lock forward; `Unclick` undoes this. Turning relies on the world position
 * captured in `Start`. While a turn is tweening, the rotators' `IsAnimating` is set so their drag
 * handling stays off. Button colour and lock unlock changes run as short timed coroutines.
 */
using System.Collections;
using TMPro;
using UnityEngine;

public class GlobeLocationPinpointScript : MonoBehaviour
{
    public GlobeZoomer Zoom;
    public GlobeRotator GlobeRotatorX;
    public GlobeRotator GlobeRotatorY;
    public GlobeLocationPopupScript Popup;
    public GlobeLocationScript Location;
    public GameObject LookAtMe;
    public GameObject GlobeFront;
    public Animator StarsAnimator;
    public GameObject FriendContainer;
    public AsyncImageScript FriendImage;
    public GameObject FriendTemplate;

    /// <summary>
    /// Number of friend icons placed so far; it also gives each new icon its fan angle and caps the
    /// fan at four.
    /// </summary>
    private int friendsCount = 0;
    /// <summary>
    /// World position at `Start`, before the globe is turned; every turn target is computed from
    /// it.
    /// </summary>
    private Vector3 originalPosition;

    public GameObject ShadowOverlay;
    public GameObject Lock;
    public GameObject Button;
    public MeshRenderer ButtonActive;
    public MeshRenderer ButtonVisited;
    public MeshRenderer ButtonInactive;
    public AudioSource SwooshSound;

    [Header("Stars")]
    public GameObject StarCompleted;
    public MeshRenderer Star1Earned;
    public MeshRenderer Star1NotEarned;
    public MeshRenderer Star2Earned;
    public MeshRenderer Star2NotEarned;
    public MeshRenderer Star3Earned;
    public MeshRenderer Star3NotEarned;
    public MeshRenderer Star4Earned;
    public MeshRenderer Star4NotEarned;

    /// <summary>
    /// Resting rotation that `HideLock` returns the lock to; it stays zero until the first friend
    /// is added.
    /// </summary>
    private Vector3 lockRotation;
    /// <summary>
    /// Direction from the world origin to the perspective camera, scaled up; only its direction is
    /// used.
    /// </summary>
    private Vector3 toCamera;
    void Start()
    {
        toCamera = (CameraHandler.Instance(gameObject).PerspectiveCamera.transform.position - Vector3.zero) * 1000;
        originalPosition = gameObject.transform.position;
    }
    void Update()
    {
        // Faces `LookAtMe` with world back as up, then keeps only the local Y angle so the marker
        // turns about a single axis.
        transform.LookAt(LookAtMe.transform, Vector3.back);

        transform.localRotation = Quaternion.Euler(new Vector3(0, transform.localRotation.eulerAngles.y, 0));

        float distance = Vector3.Distance(transform.position, GlobeFront.transform.position);

        // The distance is divided by zoom, so zooming in widens the range where stars show; e.g.
        // distance 0.8 at zoom 2 gives 0.4, under 0.5, so stars are visible.
        if (distance / Zoom.CurrentZoom < 0.5)
        {
            StarsAnimator.SetBool("Visible", true);
        }
        else
        {
            StarsAnimator.SetBool("Visible", false);
        }
    }
    public void ShowFriend(string imageUrl)
    {
        FriendContainer.SetActive(true);
        FriendImage.LoadImage(imageUrl);
    }
    public void AddFriend(GlobeLocationFriend f)
    {
        // The cap check comes before anything else, so a fifth call changes nothing.
        if (friendsCount == 4) return; //We cant show more

        if (friendsCount == 0)
        {
            // The lock swings aside only for the first friend, and the angle is kept so `HideLock`
            // later returns the lock to it.
            lockRotation = new Vector3(0, -43.12f, 0);
            LeanTween.rotateLocal(Lock, lockRotation, 0.3f).setEase(LeanTweenType.easeInOutExpo);
        }



        // When there is no template, the function returns after the lock may already have turned,
        // and the count stays unchanged.
        if(FriendTemplate == null)
        {
            return;
        }

        GameObject obj = Instantiate(FriendTemplate);
        obj.transform.parent = gameObject.transform;
        // Copies the template's local transform so the clone sits where the template sits under
        // this marker.
        obj.transform.localScale = FriendTemplate.transform.localScale;
        obj.transform.localPosition = FriendTemplate.transform.localPosition;
        obj.transform.localRotation = FriendTemplate.transform.localRotation;
        obj.SetActive(true);
        GlobeLocationFriendScript scr = obj.GetComponent<GlobeLocationFriendScript>();

        scr.SetFriend(f);

        // Each icon is rotated a further 32.727 degrees about Y: counts 0 to 3 give 0, 32.7, 65.5
        // and 98.2 degrees.
        var offSet = 32.7272727f * (friendsCount);
        obj.transform.localEulerAngles = new Vector3(0f, offSet, 0f);

     
        friendsCount++;




    }
    public void Clicked()
    {
        // Set at once so other code sees a popup as showing before the delayed popup itself
        // appears.
        GlobeLocationPopupScript.IsShowing = true;

        Passport.ForceCityId = Location.LocationId;

        ShowMe();

        // After 1.5 s the overlay grows over 0.5 s, and only then is the popup filled. The
        // location's `Locked` flag is passed as `withUnlockButton`.
        LeanTween.scale(ShadowOverlay.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 0.5f).setDelay(1.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
        {
            Popup.SetLocation(Location.Location, this, Location.Location.Locked);
        });

        // The lock starts moving at 2 s, the same delay the turn and zoom in `ShowMe` use by
        // default.
        CenterLock(2f);

        SwooshSound.PlayDelayed(0.35f);
    }

    public void Unlock()
    {
        StartCoroutine(unlockCity());
    }
    /// <summary>
    /// Waits 1 s, triggers the lock's unlock animation, and waits another 3 s before turning the
    /// button green, which itself takes a further 0.3 s.
    /// </summary>
    IEnumerator unlockCity()
    {
        yield return Yielders.Get(1f);

        Lock.GetComponent<Animator>().SetTrigger("Unlock");

        yield return Yielders.Get(3f);

        MakeGreen();
    }
    public void MakeRed()
    {
        StartCoroutine(makeRedButton());
    }
    IEnumerator makeRedButton()
    {
        // The three button renderers are switched only after the 0.3 s press animation. Exactly
        // one is left enabled.
        Button.GetComponent<Animator>().SetTrigger("Clicked");
        yield return Yielders.Get(0.3f);

        ButtonVisited.enabled = true;
        ButtonInactive.enabled = false;
        ButtonActive.enabled = false;
    }
    public void MakeGreen()
    {
        StartCoroutine(makeGreenButton());
    }
    IEnumerator makeGreenButton()
    {
        Button.GetComponent<Animator>().SetTrigger("Clicked");
        yield return Yielders.Get(0.3f);
        ButtonInactive.enabled = false;
        ButtonVisited.enabled = false;
        ButtonActive.enabled = true;
    }
    /// <summary>
    /// Scale, move and rotate share the delay and the 1 s duration, so the lock arrives in front as
    /// a single motion.
    /// </summary>
    public void CenterLock(float delay = 2f)
    {
        LeanTween.scale(Lock, new Vector3(1.5f, 1.5f, 1.5f), 1f).setDelay(delay).setEase(LeanTweenType.easeInOutExpo);
        LeanTween.moveLocal(Lock, new Vector3(0f, 0.118f, 0.2302f), 1f).setDelay(delay).setEase(LeanTweenType.easeInOutExpo);
        LeanTween.rotateLocal(Lock, new Vector3(-29.91302f, 0f, 0f), 1f).setDelay(delay).setEase(LeanTweenType.easeInOutExpo);
    }
    /// <summary>
    /// Reverses `CenterLock` right away: scale 1, local origin, and the resting `lockRotation`.
    /// </summary>
    public void HideLock()
    {
        LeanTween.scale(Lock, new Vector3(1f, 1f, 1f), 1f).setEase(LeanTweenType.easeInOutExpo);
        LeanTween.moveLocal(Lock, Vector3.zero, 1f).setEase(LeanTweenType.easeInOutExpo);
        LeanTween.rotateLocal(Lock, lockRotation, 1f).setEase(LeanTweenType.easeInOutExpo);
    }
    public void ShowMyY(float time = 2f)
    {
        StartCoroutine(doRotateToMyY(time));
    }
    public void ShowMyX(float time = 2f)
    {
        StartCoroutine(doRotateToMyX(time));
    }
    /// <summary>
    /// The globe turn and the zoom run at the same time over the same duration.
    /// </summary>
    public void ShowMe(float time = 2f, bool zoomOut = false, bool showPopup = false)
    {
        StartCoroutine(doRotateToMe(time));
        Zoom.ZoomInMax(time,zoomOut);

        if (GlobeScript.MONITOR == false)
        {
            SwooshSound.PlayDelayed(0.35f);
        }

        if(showPopup) StartCoroutine(slowShowPopup(0f));
        
    }
    /// <summary>
    /// Runs the same popup sequence as `Clicked`, but does not set the forced city id or play a
    /// sound.
    /// </summary>
    IEnumerator slowShowPopup(float time)
    {
        GlobeLocationPopupScript.IsShowing = true;
        yield return Yielders.Get(time);
        LeanTween.scale(ShadowOverlay.gameObject, new Vector3(0.05f, 0.05f, 0.05f), 0.5f).setDelay(1.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
        {
            Popup.SetLocation(Location.Location, this, Location.Location.Locked);
        });

        CenterLock(2f);
    }
    public void Unclick()
    {
        // The zoom returns to default only after the overlay has shrunk to zero.
        LeanTween.scale(ShadowOverlay.gameObject, new Vector3(0, 0, 0), 0.5f).setEase(LeanTweenType.easeOutExpo).setOnComplete(() =>
        {
            Zoom.DefaultZoom();
        });

        Passport.ForceCityId = 0;

        HideLock();

    }

    public void RotateToMe(float time = 2f)
    {
        StartCoroutine(doRotateToMe(time));
    }
    /// <summary>
    /// Turns both rotators so the marker's original direction lines up with the camera direction.
    /// </summary>
    IEnumerator doRotateToMe(float inTime)
    {
        GlobeRotatorX.IsAnimating = true;
        GlobeRotatorY.IsAnimating = true;

        Vector3 toLocation = (originalPosition - Vector3.zero);
        // The target angles are absolute, taken from this rotation, so the end pose does not
        // depend on how the globe is turned now.
        var rot = Quaternion.FromToRotation(toLocation.normalized, toCamera.normalized);

        // Angles are mapped into -180..180 so the tween takes the short way; e.g. a current 350
        // becomes -10, and a target of 20 is reached by turning 30 degrees instead of 330.
        float fromX = GlobeRotatorX.transform.localRotation.eulerAngles.x > 180 ? GlobeRotatorX.transform.localRotation.eulerAngles.x - 360 : GlobeRotatorX.transform.localRotation.eulerAngles.x;
        float toX = rot.eulerAngles.x > 180 ? rot.eulerAngles.x - 360 : rot.eulerAngles.x;

        LeanTween.value(GlobeRotatorX.gameObject, fromX, toX, inTime).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
        {
            GlobeRotatorX.transform.localRotation = Quaternion.Euler(val, GlobeRotatorX.transform.localRotation.eulerAngles.y, GlobeRotatorX.transform.localRotation.eulerAngles.z);
        });

        float fromY = GlobeRotatorY.transform.localRotation.eulerAngles.y > 180 ? GlobeRotatorY.transform.localRotation.eulerAngles.y - 360 : GlobeRotatorY.transform.localRotation.eulerAngles.y;
        float toY = rot.eulerAngles.y > 180 ? rot.eulerAngles.y - 360 : rot.eulerAngles.y;

        LeanTween.value(GlobeRotatorY.gameObject, fromY, toY, inTime).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
        {
            // The Y rotator's X and Z are zeroed on each tween step.
            GlobeRotatorY.transform.localRotation = Quaternion.Euler(0, val, 0);
            var rotQ = Quaternion.Euler(0, GlobeRotatorY.transform.localRotation.eulerAngles.y, 0);
        });


        // `IsAnimating` is cleared only after the full duration, so drag input stays off while the
        // tweens run.
        yield return Yielders.Get(inTime);
        GlobeRotatorX.IsAnimating = false;
        GlobeRotatorY.IsAnimating = false;

        yield return null;
    }

    /// <summary>
    /// Same as the Y half of `doRotateToMe`, but it leaves the X rotator alone.
    /// </summary>
    IEnumerator doRotateToMyY(float inTime)
    {
        GlobeRotatorY.IsAnimating = true;

        Vector3 toLocation = (originalPosition - Vector3.zero);
        var rot = Quaternion.FromToRotation(toLocation.normalized, toCamera.normalized);


        float fromY = GlobeRotatorY.transform.localRotation.eulerAngles.y > 180 ? GlobeRotatorY.transform.localRotation.eulerAngles.y - 360 : GlobeRotatorY.transform.localRotation.eulerAngles.y;
        float toY = rot.eulerAngles.y > 180 ? rot.eulerAngles.y - 360 : rot.eulerAngles.y;

        LeanTween.value(GlobeRotatorY.gameObject, fromY, toY, inTime).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
        {
            // Sets Y and then rewrites the rotation as pure Y, which drops any X or Z.
            GlobeRotatorY.transform.localRotation = Quaternion.Euler(GlobeRotatorY.transform.localRotation.eulerAngles.x, val, GlobeRotatorY.transform.localRotation.eulerAngles.z);
            var rotQ = Quaternion.Euler(0, GlobeRotatorY.transform.localRotation.eulerAngles.y, 0);
            GlobeRotatorY.transform.localRotation = rotQ;
        });
  

        yield return Yielders.Get(inTime);
        GlobeRotatorY.IsAnimating = false;

        yield return null;
    }

    /// <summary>
    /// Same as the X half of `doRotateToMe`. Each step keeps only the X angle and zeroes Y and Z.
    /// </summary>
    IEnumerator doRotateToMyX(float inTime)
    {
        GlobeRotatorX.IsAnimating = true;


        Vector3 toLocation = (originalPosition - Vector3.zero);
        var rot = Quaternion.FromToRotation(toLocation.normalized, toCamera.normalized);

        float fromX = GlobeRotatorX.transform.localRotation.eulerAngles.x > 180 ? GlobeRotatorX.transform.localRotation.eulerAngles.x - 360 : GlobeRotatorX.transform.localRotation.eulerAngles.x;
        float toX = rot.eulerAngles.x > 180 ? rot.eulerAngles.x - 360 : rot.eulerAngles.x;

        LeanTween.value(GlobeRotatorX.gameObject, fromX, toX, inTime).setEase(LeanTweenType.easeInOutSine).setOnUpdate((float val) =>
        {
            GlobeRotatorX.transform.localRotation = Quaternion.Euler(val, GlobeRotatorX.transform.localRotation.eulerAngles.y, GlobeRotatorX.transform.localRotation.eulerAngles.z);
            var rotQ = Quaternion.Euler(GlobeRotatorX.transform.localRotation.eulerAngles.x,0,0);
            GlobeRotatorX.transform.localRotation = rotQ;
        });

        
        yield return Yielders.Get(inTime);
        GlobeRotatorX.IsAnimating = false;

        yield return null;
    }

}
