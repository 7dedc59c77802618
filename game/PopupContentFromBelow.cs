/*
 * Slides its object up from below into its placed position, and back down on request. Awake
 * remembers the placed position and lowers the object by Offset. Half a second after Start, the
 * object rises over 0.5 s; Hide lowers it by Offset again and then runs the callback.
 */
using UnityEngine;
using System.Collections;

public class PopupContentFromBelow : MonoBehaviour
{
    Vector3 toPosition;
    public float Offset = 15;

    void Awake()
    {
        toPosition = transform.localPosition;
        transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y - Offset, transform.localPosition.z);
    }

    void Start()
    {
        StartCoroutine(slowMove());
    }

    IEnumerator slowMove()
    {
        yield return Yielders.Get(0.5f);
        LeanTween.moveLocalY(gameObject, toPosition.y, 0.5f).setEase(LeanTweenType.easeInOutSine);
    }

    public void Hide(System.Action callback)
    {
        LeanTween.moveLocal(gameObject, new Vector3(transform.localPosition.x, transform.localPosition.y - Offset, transform.localPosition.z), 0.5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(callback);
    }
}
