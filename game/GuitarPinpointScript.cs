/*
 * Shows the guitar level and claim progress on a map pinpoint, keeping both values in statics so
 * SetValues works before any instance exists. Awake registers the instance, places the progress
 * marker without animation and refreshes the sprites; later Progress changes tween the marker
 * instead.
 */
using UnityEngine;

public class GuitarPinpointScript : MonoBehaviour
{
    static float minY = -1f;
    static float maxY = 1f;
    public Sprite[] GuitarSprites;
    public Sprite[] BoxSprites;
    public SpriteRenderer Guitar;
    public SpriteRenderer Box;
    public GameObject PinpointProgress;

    public static int GuitarLevel;

    public static GuitarPinpointScript Instance;

    private static float progress;

    public static float Progress
    {
        set
        {
            progress = value;
            if(Instance != null)
            {
                // The marker's local y is Lerp(-1, 1, progress), with Mathf.Lerp clamping progress
                // to 0..1, so 0.5 puts it at 0; the move takes one second.
                LeanTween.moveLocal(Instance.PinpointProgress, new Vector3(Instance.PinpointProgress.transform.localPosition.x, Mathf.Lerp(minY, maxY, progress), Instance.PinpointProgress.transform.localPosition.z), 1).setEase(LeanTweenType.easeInOutSine);
            }
        }
        get
        {
            return progress;
        }
    }

    void Awake()
    {
        Instance = this;
        PinpointProgress.transform.localPosition = new Vector3(PinpointProgress.transform.localPosition.x, Mathf.Lerp(minY, maxY, progress), PinpointProgress.transform.localPosition.z);
        RefreshPinpoint();
    }

    public void RefreshPinpoint()
    {
        // Level 0, or a level past the last sprite, leaves the sprites untouched; level 1 maps to
        // GuitarSprites[0].
        if(GuitarLevel > 0 && GuitarLevel <= GuitarSprites.Length)        
        {
            Guitar.sprite = GuitarSprites[GuitarLevel - 1];
            // Box thresholds: progress up to 0.1 shows BoxSprites[0], below 1 shows [1], and 1 or
            // more shows the full box [2].
            if(progress <= 0.1f)
                Box.sprite = BoxSprites[0];
            else if(progress < 1f)
                Box.sprite = BoxSprites[1];
            else Box.sprite = BoxSprites[2];
        }
    }

    public static void SetValues(int guitarLevel, float progress)
    {
        GuitarLevel = guitarLevel;
        GuitarPinpointScript.Progress = progress;
        if(Instance != null)
            Instance.RefreshPinpoint();
    }
}
