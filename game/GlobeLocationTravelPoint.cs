/*
 * Records its world position at start and shows its dot when asked.
 */
using UnityEngine;

public class GlobeLocationTravelPoint : MonoBehaviour
{

    public Vector3 OriginalPosition;
    public GameObject Dot;

    void Start()
    {
        OriginalPosition = gameObject.transform.position;

    }

    public void ShowDot()
    {
        Dot.SetActive(true);
    }

}
