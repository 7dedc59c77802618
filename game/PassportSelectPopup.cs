/*
 * Scrolling picker popup used for nationalities and years. ShowNationalitiesSelect fetches the
 * list once into a static dictionary shared by every popup. ShowYearSelect builds the years from
 * 1900 to the current year. Both pass their list to Show, which clones the template row per item,
 * 1.25 units apart. Half a second later the rows are initialized, the row matching the preselected
 * id (or the first row) becomes SelectedItem, and the scroller moves to it. After each drag
 * release the popup snaps to the row nearest the overlay. Close reports the selection through the
 * callback and destroys the rows after the close animation.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Collections;
using MiniJSON;
using Facebook.Unity;

public class PassportSelectPopup : MonoBehaviour
{
    public PassportSelectItem SelectedItem;
    public GameObject SelectItemOverlay;
    public GameObject SelectListItemTemplate;
    public ListScrollScript Scroller;
    /// <summary>
    /// Rows created by Show; only slowDeactivate, after Close, destroys and clears them.
    /// </summary>
    public IList<GameObject> SelectListItems;

    private Action<long, string> callback;
    private bool mouseWasDown;

    /// <summary>
    /// Set to an empty dictionary before the request, so a second call while the request is pending
    /// shows an empty list instead of fetching again.
    /// </summary>
    private static Dictionary<long, string> nationalities;

    public void ShowNationalitiesSelect(Action<long, string> selectedCallback, long selectedId)
    {
        callback = selectedCallback;

        if (nationalities == null)
        {
            nationalities = new Dictionary<long, string>();

            WwwManager.DoPost(WwwManager.API_URL + "nationalities_cached.php",
                null,
                (string results) =>
                {
                    // A null reply clears the cache so the next call fetches again, and shows nothing.
                    if (results != null)
                    {
                        IDictionary rs = (IDictionary)Json.Deserialize(results);
                        IList subScribers = (IList) rs["data"];
                        for (var i = 0; i < subScribers.Count; i++)
                        {
                            IDictionary subscriber = (IDictionary)subScribers[i];
                            // Ids are parsed as long; a duplicate id in the reply would make Add
                            // throw.
                            nationalities.Add(long.Parse(subscriber["id"] + ""), subscriber["local_name"] + "");
                        }

                        Show(nationalities, selectedId);
                    }
                    else
                    {
                        nationalities = null;
                    }
            }, false);
        }
        else
        {
            Show(nationalities, selectedId);
        }
    }

    public void ShowYearSelect(Action<long, string> selectedCallback, long selectedId)
    {
        callback = selectedCallback;

        var years = new Dictionary<long, string>();
        var startYear = 1900L;
        // Each year maps to its own text, for example 1985 to "1985", up to and including the
        // current year.
        while(startYear <= DateTime.Now.Year)
        {
            years.Add(startYear, startYear + "");
            startYear++;
        }

        Show(years, selectedId);
    }

    public void Show(Dictionary<long, string> items, long selectedId)
    {
        GetComponent<Animator>().SetBool("close", false);

        if (SelectListItems == null)
        {
            SelectListItems = new List<GameObject>();
        }

        var i = 0;
        foreach (var item in items)
        {
            GameObject nationalityItem = Instantiate(SelectListItemTemplate);
            nationalityItem.GetComponent<PassportSelectItem>().SetItem(item.Key, item.Value);
            nationalityItem.transform.parent = SelectListItemTemplate.transform.parent;
            nationalityItem.transform.localScale = Vector3.one;
            // Row i sits at local y -1.25 * i, so the row with i = 10 is at -12.5.
            nationalityItem.transform.localPosition = new Vector3(0f, i * -1.25f, -0.1f);
            nationalityItem.SetActive(true);
            SelectListItems.Add(nationalityItem);
            i++;
        }

        gameObject.SetActive(true);
        StartCoroutine(slowEnableScroll(selectedId));
    }

    /// <summary>
    /// Watches for the scroller's mouse being released; on release it waits 0.5 s and then snaps to
    /// the nearest row.
    /// </summary>
    void Update()
    {
        if (Scroller.enabled)
        {
            if (!mouseWasDown && Scroller.mouseDown)
            {
                mouseWasDown = true;
            }
            if (mouseWasDown && !Scroller.mouseDown)
            {
                mouseWasDown = false;
                StartCoroutine(slowMoveCloser());
            }
        }
    }

    /// <summary>
    /// After 0.5 s it initializes every row, so WorldYOffset reflects its placed position. It
    /// selects the row whose ItemId equals selectedId, or the first row if none does. After another
    /// 0.1 s it enables the scroller, with MaxScroll set to the last row's offset.
    /// </summary>
    private IEnumerator slowEnableScroll(long selectedId)
    {
        yield return Yielders.Get(0.5f);

        if (SelectListItems.Count > 0)
        {
            SelectedItem = SelectListItems[0].GetComponent<PassportSelectItem>();

            foreach (var item in SelectListItems)
            {
                var sc = item.GetComponent<PassportSelectItem>();
                sc.Init();

                if(sc.ItemId == selectedId)
                {
                    SelectedItem = sc;
                }
            }

            yield return Yielders.Get(0.1f);

            Scroller.enabled = true;
            Scroller.MaxScroll = SelectListItems[SelectListItems.Count - 1].GetComponent<PassportSelectItem>().WorldYOffset;
            Scroller.AnimateTo(SelectedItem.WorldYOffset, 0.05f);
        }
    }

    private IEnumerator slowMoveCloser()
    {
        yield return Yielders.Get(0.5f);

        var closest = getClosestItem();
        SelectedItem = closest.GetComponent<PassportSelectItem>();
        Scroller.AnimateTo(closest.GetComponent<PassportSelectItem>().WorldYOffset, 0.05f);
    }

    /// <summary>
    /// Compares positions in the x-y plane only. Ties keep the earlier row, and an empty list
    /// returns null.
    /// </summary>
    private GameObject getClosestItem()
    {
        GameObject closest = null;
        float distance = Mathf.Infinity;

        Vector3 position = SelectItemOverlay.transform.position;
        position.z = 0f;

        foreach (GameObject child in SelectListItems)
        {
            Vector3 diff = child.transform.position;
            diff.z = 0f;
            float curDistance = Vector3.Distance(diff, position);

            if (curDistance < distance)
            {
                closest = child;
                distance = curDistance;
            }
        }
        return closest;
    }

    /// <summary>
    /// The callback gets the current SelectedItem's id and name. The popup stays visible for the
    /// 0.5 s close animation before slowDeactivate clears it.
    /// </summary>
    public void Close()
    {
        if(callback != null)
        {
            callback(SelectedItem.ItemId, SelectedItem.ItemName);
        }

        Scroller.Reset();
        mouseWasDown = false;
        GetComponent<Animator>().SetBool("close", true);
        StartCoroutine(slowDeactivate());
    }

    private IEnumerator slowDeactivate()
    {
        yield return Yielders.Get(0.5f);

        foreach (var item in SelectListItems)
        {
            Destroy(item);
        }

        SelectListItems.Clear();
        gameObject.SetActive(false);
        Scroller.transform.localPosition = Vector3.zero;
        // The close flag is reset last, so the next Show starts from the open state.
        GetComponent<Animator>().SetBool("close", false);
    }
}
