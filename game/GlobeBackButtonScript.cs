/*
 * Stops the main theme at once and loads the player's current city scene.
 */
using UnityEngine;

public class GlobeBackButtonScript : MonoBehaviour
{
    public void Clicked()
    {
        AudioHandler.Instance.StopMainThemeSound(0f);
        SceneLoadingScript.Load(Player.currentCitySceneName, false);
    }
}
