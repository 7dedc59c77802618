/*
 * Moves a die sprite toward the destination set by the controller, shows a random run of faces
 * when rolled, and passes clicks to the controller. Each frame x moves at a fixed 18 units per
 * second, while the y speed is scaled by the ratio of remaining y distance to x distance so both
 * tend to arrive together, and each coordinate snaps to its target within 0.25 units. When a die
 * comes to rest above the camera centre, that spot is stored as its table position, which
 * selectDice uses to send a released die back. roll starts switchImages, which makes the die
 * clickable and allows scoring again only when the animation ends.
 */
using UnityEngine;
using System.Collections;

public class YatzyDice : MonoBehaviour {
    /// <summary>
    /// Indexed by face value 1 to 6, so it needs at least seven entries; entry 0 is never shown.
    /// </summary>
    public Sprite[] sprites;
    [HideInInspector] public bool isSelected = false;
    [HideInInspector] public float destinationX;
    [HideInInspector] public float destinationY;

    private Camera cam;

    public int value = 3;
    private bool isSelectable = false;
    [HideInInspector] public float cameraPositionX;
    [HideInInspector] public float cameraPositionY;
    [HideInInspector] public float cameraWidth;
    [HideInInspector] public float cameraHeight;
    [HideInInspector] public float originalTablePositionX;
    [HideInInspector] public float originalTablePositionY;
    /// <summary>
    /// The z angle right after the last roll; selectDice adds it back when a held die is released.
    /// </summary>
    [HideInInspector] public float originalRotation;
    [HideInInspector] public int index;

    void Start() {
        cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
        cameraHeight = 2f * cam.orthographicSize;   
        cameraWidth = cameraHeight * cam.aspect;
        cameraPositionX = cam.transform.position.x;
        cameraPositionY = cam.transform.position.y;
    }

    void Update() {
        // When both destination coordinates are zero the die is treated as having no target and
        // stays where it is.
        if (destinationX == 0 && destinationY == 0)
            return;
        float rollVelocity = 18; // default
        // At 60 frames per second a step is 0.3 units, which fits inside the 0.5-wide snap window,
        // so the die lands in it and is then set exactly on the target.
        float distanceThatCountsAsCentered = 0.25f;
        if (this.transform.position.x < destinationX) {
            this.transform.position = new Vector3(this.transform.position.x + rollVelocity * Time.deltaTime, this.transform.position.y, 0); // so let's move right
        }
        else if (this.transform.position.x > destinationX) {
            this.transform.position = new Vector3(this.transform.position.x - rollVelocity * Time.deltaTime, this.transform.position.y, 0); // so let's move left
        }
        if(Mathf.Abs(this.transform.position.x - destinationX) <= distanceThatCountsAsCentered) {
            this.transform.position = new Vector3(destinationX, this.transform.position.y, 0);
        }
        // The x distance is floored at 0.5 so the ratio stays finite once x is on target; e.g. 2
        // units of x and 1 of y left give a y speed of 9, and 1 unit of y left with x done gives
        // 36.
        float xDistance = Mathf.Max(0.5f, Mathf.Abs(destinationX - this.transform.position.x));
        float yDistance = Mathf.Abs(destinationY - this.transform.position.y);
        float ratio = yDistance / xDistance;
        rollVelocity *= ratio;
        if (this.transform.position.y < destinationY) {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y + rollVelocity * Time.deltaTime, 0); // so let's move up
        }
        else if (this.transform.position.y > destinationY) {
            this.transform.position = new Vector3(this.transform.position.x, this.transform.position.y - rollVelocity * Time.deltaTime, 0); // so let's move down
        }
        if(Mathf.Abs(this.transform.position.y - destinationY) <= distanceThatCountsAsCentered) {
            this.transform.position = new Vector3(this.transform.position.x, destinationY, 0);
        }
        // Exact equality works because the snaps above assign the target values directly; spots at
        // or below the camera centre are not recorded.
        if (destinationY > cameraPositionY) {            
            if (destinationX == this.transform.position.x) {
                if (destinationY == this.transform.position.y) {
                    this.originalTablePositionX = destinationX;
                    this.originalTablePositionY = destinationY;
                }
            }
        }
        // Has someone touched the dice?
        if (Input.GetMouseButtonDown(0)) {
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D ray2D = Physics2D.GetRayIntersection(ray, float.PositiveInfinity);

            // If the user actually touches the dice.
            if (ray2D.collider != null && ray2D.collider.transform == this.transform) {
                // 'Touch an object'
                mouseDown();
            }
        }
    }


    // Rolling the dice.
    public void roll() {
        // Random.Range with integers excludes its maximum, so the added turn is -90 to 89 degrees
        // on top of the current angle.
        this.gameObject.transform.Rotate(0, 0, UnityEngine.Random.Range(-90, 90));
        originalRotation = this.gameObject.transform.eulerAngles.z;
        StartCoroutine(switchImages());
        isSelectable = false;
    }

    public IEnumerator switchImages() {
        int count = 0;
        // count runs from 0 to 10, so eleven random faces are shown, each from 1 to 6 because the
        // bound 7 is excluded.
        while (count <= 10) {
            value = UnityEngine.Random.Range(1, 7);
            SpriteRenderer sr = this.gameObject.GetComponent<SpriteRenderer>();
            sr.sprite = sprites[value];
            count++;
            yield return Yielders.Get(0.04f);
        }
        // Only from this point can the die be clicked and the controller score again.
        isSelectable = true;
        GameObject go = GameObject.Find("YatzyHandler");
        YatzyController controller = go.GetComponent<YatzyController>();
        controller.mayUpdateScore = true;        
    }

    // The mouse or the finger touched the dice
    private void mouseDown() {
        GameObject go = GameObject.Find("YatzyHandler");
        YatzyController controller = go.GetComponent<YatzyController>();
        // A click counts only after the die's face animation has finished and while the controller
        // allows selection.
        if (isSelectable && controller.maySelectDice) {
            controller.selectDice(this);
        }
    }  
}
