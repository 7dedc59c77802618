/*
 * Spreads a minimum sorting order down the hierarchy. It raises this renderer to at least
 * sortingOrder and adds a copy of this component to each child that is not in IgnoreList and has
 * none yet; each copy repeats this in its own Start.
 */
using UnityEngine;
using System.Collections.Generic;

public class SetSortingOrder : MonoBehaviour {

    public int sortingOrder;

    public List<Transform> IgnoreList;
    // Use this for initialization
    void Start()
    {
        Renderer render = GetComponent<Renderer>();
        if (render != null)
        {
            // Example: a renderer at 7 with sortingOrder 5 keeps 7, and one at 2 becomes 5.
            render.sortingOrder = render.sortingOrder > sortingOrder ? render.sortingOrder : sortingOrder;
        }
        for (int i = 0; i < gameObject.transform.childCount; i++)
        {
            if (IgnoreList == null || !IgnoreList.Contains(gameObject.transform.GetChild(i)))
            {
                if (gameObject.transform.GetChild(i).gameObject.GetComponent<SetSortingOrder>() == null)
                {
                    SetSortingOrder t = gameObject.transform.GetChild(i).gameObject.AddComponent<SetSortingOrder>();
                    t.sortingOrder = sortingOrder;
                    t.IgnoreList = IgnoreList;
                }
            }
        }
    }
}
