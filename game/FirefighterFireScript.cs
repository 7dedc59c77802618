/*
 * Grows and shrinks one fire sprite in scale steps. StartFire launches the burn coroutine, which
 * grows the scale by 0.1 per step and stops growing once x reaches 1.2. ReduceFire, also reached
 * through Clicked, sets a shrinking step of -0.2 that the loop applies when it next checks. When
 * the scale reaches zero, the fire marks itself out, sets its window as the controller's
 * LastWindow and pays cash scaled by the size it had when spraying began.
 */
using System.Collections;
using UnityEngine;

public class FirefighterFireScript : MonoBehaviour {

    public FirefighterController Controller;
    public FirefighterWindow Window;

    public bool Burning;
    public float burnFactor;

    private bool reducing;
    private float startPutOutFactor;
    private float waitTime = 0.5f;

    void Clicked()
    {
        ReduceFire();
    }

    public void StartFire()
    {
        Burning = true;

        burnFactor = 0.1f;

        StartCoroutine(burn());
    }

    public void ReduceFire()
    {
        if (!reducing)
        {
            reducing = true;

            // Captures the target size of the step under way the first time spraying starts. This
            // size becomes the pay factor passed to AddCash.
            startPutOutFactor = to.x;
        }

        burnFactor = -0.2f;
        waitTime = 0.2f;
    }

    Vector3 to;

    IEnumerator burn()
    {
        while (true)
        {
            if (burnFactor != 0)
            {
                // reducing is cleared when a growing step starts, so a later spray captures
                // startPutOutFactor afresh.
                reducing = burnFactor < 0;

                float time = 0.2f;
                
                float animationStartTime = Time.time;
                to = new Vector3(transform.localScale.x + burnFactor, transform.localScale.y + burnFactor, 1);

                // Clamps at zero so the scale never turns negative.
                if (to.x < 0 || to.y < 0)
                {
                    to = new Vector3(0, 0, 1);
                }

                while (Time.time < animationStartTime + time)
                {
                    transform.localScale = Vector3.Lerp(transform.localScale, to, (Time.time - animationStartTime) / time);

                    yield return null;
                }

                transform.localScale = to;
            }

            // Defaults the next step back to growth. Only a new ReduceFire call makes it shrink
            // again.
            burnFactor = 0.1f;

            if (transform.localScale.x <= 0)
            {
                transform.localScale = Vector3.zero;

                firePutOut();
                break;
            }
            else if (transform.localScale.x >= 1.2f)
                burnFactor = 0f;

            yield return Yielders.Get(waitTime);
            waitTime = 0.5f;
        }
    }

    void firePutOut()
    {
        Burning = false;
        reducing = false;

        Controller.LastWindow = Window;

        Controller.AddCash(startPutOutFactor);
    }
}
