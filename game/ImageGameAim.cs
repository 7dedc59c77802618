/*
 * Hides its own object by deactivating it when Hide is called.
 */
using UnityEngine;

public class ImageGameAim : MonoBehaviour
{
    void Hide()
    {
        gameObject.SetActive(false);
    }
}
