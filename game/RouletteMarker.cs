/*
 * Makes one chip denomination selectable, kept in step with the controller found on
 * RouletteHandler in Awake. Each frame it turns red and blocks selection when cashTotal drops
 * below its value. If it was the chosen chip, it hands the selection to the largest affordable
 * chip among 25, 10, 5 and 1. It turns white again once the chip is affordable. choose and
 * unChoose keep controller.chosenMarker to one yellow chip at a time.
 */
using UnityEngine;

public class RouletteMarker : MonoBehaviour
{

    [HideInInspector]
    public bool isActive;

    /// <summary>
    /// False while the chip is unaffordable; it also makes the red or white recolour run once per
    /// change instead of every frame.
    /// </summary>
    [HideInInspector]
    public bool maySelect = true;

    public int value;

    private RouletteController controller;

    private void Awake()
    {
        GameObject obj = GameObject.Find("RouletteHandler");
        this.controller = obj.GetComponent<RouletteController>();
    }

    // Update is called once per frame
    void Update()
    {
        if (this.controller.cashTotal < this.value && this.maySelect)
        {
            SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer>();
            sprite.color = new Color(1.0f, 0.0f, 0.0f);
            this.maySelect = false;

            if (this.controller.chosenMarker == this)
            {
                //Current chip cant be chosen so choose the largest affordable one.
                GameObject chosenMarker = null;

                // Example: with 8 left while Chip10 is chosen, Chip5 is chosen instead, and that
                // choice unchooses this chip.
                if (this.controller.cashTotal >= 25)
                {
                    chosenMarker = GameObject.Find("Chip25");
                }
                else if (this.controller.cashTotal >= 10)
                {
                    chosenMarker = GameObject.Find("Chip10");
                }
                else if (this.controller.cashTotal >= 5)
                {
                    chosenMarker = GameObject.Find("Chip5");
                }
                else if (this.controller.cashTotal >= 1)
                {
                    chosenMarker = GameObject.Find("Chip1");
                }
                else 
                {
                    //Cant afford any chip. Deselect the smallest.
                    chosenMarker = GameObject.Find("Chip1");
                    RouletteMarker marker = chosenMarker.GetComponent<RouletteMarker>();
                    marker.unChoose();
                    return;
                }

                RouletteMarker marker2 = chosenMarker.GetComponent<RouletteMarker>();
                marker2.choose();
            }
        }
        else if (this.controller.cashTotal >= this.value && !this.maySelect)
        {
            this.maySelect = true;
            SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer>();
            sprite.color = new Color(1.0f, 1.0f, 1.0f);
        }

        if (Input.GetMouseButtonDown(0))
        { // if left button pressed...
            Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
            // The 2D ray from the cursor reports the first collider it hits, and only a hit on
            // this chip's own transform counts.
            RaycastHit2D hit = Physics2D.GetRayIntersection(ray, Mathf.Infinity);

            if (hit.collider != null)
            {
                // Hit something,
                // Do something with the hit transform

                if (hit.collider.transform == this.transform)
                {
                    this.mouseDown();
                }
            }
        }
    }

    private void mouseDown()
    {
        // Clicking the chip already in use, or an unaffordable one, does nothing.
        if (!this.isActive && this.maySelect)
        {
            this.choose();
        }
    }

    public void choose()
    {
        this.controller.markerValueChosen = this.value;
        // The previous chip is unchosen before this one is stored, so it goes back to white or
        // red.
        if (this.controller.chosenMarker != null)
        {
            this.controller.chosenMarker.unChoose();
        }
        this.controller.chosenMarker = this;
        this.isActive = true;
        SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer>();
        sprite.color = new Color(1.0f, 1.0f, 0.0f);
    }

    public void unChoose()
    {
        this.isActive = false;
        SpriteRenderer sprite = this.gameObject.GetComponent<SpriteRenderer>();
        sprite.color = new Color(1.0f, 1.0f, 1.0f);
        // An unaffordable chip stays red and unselectable after unchoosing, until Update sees
        // enough cash.
        if (this.controller.cashTotal < this.value)
        {
            sprite.color = new Color(1.0f, 0.0f, 0.0f);
            this.maySelect = false;
        }
    }
}
