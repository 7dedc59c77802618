/*
 * Runs a roulette round from spin to payout. Start clones the cash label, measures the main camera
 * and selects Chip1. restartGame, which RouletteRestart calls, starts a spin of random length.
 * Update then turns the RouletteWheel object each frame, slower as the spin goes on, and plays or
 * stops sounds at fixed fractions of the spin. When time runs out, Update fades losing bets and
 * starts handleAllWinningBets, which pays each staked area in turn and shows ButtonStart again.
 * Bets are settled against spinValue and spinColor, and isSpinning with
 * hasFinishedGoingThroughBets keeps the wheel still until payouts end.
 */
using UnityEngine;
using System.Collections;

public class RouletteController : MonoBehaviour
{

    public GUIText cashText;

    public GUIText timerText;

    [HideInInspector]
    public int cashTotal = 100;

    [HideInInspector]
    public float cameraPositionX;

    [HideInInspector]
    public float cameraPositionY;

    [HideInInspector]
    public float cameraWidth;

    [HideInInspector]
    public float cameraHeight;

    [HideInInspector]
    public bool isSpinning = false;

    [HideInInspector]
    public float timePassed = 0.0f;

    /// <summary>
    /// Length of the current spin in seconds. It ends the spin and also scales the wheel speed, and
    /// restartGame sets it to a new random value.
    /// </summary>
    [HideInInspector]
    public float timeUntilStopSpinning = 8.0f;

    /// <summary>
    /// Value of the selected chip, written by RouletteMarker.choose.
    /// </summary>
    [HideInInspector]
    public int markerValueChosen;

    public AudioSource soundCash;

    public AudioSource soundSuccess;

    public AudioSource soundLose;

    public AudioSource soundError;

    public AudioSource soundSpin;

    public AudioSource soundLayChip;

    public AudioSource soundBallDrop;

    public RouletteMarker chosenMarker;

    public GameObject winTextLink;

    [HideInInspector]
    public bool hasFinishedGoingThroughBets = true;

    /// <summary>
    /// Lets the ball-drop sound play once per spin; it is cleared when the spin ends.
    /// </summary>
    private bool hasBallDropped = false;

    [HideInInspector]
    public bool maySlice = true;

    /// <summary>
    /// Outcome that removeAllLosingBets settles against: 0 is zero, and spinColor is compared with
    /// "red" and "black".
    /// </summary>
    [HideInInspector]
    public int spinValue;

    [HideInInspector]
    public string spinColor = string.Empty;

    // Use this for initialization
    void Start()
    {
        Player.isLoadingNewSceneASync = false;
        Time.timeScale = 1.0f;
        // The assigned GUIText is cloned and the field now points at the clone, so later text
        // updates reach the on-screen copy; 0.4, 0.1 is a viewport position, left of centre near
        // the bottom.
        this.cashText = ((GUIText)Instantiate(this.cashText));
        this.cashText.transform.position = new Vector3(0.400f, 0.100f, 0.0f);
        this.cashText.text = "$" + this.cashTotal;
        Camera camera = Camera.main;
        // An orthographic view is twice its size tall; size 5 at aspect 16:9 gives 10 by about
        // 17.8 world units.
        this.cameraHeight = 2f * camera.orthographicSize;
        this.cameraWidth = this.cameraHeight * camera.aspect;
        this.cameraPositionX = camera.transform.position.x;
        this.cameraPositionY = camera.transform.position.y;
        GameObject chip1 = GameObject.Find("Chip1");
        this.chosenMarker = chip1.GetComponent<RouletteMarker>();
        // choose registers Chip1 as this controller's selected marker before any bet is placed.
        this.chosenMarker.choose();
    }

    // Update is called once per frame
    void Update()
    {
        Time.timeScale = 1.0f;

        // timePassed grows every frame even when idle, which is why restartGame sets it back to
        // zero.
        this.timePassed += Time.deltaTime;

        if (this.isSpinning && this.hasFinishedGoingThroughBets)
        {
            GameObject handle = GameObject.Find("RouletteWheel");
            // Fraction of the spin elapsed, going from 0 to about 1.
            float time = this.timePassed / this.timeUntilStopSpinning;
            if (time < .25f)
            {
                // Degrees per second scale with spin length: for a 10 s spin the wheel turns at
                // 180 in the first quarter, then 160·(1 − t/2), which falls from 140 to 120 by
                // halfway, then 160·(1 − t²), which falls from 120 to 0 at the end.
                handle.transform.Rotate(0, 0, this.timeUntilStopSpinning * 18.0f * Time.deltaTime * 1.0f);
            }
            else if (time >= .25f && time <= .5f)
            {
                handle.transform.Rotate(0, 0, this.timeUntilStopSpinning * 16.0f * Time.deltaTime * (1.0f - time * .5f));
            }
            else
            {
                handle.transform.Rotate(0, 0, this.timeUntilStopSpinning * 16.0f * Time.deltaTime * (1.0f - time * time));
            }

            // At 70% of the spin the ball-drop sound starts once; from 75% on, the spin sound is
            // stopped.
            if (time >= .7f && !this.hasBallDropped)
            {
                this.soundBallDrop.Play();
                this.hasBallDropped = true;
            }

            if (time >= .75f)
            {
                this.soundSpin.Stop();
            }

            // Clearing hasFinishedGoingThroughBets keeps the wheel still until payouts finish, and
            // losers fade before winners are paid.
            if (this.timePassed >= this.timeUntilStopSpinning)
            {
                this.isSpinning = false;
                this.hasFinishedGoingThroughBets = false;
                this.removeAllLosingBets();
                this.StartCoroutine(this.handleAllWinningBets());
                this.hasBallDropped = false;
            }
        }
    }

    private IEnumerator handleAllWinningBets()
    {
        //Get all winning bets
        GameObject[] objects = GameObject.FindGameObjectsWithTag("ChipAreas");
        // Fixed buffer of 100 slots, trimmed by Array.Resize to the number of staked areas found.
        RouletteChipArea[] winningAreas = new RouletteChipArea[100];
        int count = 0;
        for (int i = 0; i < objects.Length; i++)
        {
            GameObject obj = objects[i];
            RouletteChipArea chip = obj.GetComponent<RouletteChipArea>();
            // Every area with a positive stake is collected here.
            if (chip.value > 0)
            {
                winningAreas[count] = chip;
                count++;
            }
        }
        System.Array.Resize(ref winningAreas, count);

        for (int i = 0; i < winningAreas.Length; i++)
        {
            // Yielding Yielders.Get before each area spaces the payouts and win texts out one at a
            // time.
            yield return Yielders.Get(1.0f);

            RouletteChipArea area = winningAreas[i];
            GameObject go = ((GameObject)Instantiate(this.winTextLink));
            go.transform.position = area.transform.position;
            TextMesh mesh = go.GetComponent<TextMesh>();

            // Factor is the total returned per unit staked: 2 for even-money bets, 3 for dozens
            // and columns, and 36 divided by how many numbers a number bet covers.
            float mulFactor = 1.0f;
            if (area.typeName == "red")
            {
                mulFactor = 2.0f;
            }
            else if (area.typeName == "black")
            {
                mulFactor = 2.0f;
            }
            else if (area.typeName == "even")
            {
                mulFactor = 2.0f;
            }
            else if (area.typeName == "odd")
            {
                mulFactor = 2.0f;
            }
            else if (area.typeName == "low")
            {
                mulFactor = 2.0f;
            }
            else if (area.typeName == "high")
            {
                mulFactor = 2.0f;
            }
            else if (area.typeName == "first12")
            {
                mulFactor = 3.0f;
            }
            else if (area.typeName == "second12")
            {
                mulFactor = 3.0f;
            }
            else if (area.typeName == "third12")
            {
                mulFactor = 3.0f;
            }
            else if (area.typeName == "bottom")
            {
                mulFactor = 3.0f;
            }
            else if (area.typeName == "middle")
            {
                mulFactor = 3.0f;
            }
            else if (area.typeName == "top")
            {
                mulFactor = 3.0f;
            }
            else if (area.typeName == "numbers")
            {
                if (area.numbers.Length == 1)
                {
                    mulFactor = 36.0f;
                }
                else if (area.numbers.Length == 2)
                {
                    mulFactor = 18.0f;
                }
                else if (area.numbers.Length == 3)
                {
                    mulFactor = 12.0f;
                }
                else if (area.numbers.Length == 4)
                {
                    mulFactor = 9.0f;
                }
                else if (area.numbers.Length == 6)
                {
                    mulFactor = 6.0f;
                }
            }

            // Example: 5 staked on a two-number bet returns 5 × 18 = 90, which is added to cash
            // and shown as "$90".
            this.addCash((int)(area.value * mulFactor));
            mesh.text = "$" + (int)(area.value * mulFactor);

            area.startFadeOutChips();
        }

        yield return Yielders.Get(1.75f);

        // Only from here can a restartGame spin turn the wheel again, and the restart button is
        // made visible.
        this.hasFinishedGoingThroughBets = true;

        GameObject buttonStart = GameObject.Find("ButtonStart");
        RouletteRestart restartScript = buttonStart.GetComponent<RouletteRestart>();
        restartScript.show();

        yield return null;
    }

    private void removeAllLosingBets()
    {
        // Tracks whether any stake lost, so the lose sound plays at most once per settlement.
        bool isLosing = false;

        GameObject[] objects = GameObject.FindGameObjectsWithTag("ChipAreas");
        for (int i = 0; i < objects.Length; i++)
        {
            GameObject obj = objects[i];
            RouletteChipArea chip = obj.GetComponent<RouletteChipArea>();
            if (chip.value > 0)
            {
                bool hasLost = false;
                // Zero makes every outside bet lose; number bets are settled by their own check below.
                if (this.spinValue == 0 && chip.typeName != "numbers")
                {
                    hasLost = true;
                }

                if (chip.typeName == "red")
                {
                    if (this.spinColor == "black")
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "black")
                {
                    if (this.spinColor == "red")
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "even")
                {
                    // A spin of 0 would pass the even test and the top-column test, but the zero
                    // rule above has already marked it lost.
                    if (this.spinValue % 2 == 1)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "odd")
                {
                    if (this.spinValue % 2 == 0)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "low")
                {
                    // Low covers 1–18 and high covers 19–36.
                    if (spinValue > 18)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "high")
                {
                    if (this.spinValue < 19)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "first12")
                {
                    // first12 wins on 1–12, second12 on 13–24 and third12 on 25–36.
                    if (this.spinValue > 12)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "second12")
                {
                    if (this.spinValue <= 12 || this.spinValue > 24)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "third12")
                {
                    if (this.spinValue <= 24)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "bottom")
                {
                    // Columns by remainder of 3: bottom holds 1, 4, …, 34, middle holds 2, 5, …,
                    // 35, and top holds 3, 6, …, 36.
                    if (this.spinValue % 3 != 1)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "middle")
                {
                    if (this.spinValue % 3 != 2)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "top")
                {
                    if (this.spinValue % 3 != 0)
                    {
                        hasLost = true;
                    }
                }
                else if (chip.typeName == "numbers")
                {
                    bool isValid = false;
                    // A number bet loses unless spinValue matches one of its numbers; this is the
                    // only test for number bets, even on zero.
                    for (int li = 0; li < chip.numbers.Length; li++)
                    {
                        if (chip.numbers[li] == this.spinValue)
                        {
                            isValid = true;
                        }
                    }
                    if (!isValid)
                    {
                        hasLost = true;
                    }
                }

                if (hasLost)
                {
                    // Losing areas only start fading here; no cash is added for them.
                    chip.startFadeOutChips();
                    isLosing = true;
                }
            }
        }

        if (isLosing)
        {
            this.soundLose.Play();
        }
    }

    public void restartGame()
    {
        this.soundSpin.Play();

        this.isSpinning = true;
        // A float Range gives any length from 8 to 12 seconds, so each spin lasts a different
        // time.
        this.timeUntilStopSpinning = UnityEngine.Random.Range(8.0f, 12.0f);
        this.timePassed = 0.0f;
    }

    public void addCash(int cash)
    {
        this.cashTotal += cash;

        // The amount may be zero or negative; the cash sound plays only when money is gained.
        if (cash > 0)
        {
            this.soundCash.Play();
        }
    }

    private void OnGUI()
    {
        // Rebuilding the label from cashTotal on every GUI event keeps it current whatever code
        // changed the total.
        this.cashText.text = "$" + this.cashTotal;
    }
}
