/*
 * Keeps one copy of this component alive across scene loads: the first to wake becomes Instance,
 * and any later copy destroys its own object.
 */
using UnityEngine;

public class KeepAliveWwwManager : MonoBehaviour
{
    private static KeepAliveWwwManager instance = null;

    public static KeepAliveWwwManager Instance
    {
        get { return instance; }
    }

    void Awake()
    {
        if (instance != null && instance != this)
        {
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
    }
}
