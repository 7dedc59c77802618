/*
 * Sits on each clickable region clone. It forwards its own click to the controller's Answer and
 * can reveal a marker dot. When the controller highlights the answer, it plays a particle trail
 * around its collider and calls back once the trail finishes.
 */
using UnityEngine;

public class ImageGameItemScript : MonoBehaviour
{
    public GameObject HighlightParticles;
    public GameObject Dot;
    public ImageGameController GameController;

    /// <summary>
    /// Cached in Awake; Highlight reads its bounds to find the four corners.
    /// </summary>
    private BoxCollider2D bc2d;

    private void Awake()
    {
        bc2d = GetComponent<BoxCollider2D>();
    }

    private void Clicked()
    {
        GameController.Answer(this);
    }

    public void ShowDot()
    {
        Dot.SetActive(true);
    }

    // For animating a glow effect around the answered object
    public void Highlight(System.Action callback)
    {
        // Emission is switched on for the trail and off again after the last leg.
        var em = HighlightParticles.GetComponent<ParticleSystem>().emission;
        em.enabled = true;

        // The corners use the collider's half-size, and z -0.1 puts the particles in front of the
        // region.
        Vector3 topLeft = new Vector3(-bc2d.bounds.extents.x, bc2d.bounds.extents.y, -0.1f);
        Vector3 topRight = new Vector3(bc2d.bounds.extents.x, bc2d.bounds.extents.y, -0.1f);
        Vector3 bottomRight = new Vector3(bc2d.bounds.extents.x, -bc2d.bounds.extents.y, -0.1f);
        Vector3 bottomLeft = new Vector3(-bc2d.bounds.extents.x, -bc2d.bounds.extents.y, -0.1f);

        HighlightParticles.transform.localPosition = topLeft;
        HighlightParticles.SetActive(true);

        // Four chained 0.5-second tweens go top-left, top-right, bottom-right, bottom-left and
        // back, so the callback fires after 2 seconds.
        LeanTween.moveLocal(HighlightParticles, topRight, .5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
        {
            LeanTween.moveLocal(HighlightParticles, bottomRight, .5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
            {
                LeanTween.moveLocal(HighlightParticles, bottomLeft, .5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                {
                    LeanTween.moveLocal(HighlightParticles, topLeft, .5f).setEase(LeanTweenType.easeInOutSine).setOnComplete(() =>
                    {
                        // The callback runs before emission is disabled; the controller uses it to
                        // advance to the next question.
                        callback();
                        em.enabled = false;
                    });
                });
            });
        });
    }
}
