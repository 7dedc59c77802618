/*
 * Forwards a click to the linked item's ShowBuyItem, opening its buy popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuggestedWeatherItemButton : MonoBehaviour
{
    public SuggestedWeatherItem WeatherItem;

    private void Clicked()
    {
        WeatherItem.ShowBuyItem();
    }
}
