/*
 * Loads the globe scene when Clicked is invoked, passing true to the scene loader.
 */
using UnityEngine;

public class GlobeButtonScript : MonoBehaviour
{
    private void Clicked()
    {
        SceneLoadingScript.Load("GlobeScene", true);
    }
}
