/*
 * One row of the select popup's scrolling list. Each frame it shrinks with its vertical distance
 * from the selection overlay. A click makes it the popup's selected item and scrolls it under the
 * overlay.
 */
using UnityEngine;

public class PassportSelectItem : MonoBehaviour {
    public PassportSelectPopup SelectPopup;

    public TMPro.TextMeshPro Text;
    public GameObject SelectedOverlay;

    public float WorldYOffset;
    public long ItemId;
    public string ItemName;

    private BoxCollider2D bc2d;

    private float minScale = 0.7f;

    public void Init()
    {
        bc2d = GetComponent<BoxCollider2D>();
        // The negated world y at Init time becomes this row's scroller target, so Init must run
        // after the row has been placed.
        WorldYOffset = transform.position.y * -1f;
    }

    public void SetItem(long itemId, string itemName)
    {
        ItemId = itemId;
        ItemName = itemName;
        Text.text = ItemName;
    }

    void Update()
    {
        float distance = Mathf.Abs(SelectedOverlay.transform.position.y - transform.position.y);
        // Scale falls linearly from 1 at the overlay to minScale 0.7 at 1.3 units away or more; at
        // 0.65 units it is 0.85.
        float scaleLerp = distance / 1.3f;
        scaleLerp = scaleLerp > 1f ? 1f : scaleLerp;
        float finalScale = Mathf.Lerp(1.0f, minScale, scaleLerp);
        transform.localScale = new Vector3(finalScale, finalScale, 1f);

        // The collider is switched on here only once the row is more than 2 units from the
        // overlay.
        if(bc2d != null && distance > 2f)
        {
            bc2d.enabled = distance > 2f;
        }
    }

    private void Clicked()
    {
        SelectPopup.SelectedItem = this;
        SelectPopup.Scroller.AnimateTo(WorldYOffset, 0.2f);
    }
}
