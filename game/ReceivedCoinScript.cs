/*
 * Animates one reward coin: it scatters to a random point with a bouncing vertical tween and a
 * separate horizontal tween, then flies to the ReceivedCoins target and destroys itself. The first
 * coin to arrive sets the shared SoundStarted flag and drives the counting sound, so later coins
 * skip it.
 */
using System;
using UnityEngine;

public class ReceivedCoinScript : MonoBehaviour {
    public ReceivedCoinsScript ReceivedCoins;

    private void Start() {
        Vector3 target = new Vector3(
            UnityEngine.Random.Range(-5f, 5f),
            UnityEngine.Random.Range(-2f, 2f),
            -0.4f);
        var randomTime = UnityEngine.Random.Range(1f, 2f);
        LeanTween.moveY(gameObject, target.y, randomTime).setDelay(UnityEngine.Random.Range(0f, 0.5f)).setEase(LeanTweenType.easeOutBounce);
        LeanTween.moveX(gameObject, target.x, randomTime * 1.2f).setDelay(UnityEngine.Random.Range(0f, 0.5f)).setEase(LeanTweenType.easeOutSine).setOnComplete(() => {
            LeanTween.move(gameObject, ReceivedCoins.Target.transform.position, UnityEngine.Random.Range(0.3f, 0.8f)).setDelay(UnityEngine.Random.Range(0.3f, 0.8f)).setEase(LeanTweenType.easeInSine).setOnComplete(() => {
                if (!ReceivedCoinsScript.SoundStarted) {
                    ReceivedCoinsScript.SoundStarted = true;

                    AudioHandler.Instance.PlayCountingSound(1f, 0f);

                    AudioHandler.Instance.StopCountingSound(1f, 0f);
                }
                Destroy(gameObject);
            });
        });
    }
}
