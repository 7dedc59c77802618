/*
 * Runs the coin reward burst: it spawns a number of Coin copies under CoinParent, refreshes the
 * currency display after a pause, and reveals the summary once CoinParent is down to one child.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ReceivedCoinsScript : MonoBehaviour {

    public GameObject Target;
    public GameObject Coin;
    public GameObject CoinParent;
    public GameObject CoinsSummary;
    public TextMeshPro CoinsText;

    private bool started;
    private int coins = 10;
    public static bool SoundStarted = false;

    /// <summary>
    /// Lerp clamps its factor to 0..1, so 100 coins gives 5 + 15 × 0.2 = 8 spawned coins, while 500
    /// or more gives 20 and zero or negative gives 5.
    /// </summary>
    public void SetCoins(long addedCoins) {
        CoinsText.text = "+" + addedCoins;
        
        //amount of Coins. 5 at 0, 20 at 500+added coins
        coins = (int)Mathf.Round(Mathf.Lerp(5f, 20f, addedCoins / 500f));
    }

    private void Awake() {
        CoinsSummary.SetActive(false);
    }

    private void Start() {
        // Reset for each burst so the first arriving coin plays the counting sound again.
        SoundStarted = false;
        StartCoroutine(startAnimation());
    }

    private void Update() {
        if (started && CoinParent.transform.childCount == 1) {
            StartCoroutine(stopSoundSlow());
        }
    }

    private IEnumerator startAnimation() {
        yield return null; //using this so that the first coin doesn't start until script has been passed first.

        for (var i = 0; i < coins; i++) {
            var go = Instantiate(Coin);
            go.transform.parent = CoinParent.transform;
            // Assigning transform.parent keeps world scale, so the template's local scale is
            // restored afterwards.
            go.transform.localScale = Coin.transform.localScale;
            go.SetActive(true);

            yield return Yielders.Get(0.05f);
        }
        started = true;

        yield return Yielders.Get(1.7f);
        
        CurrencyManager.Instance.Refresh(true);
    }

    private IEnumerator stopSoundSlow() {
        yield return Yielders.Get(0.2f);
        CoinsSummary.SetActive(true);
    }
}
