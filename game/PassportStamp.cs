/*
 * Passport stamp placed at a random position and tilt within its configured ranges when it wakes.
 * Show only makes its sprite visible. Stamp runs once per instance: it plays the complete sound
 * and fades the stamper in while moving it to the stamp's centre over one second. It then reveals
 * the stamp, plays the stamper's own sound, and after 0.4 s moves the stamper back over one second
 * and fades it out.
 */
using UnityEngine;

public class PassportStamp : MonoBehaviour {
    public Vector3 MinPosition;
    public Vector3 MaxPosition;

    public float MinRotation;
    public float MaxRotation;

    public AlphaScript Stamper;
    public AudioSource CompleteSound;

    /// <summary>
    /// Set on the first Stamp call so any later calls return at once.
    /// </summary>
    private bool stamped;
    
    void Awake()
    {
        transform.localPosition = new Vector3(
            Random.Range(MinPosition.x, MaxPosition.x),
            Random.Range(MinPosition.y, MaxPosition.y),
            transform.localPosition.z);

        // Random tilt about z between MinRotation and MaxRotation degrees.
        transform.localRotation = Quaternion.Euler(0f, 0f, Random.Range(MinRotation, MaxRotation));
    }

    public void Show()
    {
        GetComponent<SpriteRenderer>().enabled = true;
    }

	public void Stamp()
    {
        if(stamped)
            return;
        
        stamped = true;

        CompleteSound.Play();
        Stamper.Animate(0f, 1f, 0.5f);
        // Captured before the tween so the stamper can return to where it started.
        var originalStampPos = Stamper.gameObject.transform.localPosition;
        LeanTween.moveLocal(Stamper.gameObject, new Vector3(0f, 0f, Stamper.gameObject.transform.localPosition.z), 1f).setEase(LeanTweenType.easeInExpo).setOnComplete(
            () =>
            {
                GetComponent<SpriteRenderer>().enabled = true;
                Stamper.GetComponent<AudioSource>().Play();
                LeanTween.moveLocal(Stamper.gameObject, originalStampPos, 1f).setDelay(0.4f).setEase(LeanTweenType.easeOutExpo).setOnComplete(
                    () =>
                    {
                        Stamper.Animate(1f, 0f, 0.5f);
                    }
               );
            }
       );
    }
}
