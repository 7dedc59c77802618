/*
 * Places a location marker on the globe's surface and faces it toward the globe's centre;
 * `SetPosition` only stores the data and renames the object.
 */
using UnityEngine;
using TMPro;

public class GlobeLocationScript : MonoBehaviour
{
    public long LocationId;
    public GlobeScript Globe;
    public GlobeLocation Location;
    public GlobeLocationPinpointScript Pinpoint;
    public TextMeshPro Name;

    private Vector3 originalPosition;
    void Start()
    {
        // Faces the globe's centre, then tilts the marker 90 degrees about its local X axis.
        transform.LookAt(Globe.transform.position);
        transform.Rotate(-90, 0, 0, Space.Self);

        // Its direction is kept and its distance set to `GlobeSize`; e.g. local (3,4,0) with size
        // 10 becomes (6,8,0).
        originalPosition = transform.localPosition.normalized;
        Vector3 modPosition = originalPosition;
        modPosition.Scale(new Vector3(Globe.GlobeSize, Globe.GlobeSize, Globe.GlobeSize));
        transform.localPosition = modPosition;
    }
    private void Update()
    {

    }
    public void SetPosition(GlobeLocation l)
    {
        Location = l;
        name = l.Name;
    }
}
