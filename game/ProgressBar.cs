/*
 * Animates a bar's X scale toward a fill level with glow and star particles. SetCapacity maps a
 * fill of 0 to 1 onto 0 to filledScale and starts the coroutine. The coroutine lerps the scale
 * over animationTime, stops emission, waits a second, then hides the effects.
 */
using System.Collections;
using UnityEngine;

public class ProgressBar : MonoBehaviour
{
    public float FillFactor;

    public GameObject ProgressStars;
    public GameObject ProgressGlow;

    /// <summary>
    /// Static, so every bar shares these timing values, and two bars animating at once overwrite
    /// each other's.
    /// </summary>
    public static float startScaleX;
    public static float startTime;
    public static float endTime;
    public float filledScale = 1f;
    public float animationTime = 0.5f;

    private ParticleSystem.EmissionModule starsEmitter;
    private ParticleSystem.EmissionModule glowEmitter;

    void Awake()
    {
        ProgressStars.SetActive(false);
        ProgressGlow.SetActive(false);

        starsEmitter = ProgressStars.GetComponent<ParticleSystem>().emission;
        glowEmitter = ProgressGlow.GetComponent<ParticleSystem>().emission;
        starsEmitter.enabled = true;
        glowEmitter.enabled = true;
    }

    public void SetCapacity(float fillFactor)
    {
        startScaleX = gameObject.transform.localScale.x;
        // Mathf.Lerp clamps its factor to 0 to 1. With filledScale 1, a fillFactor of 0.5 gives
        // 0.5 and a fillFactor of 1.5 gives 1.
        FillFactor = Mathf.Lerp(0, filledScale, fillFactor);
        StartCoroutine(animate());
    }

    IEnumerator animate()
    {
        //Data
        startTime = Time.time;
        endTime = Time.time + animationTime;

        //Effects 
        ProgressGlow.SetActive(true);
        glowEmitter.enabled = true;
        yield return Yielders.Get(0.1f);
        starsEmitter.enabled = true;
        ProgressStars.SetActive(true);
        glowEmitter.enabled = true;

        while (Time.time < endTime) {
            if (FillFactor == filledScale) {
                // A full target is raised to 1.09, so with filledScale 1 a full bar ends at X
                // scale 1.09.
                FillFactor = 1.09f;    
            }
            // The fraction runs from 0 to 1 over animationTime and Lerp clamps it, so late frames
            // hold at the target.
            gameObject.transform.localScale = new Vector3(Mathf.Lerp(startScaleX, FillFactor, (Time.time - startTime) / animationTime), 1, 1);
            yield return null;
        }

        // Snaps to the exact target after the last frame.
        gameObject.transform.localScale = new Vector3(FillFactor, 1, 1);
        starsEmitter.enabled = false;
        glowEmitter.enabled = false;

        yield return Yielders.Get(1f);
        ProgressStars.SetActive(false);
        ProgressGlow.SetActive(false);
        // Emission is turned back on while the objects are inactive, so the next SetActive(true)
        // emits right away.
        starsEmitter.enabled = true;
        glowEmitter.enabled = true;

        yield return null;
    }
}
