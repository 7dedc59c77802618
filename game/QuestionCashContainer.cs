/*
 * Spawns physics coins into the container as cash is earned, with a particle glow for each drop.
 * DropCoin is a coroutine the caller starts: it shows the glow, places a new coin copy as a child
 * with gravity switched on, then turns the emission off and hides the glow. DoubleCoins runs
 * DropCoin once for each coin counted so far, 0.2 s apart.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using TMPro;

public class QuestionCashContainer : MonoBehaviour
{
    public TextMeshPro CoinsText;
    public GameObject CoinPrefab;
    public GameObject CoinGlow;
    private ParticleSystem.EmissionModule em;
    public GameObject nextCoin;
    /// <summary>
    /// Starts at 1 and grows by one per dropped coin. Each new coin sits slightly nearer in z, and
    /// DoubleCoins reads this value as its drop count.
    /// </summary>
    private int i = 1;
    private float leftPosition = -0.7f;

    public void Start() {
        CoinGlow.SetActive(false);
        em = CoinGlow.GetComponent<ParticleSystem>().emission;
    }
    public IEnumerator DropCoin() {

        CoinGlow.SetActive(true);

        yield return Yielders.Get(0.2f);
        // Cycles the spawn x through -0.42, -0.82 and -0.54, then repeats. The starting -0.7
        // matches no branch, so the first coin lands at -0.42.
        if (leftPosition == -0.42f) {
            leftPosition = -0.82f;
        }
        else if (leftPosition == -0.82f) {
            leftPosition = -0.54f;
        }
        else {
            leftPosition = -0.42f;
        }
        GameObject coinCopy = Instantiate(CoinPrefab);
        Vector3 originalScale = CoinPrefab.transform.localScale;
        coinCopy.transform.parent = this.gameObject.transform;
        coinCopy.transform.localPosition = new Vector3(leftPosition, this.gameObject.transform.localPosition.y + 1.4f, this.gameObject.transform.localPosition.z + .1f - i * 0.0001f);
        coinCopy.transform.localScale = originalScale;
        coinCopy.transform.rotation = Quaternion.Euler(new Vector3(0, 0, leftPosition));
        nextCoin = coinCopy;
        i++;
        nextCoin.GetComponent<Rigidbody2D>().isKinematic = false;

        yield return Yielders.Get(1.2f);
        // The glow first stops emitting, and 0.3 s later it is hidden and emission is turned back
        // on for the next drop.
        em.enabled = false;

        yield return Yielders.Get(0.3f);
        CoinGlow.SetActive(false);
        em.enabled = true;

    }

    public IEnumerator DoubleCoins() {
        float CurrentCoins = i;
        while (CurrentCoins > 0) {
            StartCoroutine(DropCoin());
            CurrentCoins--;
            yield return Yielders.Get(.2f);
        }
    }
}
