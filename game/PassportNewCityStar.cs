/*
 * Animates a star from a default local position to a fixed target, with particles emitting during
 * the move. It can also show the star already at the target, or hide it. Start deactivates the
 * object and turns emission off.
 */
using UnityEngine;
using System.Collections;

public class PassportNewCityStar : MonoBehaviour
{
    public ParticleSystem StarsParticle;
    
    public Vector3 DefaultPosition = new Vector3(35,21.9f);
    
    private Vector3 ToPosition = new Vector3(0.55f,-0.44f,-0.1f);

    /// <summary>
    /// Setting enabled through this stored module still controls the particle system's emission.
    /// </summary>
    private ParticleSystem.EmissionModule psemit;

    // Use this for initialization
    void Start ()
    {
        gameObject.SetActive(false);
        gameObject.transform.localPosition = DefaultPosition;
        psemit = StarsParticle.emission;
        psemit.enabled = false;
    }
    
    public IEnumerator AnimateStar()
    {
        gameObject.SetActive(true);
        gameObject.transform.localPosition = DefaultPosition;
        psemit.enabled = true;

        var time = 2f;
        LeanTween.moveLocalY(gameObject, ToPosition.y, time).setEase(LeanTweenType.easeOutSine);
        LeanTween.moveLocalX(gameObject, ToPosition.x, time);

        yield return Yielders.Get(time);
        // Checks that the object still exists after the wait before touching emission.
        if (gameObject != null)
        {
            psemit.enabled = false;
        }
    }
    
    public void ShowStillStar()
    {
        gameObject.transform.localPosition = ToPosition;
        gameObject.SetActive(true);
    }
    
    public void HideStar()
    {
        psemit.enabled = false;
        gameObject.SetActive(false);
    }
}
