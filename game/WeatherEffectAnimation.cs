/*
 * Deactivates its own object when Done is invoked.
 */
using UnityEngine;

public class WeatherEffectAnimation : MonoBehaviour {

    private void Done()
    {
        gameObject.SetActive(false);
    }
}
