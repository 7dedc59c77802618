/*
 * Forwards a click on the start button to the intro's Close.
 */
using UnityEngine;

public class RecycleStartButton : MonoBehaviour
{
    public RecycleIntroContainer Intro;

    public void Clicked()
    {
        Intro.Close();
    }
}
