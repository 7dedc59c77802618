/*
 * Represents one numbered drop slot in the sort game, holding at most one SortDragItem. Correct
 * reports whether that item's CorrectPosition equals this slot's Position. Animate reveals the
 * result after a delay that grows with Position.
 */
using System.Collections;
using UnityEngine;

public class SortBox : MonoBehaviour
{
    public SortDragItem DragItem;

    public int Position;
    private BoxCollider2D boxCollider;

    void Start()
    {
        boxCollider = GetComponent<BoxCollider2D>();
    }

    public void Animate(bool play = true)
    {
        StartCoroutine(animate(play));
    }

    IEnumerator animate(bool play = true)
    {
        // Staggers the reveals by slot: slot 1 reveals at once and slot 4 after 1.65 s.
        yield return Yielders.Get((Position - 1) * 0.55f);

        if (DragItem != null)
        {
            DragItem.Animate(Correct(), Position, play);
        }
    }

    public bool Correct()
    {
        if (DragItem == null)
        {
            return false;
        }

        return DragItem.Item.CorrectPosition == Position;
    }

    public bool ContainsPoint(Vector3 point)
    {
        // Copies the box's z so that only x and y decide containment.
        point.z = transform.position.z;
        return boxCollider.bounds.Contains(point);
    }

    public void SetItem(SortDragItem item)
    {
        if (DragItem != null)
        {
            // Any previous occupant is sent back to its home position before the new item takes
            // the slot.
            DragItem.Reset();
        }
        DragItem = item;
        DragItem.CurrentBox = this;
        DragItem.transform.position = new Vector3(transform.position.x, transform.position.y, DragItem.transform.position.z);
    }

    public void Clicked()
    {
        if (DragItem != null)
        {
            DragItem.Reset();
        }
    }

    public void Reset()
    {
        DragItem = null;
    }
}
