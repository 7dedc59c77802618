/*
 * Shows at most one weather symbol: the one for the player's current weather, and only if the
 * player lacks that weather's item.
 */
using UnityEngine;

public class EnergyWeatherSymbols : MonoBehaviour
{
    public EnergyWeatherSymbol SunSymbol;
    public EnergyWeatherSymbol RainSymbol;
    public EnergyWeatherSymbol SnowSymbol;

	// Use this for initialization
	void Awake () {
        Refresh();
	}

    /// <summary>
    /// Hides all three first so a symbol from earlier weather does not stay visible, then shows
    /// just the matching one.
    /// </summary>
    public void Refresh()
    {
        SunSymbol.gameObject.SetActive(false);
        RainSymbol.gameObject.SetActive(false);
        SnowSymbol.gameObject.SetActive(false);

        if (Player.weather == WeatherTypes.Sun && !Player.HasSunItem)
        {
            SunSymbol.gameObject.SetActive(true);
        }
        else if (Player.weather == WeatherTypes.Rain && !Player.HasRainItem)
        {
            RainSymbol.gameObject.SetActive(true);
        }
        else if (Player.weather == WeatherTypes.Snow && !Player.HasSnowItem)
        {
            SnowSymbol.gameObject.SetActive(true);
        }
    }

}
