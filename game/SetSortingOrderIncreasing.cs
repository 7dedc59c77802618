/*
 * Gives this object's renderer sortingOrder and adds the component to every child with
 * sortingOrder plus one, so each level of the hierarchy draws one step above its parent. Example:
 * a root at 10 gives children 11 and grandchildren 12.
 */
using UnityEngine;
using TMPro;

public class SetSortingOrderIncreasing : MonoBehaviour {

    //This set sorting order on self
    //then loop through children and do it on them

    public bool skipThoseAlreadySet;
    
    public int sortingOrder;
    // Use this for initialization
    void Start()
    {
        Renderer render = GetComponent<Renderer>();
        if (render != null)
        {
            // With skipThoseAlreadySet, a renderer that already has a nonzero order keeps it; the
            // condition comes down to not skipping or the order being 0.
            if (!skipThoseAlreadySet || (skipThoseAlreadySet && render.sortingOrder == 0))
            {
                render.sortingOrder = sortingOrder;
            }
            // The TextMesh and TextMeshPro checks reach the same Renderer as above and read its
            // order after it may already have been set.
            TextMesh mesh = GetComponent<TextMesh>();
            if (mesh != null)
            {
                if (!skipThoseAlreadySet || (skipThoseAlreadySet && render.sortingOrder == 0))
                {
                    mesh.GetComponent<Renderer>().sortingOrder = sortingOrder;
                }
            }
            TextMeshPro mesh2 = GetComponent<TextMeshPro>();
            if (mesh2 != null)
            {
                if (!skipThoseAlreadySet || (skipThoseAlreadySet && render.sortingOrder == 0))
                {
                    mesh2.GetComponent<Renderer>().sortingOrder = sortingOrder;
                }
            }
        }
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            // Unlike SetSortingOrder, a component is added to every child without checking for an
            // existing one.
            SetSortingOrderIncreasing t = gameObject.transform.GetChild(i).gameObject.AddComponent<SetSortingOrderIncreasing>();
            t.sortingOrder = sortingOrder + 1;
            t.skipThoseAlreadySet = skipThoseAlreadySet;
        }
    }
}
