/*
 * Soccer ball driven by the RIO_TC_SOCCER_BALL preference. If the preference is already 1 on wake,
 * the ball is destroyed. If it becomes 1 later, the animator starts two seconds afterwards, and
 * only once.
 */
using System.Collections;
using UnityEngine;


public class RioSoccerBall : MonoBehaviour
{
    public Animator BallAnimator;

    private bool animated;

    private void Awake()
    {
        if (PlayerPrefs.GetInt("RIO_TC_SOCCER_BALL", 0) == 1)
        {
            Destroy(gameObject);
        }
    }

    private void Update()
    {
        if (!animated && PlayerPrefs.GetInt("RIO_TC_SOCCER_BALL", 0) == 1)
        {
            animated = true;
            StartCoroutine(enableBall());
        }
    }

    private IEnumerator enableBall()
    {
        yield return Yielders.Get(2f);
        BallAnimator.enabled = true;
    }
}
