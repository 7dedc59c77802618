/*
 * Turns a stack slot into a drop target for cards chosen through the KungenController, which it
 * finds by name. A mouse release over the slot's 2D collider places the controller's activated
 * card, or a chain of cards linked through cardBelow, onto the slot. The cards are offset downward
 * by a fraction of the camera height and their sorting order is raised. While a Card-tagged object
 * overlaps an empty slot, the trigger events tint the slot yellow and then back to white.
 */
using UnityEngine;

public class KungenStack : MonoBehaviour 
{

    public KungenCard card;
    public int numberOfCardsAddable;
    
    [HideInInspector]
    public float cameraPositionX;
    [HideInInspector]
    public float cameraPositionY;
    [HideInInspector]
    public float cameraWidth;
    [HideInInspector]
    public float cameraHeight;
    
    void Start () 
    {
        Camera cam = Camera.main;
        // Orthographic size is half the view height, so size 5 gives a height of 10 and, at aspect
        // 1.6, a width of 16. cameraHeight scales the vertical card spacing in mouseUp.
        cameraHeight = 2f * cam.orthographicSize;
        cameraWidth = cameraHeight * cam.aspect;
        cameraPositionX = cam.transform.position.x;
        cameraPositionY = cam.transform.position.y;
    }    
    
// kontrollerar musen:
    void Update () 
    {
        // True only on the frame the button is released, and not when it was also pressed in that
        // same frame.
        if(!Input.GetMouseButtonDown(0) && Input.GetMouseButtonUp(0)) 
        {
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
            if (hit.collider != null) 
            {
                if (hit.collider.transform == transform)
                    mouseUp(); 
            }
        }
    }
    
    public void mouseUp () 
    {
        GameObject handler = GameObject.Find("KungenHandler");
        KungenController controller = handler.GetComponent<KungenController>();
        if ((card == null) && (controller.activatedCard != null))
        {
            if (numberOfCardsAddable == 1)
            {
                controller.activatedCard.transform.position = gameObject.transform.position;
                card = controller.activatedCard;
                card.removeOldSpot();
                card.removeOldReferences();
                card.deActivate();
                card.cardSpotOld = this.gameObject;
            }
            else if (numberOfCardsAddable >= 2)
            {
                // i counts placed cards from 1, and k counts down from numberOfCardsAddable. The
                // card for k is found by stepping k - 1 times down cardBelow from the activated
                // card.
                int i = 1;
                // With numberOfCardsAddable 3: k 3 reaches activatedCard.cardBelow.cardBelow and
                // puts it at the slot with sortingOrder +1. k 2 reaches activatedCard.cardBelow,
                // placed one margin lower with +2. k 1 is the activated card itself, two margins
                // lower with +3.
                for (int k = numberOfCardsAddable; k >= 1; k--)
                {
                    KungenCard card = controller.activatedCard;    // either activated card or card below
                    for (int j = 1; j < k; j++)
                    {
                        card = card.cardBelow;
                    }
                    
                    // Only the card reached by the most steps is detached from its old spot and
                    // stored in the field. The field needs this.card because the local card hides
                    // it.
                    if (k == numberOfCardsAddable)
                    {
                        card.removeOldSpot();
                        card.removeOldReferences();
                        this.card = card;
                        card .cardSpotOld = this.gameObject;
                    }
                    if (k == 0)
                        card.isSelected = false;
                    // Each card sits cameraHeight * yMarginDistance * (i - 1) below the slot, so
                    // the first one lands on the slot itself.
                    card.transform.position = new Vector3(transform.position.x, transform.position.y - cameraHeight * (controller.yMarginDistance * (i - 1)), transform.position.z);
                    card.gameObject.GetComponent<Renderer>().sortingOrder = gameObject.GetComponent<Renderer>().sortingOrder + i;
                    i++;
                }
                if (controller.activatedCard != null)
                {
                    controller.activatedCard.deActivate();
                }
                return;
            }
        }
    }
    
    // kollar om man har ett kort i stacken:
    void OnTriggerEnter2D(Collider2D otherObj)
    {
        if (otherObj.gameObject.tag == "Card")
        {
            if (this.card == null)
            {
                GetComponent<Renderer>().material.color = new Color(1f, 1f, 0f, 1f);
            }
        }
    }
    
    void OnTriggerExit2D(Collider2D otherObj)
    {
        if (otherObj.gameObject.tag == "Card")
        {
            if (this.card == null)
            {
                GetComponent<Renderer>().material.color = new Color(1f, 1f, 1f, 1f);
            }
        }
    }
    
}
