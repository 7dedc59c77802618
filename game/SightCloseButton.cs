/*
 * Closes the current photo when a left click's 2D ray first hits this object's own collider.
 */
using UnityEngine;

public class SightCloseButton : MonoBehaviour
{
    public bool isActive = true;
    bool canAfford = true;

    void Awake()
    {

    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetMouseButtonDown(0))
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

            if (hit.collider != null)
            {
                if (hit.collider.transform == this.transform)
                {
                    mouseDown();
                }
            }
        }
    }

    void mouseDown()
    {
        // Once clicked, isActive stays false because this class never resets it, so later clicks
        // do nothing; canAfford is never changed here either.
        if (isActive && canAfford)
        {
            GameObject go = GameObject.Find("SightHandler");
            SightController controller = go.GetComponent<SightController>();
            controller.closePhoto();
            isActive = false;
        }
    }

}
