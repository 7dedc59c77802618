/*
 * Makes one answer card draggable. Each frame while the controller is unlocked, a mouse press that
 * raycasts onto this card picks it up, the card follows the cursor while held, and on release it
 * lands in the first of the four boxes whose bounds contain it or goes back home. Every release
 * then asks the controller whether all boxes are filled. During scoring the controller calls
 * Animate to pop the card and show the correct or incorrect sprite, and AnimateToCorrect to slide
 * it to the box its item belongs in. Reset restores the home position and the default sprite.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;

public class SortDragItem : MonoBehaviour
{
    public SortGameController Controller;
    public SortItem Item;
    public TextMeshPro Text;

    public SortBox CurrentBox;

    public Sprite DefaultSprite;
    public Sprite CorrectSprite;
    public Sprite IncorrectSprite;

    private bool mouseDown;

    private Camera cam;
    private Vector3 originalPosition;
    
    void Start()
    {
        cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
        // The home position is captured once, and both Reset and the drag depth use it.
        originalPosition = gameObject.transform.position;
    }

    public void SetItem(SortItem i)
    {
        Item = i;
        Text.text = i.Name;
    }

    public void Animate(bool correct, int position, bool play)
    {
        StartCoroutine(animate(correct, position, play));
    }

    IEnumerator animate(bool correct, int position, bool play)
    {
        // Moves the card 0.1 z units per box position, so cards in different boxes get distinct
        // depths when they pop.
        transform.position = new Vector3(transform.position.x, transform.position.y, transform.position.z - (CurrentBox.Position * 0.1f));
        GetComponent<Animator>().SetTrigger("Pop");
        // The sprite changes 0.1 s after the Pop trigger fires.
        yield return Yielders.Get(0.1f);

        GetComponent<SpriteRenderer>().sprite = correct ? CorrectSprite : IncorrectSprite;

        if (play)
        {
            if (correct)
            {
                AudioHandler.Instance.PlayCorrectSound();
            }
            else
            {
                AudioHandler.Instance.PlayWrongSound();
            }
        }
    }

    public void AnimateToCorrect()
    {
        StartCoroutine(animateToCorrect());
    }

    IEnumerator animateToCorrect()
    {
        Vector3 correctPosition = transform.position;
        // Positions outside 1 to 4 leave the target at the current position, so the card stays
        // where it is.
        switch(Item.CorrectPosition)
        {
            case 1:
                correctPosition = Controller.Box1.transform.position;
                break;
            case 2:
                correctPosition = Controller.Box2.transform.position;
                break;
            case 3:
                correctPosition = Controller.Box3.transform.position;
                break;
            case 4:
                correctPosition = Controller.Box4.transform.position;
                break;
        }
        correctPosition.z = transform.position.z;

        float moveTime = 0.8f;
        float moveStartTime = Time.time;
        Vector3 fromPosition = transform.position;
        while (Time.time < moveStartTime + moveTime)
        {
            float elapsedTime = Time.time - moveStartTime;
            float step = elapsedTime / moveTime;
            // Lerps from the current position by a growing fraction, so most of the distance is
            // covered early; after 0.8 s the loop ends and the card snaps exactly onto the target.
            transform.position = Vector3.Lerp(transform.position, correctPosition, step);

            yield return null;
        }
        transform.position = correctPosition;
    }

    public void Reset()
    {
        gameObject.transform.position = originalPosition;
        CurrentBox = null;
        GetComponent<SpriteRenderer>().sprite = DefaultSprite;
    }

    void Update()
    {
        if (!Controller.Locked)
        {
            // Looks the camera up again if Start has not set it yet.
            if (cam == null)
            {
                cam = CameraHandler.Instance(gameObject).OrthographicCamera.GetComponent<Camera>();
            }

            if (Input.GetMouseButtonDown(0))
            {
                var mousePos = Input.mousePosition;
                Ray ray = cam.ScreenPointToRay(mousePos);
                RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

                // HAXORED TO SUPPORT DRAGGING
                if (hit.collider != null && hit.collider.transform == transform)
                {
                    // Grabbing empties the box the card sat in, so that box counts as unfilled
                    // during the drag.
                    if (CurrentBox != null)
                    {
                        CurrentBox.DragItem = null;
                    }
                    AudioHandler.Instance.PlayGrabSound();
                    mouseDown = true;
                }
            }
            else if (Input.GetMouseButtonUp(0) && mouseDown)
            {
                mouseDown = false;
                mouseUp();
            }

            if (mouseDown)
            {
                mouseDrag();
            }
        }
        else if (mouseDown)
        {
            // If the controller locks mid-drag, the card is dropped and sent home.
            mouseDown = false;
            Reset();
        }
    }

    void mouseDrag()
    {
        Vector3 diff = cam.ScreenToWorldPoint(Input.mousePosition);
        // Follows the cursor one z unit away from its home depth; mouseUp restores the home depth.
        gameObject.transform.position = new Vector3(diff.x, diff.y, originalPosition.z - 1.0f);
    }

    void mouseUp()
    {
        transform.position = new Vector3(transform.position.x, transform.position.y, originalPosition.z);
        // Boxes are tested in order from 1 to 4, and the first one that contains the card's
        // position wins.
        if (Controller.Box1.ContainsPoint(transform.position))
        {
            Controller.Box1.SetItem(this);
        }
        else if (Controller.Box2.ContainsPoint(transform.position))
        {
            Controller.Box2.SetItem(this);
        }
        else if (Controller.Box3.ContainsPoint(transform.position))
        {
            Controller.Box3.SetItem(this);
        }
        else if (Controller.Box4.ContainsPoint(transform.position))
        {
            Controller.Box4.SetItem(this);
        }
        else
        {
            Reset();
        }

        // Runs after every drop, including a drop that sends the card home.
        Controller.CheckAllPlaced();
    }
}
