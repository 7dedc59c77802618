/*
 * When clicked, tells the linked intro container to run Close.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
public class SliceStartButton : MonoBehaviour
{
    public SliceIntroContainer Intro;

    public void Clicked()
    {
        Intro.SendMessage("Close");
    }
}
