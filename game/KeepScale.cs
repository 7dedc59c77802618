/*
 * Cancels a parent object's scale so this object keeps a fixed size, in edit mode too; ForceUpdate
 * applies it at once.
 */
using UnityEngine;

[ExecuteInEditMode]
public class KeepScale : MonoBehaviour {

    public GameObject RelativeParent;
    public float sizeToKeepX;
    public float sizeToKeepY;

    void Update()
    {
        ForceUpdate();
    }

    public void ForceUpdate()
    {
        if (RelativeParent != null)
        {
            if (RelativeParent.transform.localScale.x != 0)
            {
                if (RelativeParent.transform.localScale.y != 0)
                {
                    // Example: a parent x scale of 2 with sizeToKeepX 1 gives a local x of 0.5; z
                    // is always 1.
                    gameObject.transform.localScale = new Vector3(sizeToKeepX / RelativeParent.transform.localScale.x, sizeToKeepY / RelativeParent.transform.localScale.y, 1);
                }
            }
        }
    }
}
