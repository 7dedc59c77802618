/*
 * Gives a sprite button a press animation and click sounds. Awake picks one of four Animator
 * controllers from Resources by button style, checking circle first, then icon, then jelly. It
 * adds an Animator if the object has none, and for icon buttons it duplicates the icon as a child.
 * Update tracks a press that began on this object's 2D collider and sets the Animator's
 * mouseIsDown bool as the pointer moves on and off the button. The playedDown and playedUp flags
 * make the down and up sounds play only once per transition.
 */
using UnityEngine;

public class SwingingButton : MonoBehaviour
{
    public bool IconButton = false;
    public GameObject ButtonIconObject;
    public bool CircleButton = false;
    public bool JellyButton = false;
    public bool PrimarySound = false;
    public bool StartInactive = false;
    public RuntimeAnimatorController SwingingButtonAnimator;

    /// <summary>
    /// mouseDown stays true from a press that began on this button until release, even if the
    /// pointer leaves it. playedDown and playedUp limit each sound to a single play per transition.
    /// </summary>
    private bool mouseDown = false;
    private bool playedDown = false;
    private bool playedUp = false;

    public SwingingButton()
    { }

    void Awake()
    {
        if (CircleButton)
        {
            SwingingButtonAnimator = Resources.Load<RuntimeAnimatorController>("GlobalResources/All/Buttons/Animators/SwingingCircleButton");
        }
        else if (IconButton)
        {
            // When no icon object is assigned, it is looked up by the path Button/ButtonIcon under
            // this object.
            if (ButtonIconObject == null)
            {
                Transform buttonTransform = transform.Find("Button");
                if (buttonTransform != null)
                {
                    Transform buttonIconTransform = buttonTransform.Find("ButtonIcon");
                    if (buttonIconTransform != null)
                    {
                        ButtonIconObject = buttonIconTransform.gameObject;
                    }
                }
            }

            if (ButtonIconObject != null)
            {
                // The copy is parented to the icon itself with identity scale and rotation, offset
                // by -0.1 on local z.
                GameObject buttonIconObjectCopy = GameObject.Instantiate(ButtonIconObject);
                buttonIconObjectCopy.transform.parent = ButtonIconObject.transform;
                buttonIconObjectCopy.transform.localPosition = new Vector3(0.0f, 0.0f, -0.1f);
                buttonIconObjectCopy.transform.localScale = Vector3.one;
                buttonIconObjectCopy.transform.localRotation = Quaternion.Euler(Vector3.zero);
                buttonIconObjectCopy.transform.name = "ButtonIconCopy";
            }

            SwingingButtonAnimator = Resources.Load<RuntimeAnimatorController>("GlobalResources/All/Buttons/Animators/SwingingIconButton");
        }
        else if (JellyButton)
        {
            SwingingButtonAnimator = Resources.Load<RuntimeAnimatorController>("GlobalResources/All/Buttons/Animators/SwingingJellyButton");
        }
        else
        {
            SwingingButtonAnimator = Resources.Load<RuntimeAnimatorController>("GlobalResources/All/Buttons/Animators/SwingingButton");
        }

        // An existing Animator keeps its enabled state; StartInactive only disables an Animator
        // that is created here.
        Animator animator = gameObject.GetComponent<Animator>();
        if (animator == null)
        {
            Animator temp = gameObject.AddComponent<Animator>();
            if (StartInactive)
            {
                temp.enabled = false;
            }
            animator = temp;
        }

        // The controller is set on whichever Animator exists, so a controller already assigned in
        // the scene is replaced.
        animator.runtimeAnimatorController = this.SwingingButtonAnimator;
    }

    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            CameraHandler cameraHandler = CameraHandler.Instance(this.gameObject).GetComponent<CameraHandler>();
            Ray ray = cameraHandler.OrthographicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Vector2 origin = new Vector2(ray.origin.x, ray.origin.y);
            // A zero-direction 2D raycast from the camera ray's origin hits whatever collider lies
            // under the pointer.
            RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(0, 0));

            if (hit.transform != null && hit.transform.gameObject == this.gameObject)
            {
                this.mouseDown = true;
            }
        }
        else if (this.mouseDown)
        {
            // Release is checked only on frames without a new press.
            if (Input.GetMouseButtonUp(0))
            {
                this.mouseDown = false;
            }
        }

        if (this.mouseDown)
        {
            CameraHandler cameraHandler = CameraHandler.Instance(this.gameObject).GetComponent<CameraHandler>();
            Ray ray = cameraHandler.OrthographicCamera.GetComponent<Camera>().ScreenPointToRay(Input.mousePosition);
            Vector2 origin = new Vector2(ray.origin.x, ray.origin.y);
            RaycastHit2D hit = Physics2D.Raycast(origin, new Vector2(0, 0));

            // While the pointer is still over the button, the pressed animation holds and the down
            // sound plays once.
            if (hit.transform != null && hit.transform.gameObject == this.gameObject)
            {
                this.gameObject.GetComponent<Animator>().SetBool("mouseIsDown", true);
                if (!this.playedDown)
                {
                    // Primary buttons have separate down and up sounds, while other buttons play a
                    // single sound only when pressed.
                    if (PrimarySound)
                    {
                        AudioHandler.Instance.PlayPrimaryButtonDown(0.4f);
                    }
                    else
                    {
                        AudioHandler.Instance.PlaySecondaryButton(1.0f);
                    }
                    this.playedDown = true;
                    this.playedUp = false;
                }
            }
            else
            {
                // When the pointer is dragged off while held, the pressed animation is released
                // and, for primary buttons, the up sound plays once. Sliding back on replays the
                // down sound because playedDown is cleared here.
                this.gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);
                this.playedDown = false;

                if (!this.playedUp && PrimarySound)
                {
                    this.playedUp = true;
                    AudioHandler.Instance.PlayPrimaryButtonUp(0.4f);
                }
            }
        }
        else
        {
            // On release, a button still shown as pressed is reset. The up sound plays only if it
            // did not already play when the pointer slid off.
            if (this.playedDown)
            {
                this.playedDown = false;
                this.gameObject.GetComponent<Animator>().SetBool("mouseIsDown", false);

                if (!this.playedUp && PrimarySound)
                {
                    AudioHandler.Instance.PlayPrimaryButtonUp(0.4f);
                }
            }
        }
    }
}
