/*
 * Shows a menu button counting down until a package offer ends and hides it once the offer
 * expires. SetButton turns the seconds left into an absolute local end time, which Update checks
 * every frame to hide the button or refresh its text.
 */
using UnityEngine;
using TMPro;
using System;

public class ItemsPackageCityMenuButton : MonoBehaviour
{
    public TextMeshPro TimerText;

    public DateTime DateTimeEnds;

    public void Update()
    {
        if(DateTimeEnds < DateTime.Now)
        {
            gameObject.SetActive(false);
        }
        else
        {
            TimerText.text = getPackageTimeTextLong(DateTimeEnds);
        }
    }

    public void SetButton(double timeLeftItemsPackage)
    {
        // Seconds are added to the local time now: 5400 puts the end 90 minutes ahead and shows
        // 01:30:00, while zero or a negative value hides the button.
        long ticksLeft = DateTime.Now.AddSeconds(timeLeftItemsPackage).Ticks;
        DateTimeEnds = new DateTime(ticksLeft);

        if(DateTimeEnds > DateTime.Now)
        {
            TimerText.text = getPackageTimeTextLong(DateTimeEnds);
            gameObject.SetActive(true);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    public string getPackageTimeTextLong(DateTime dateTimeEnds, string separator = ":")
    {
        // Formats only the hours, minutes and seconds components of the remaining span, each
        // padded to two digits.
        if(dateTimeEnds < DateTime.Now)
        {
            return "00" + separator + "00" + separator + "00";
        }

        TimeSpan span = dateTimeEnds.Subtract(DateTime.Now);

        string timeLeft = string.Empty;

        if(span.Hours < 10)
            timeLeft += "0" + span.Hours;
        else timeLeft += span.Hours;

        timeLeft += separator;

        if(span.Minutes < 10)
            timeLeft += "0" + span.Minutes;
        else timeLeft += span.Minutes;

        timeLeft += separator;

        if(span.Seconds < 10)
            timeLeft += "0" + span.Seconds;
        else timeLeft += span.Seconds;

        return timeLeft;
    }
}
