/*
 * Toggles the linked city list panel open or closed when Clicked runs.
 */
using UnityEngine;

public class GlobeCityListButtonScript : MonoBehaviour
{
    public GlobeCityListScript GlobeCityList;

    private void Clicked()
    {
        GlobeCityList.Toggle();
    }
}
