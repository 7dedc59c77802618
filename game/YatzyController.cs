/*
 * Runs one Yatzy session. It tracks the rolls left in a turn, which dice are held, how many scores
 * have been placed and the cash won, and it finds the dice, score areas and buttons by name or
 * tag. A turn is rollDice up to three times, with dice toggled through selectDice in between, and
 * then resetDices, which counts one more placed score. Update sees the fifteenth placed score,
 * pays out the total and moves the counter to 16, and the next roll then calls restartGame. A
 * die's position in the tag search result is its index into originalPositions and dicesSelected.
 */
using UnityEngine;
using System;
using System.Collections;

public class YatzyController : MonoBehaviour {
    [HideInInspector] public int cashGainPerBall = 25;
    // This TextMesh contains the amount of cash the player has attained that round.
    public TextMesh cashText;
    public Sprite blueSprite;
    public Sprite greenSprite;
    public Sprite graySprite;

    private int cashGained = 0;

    public AudioSource soundCash;
    public AudioSource soundSuccess;
    public AudioSource soundLose;
    public AudioSource soundDices;
    public AudioSource soundError;
    
    [HideInInspector] public int countActiveBalls;
    /// <summary>
    /// Set true by the first roll of a turn and false by resetDices; dice ignore clicks while it is
    /// false.
    /// </summary>
    public bool maySelectDice = false;
    /// <summary>
    /// Rolls used this turn, from 0 to 3; OnGUI shows 3 minus this, and rollDice refuses to roll
    /// once it reaches 3.
    /// </summary>
    public int countRolls = 0;
    public bool mayRoll = true;
    /// <summary>
    /// Cleared when a roll starts and set true again by a die once its face animation ends.
    /// </summary>
    [HideInInspector] public bool mayUpdateScore = true;
    [HideInInspector] public float cameraPositionX;
    [HideInInspector] public float cameraPositionY;
    [HideInInspector] public float cameraWidth;
    [HideInInspector] public float cameraHeight;
    /// <summary>
    /// Home slot position for each die index, taken from the dice's scene positions at start; it is
    /// both the resting row after a reset and the row held dice move to.
    /// </summary>
    private Vector3[] originalPositions;
    /// <summary>
    /// Held die per home slot, or null when the slot is free.
    /// </summary>
    private YatzyDice[] dicesSelected;
    /// <summary>
    /// Number of placed scores, raised by resetDices: 15 starts the payout in Update, 16 marks a
    /// finished game, and restartGame sets it back to 0.
    /// </summary>
    public int countScoresPut = 0;
    [HideInInspector] public GameObject chooseItemsObject;

    // Starts the game.
    void Start() {
        // Start rendering the game
        Player.isLoadingNewSceneASync = false;
        Time.timeScale = 1;

        // The object is looked up before it is deactivated because GameObject.Find does not return
        // inactive objects; restartGame uses this kept reference to switch it on again.
        chooseItemsObject = GameObject.Find("ChooseItems");
        chooseItemsObject.SetActive(false);
        cashText = GameObject.Find("CashText").GetComponent<TextMesh>();
        cashText.text = "" + cashGained;
        Camera cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
        // Visible world height of the orthographic camera, e.g. an orthographic size of 5 gives 10
        // units; rollDice places dice at fractions of this height.
        cameraHeight = 2f * cam.orthographicSize;   
        cameraWidth = cameraHeight * cam.aspect;
        cameraPositionX = cam.transform.position.x;
        cameraPositionY = cam.transform.position.y;
        // Both arrays have five slots, so the scene is expected to hold at most five objects
        // tagged Dices.
        originalPositions = new Vector3[5];
        dicesSelected = new YatzyDice[5];
        // Set the initial position of the 5 dices.
        GameObject[] dices = GameObject.FindGameObjectsWithTag("Dices");
        for (int i = 0; i < dices.Length; i++) {
            GameObject dice = dices[i];
            if (dice == null)
                continue;
            originalPositions[i] = dice.transform.position;
        }
    }

    void Update() {
        // The counter is raised past 15 at once so the coroutine starts a single time rather than
        // every frame; it then stays at 16 until restartGame.
        if (this.countScoresPut == 15) {
            StartCoroutine(finalizeScore());
            this.countScoresPut++;
        }
    }

    private IEnumerator finalizeScore() {
        // Wait for the score animation.
        yield return Yielders.Get(0.33f);
        GameObject scoreArea = GameObject.Find("ScoreAreaTotal");
        YatzyScoreArea area = scoreArea.GetComponent<YatzyScoreArea>();
        // The total area's value is added as it stands after the wait; restartGame later sets that
        // value back to -1.
        this.addCash(area.value);
    }

    // Reset the dices after setting a score or at the beginning of the game.
    public void resetDices() {
        countRolls = 0;
        maySelectDice = false;
        mayRoll = true;
        chooseItemsObject.SetActive(false);
        GameObject[] dices = GameObject.FindGameObjectsWithTag("Dices");
        // Each die goes back to the slot with its own search index and that slot is freed, so no
        // die stays held into the next turn.
        for (int i = 0; i < dices.Length; i++) {
            GameObject dice = dices[i];
            if (dice == null)
                continue;
            YatzyDice diceObj = dice.GetComponent<YatzyDice>();
            dicesSelected[i] = null;
            diceObj.destinationX = originalPositions[i].x;
            diceObj.destinationY = originalPositions[i].y;
            // Rotating by minus the current z angle leaves the die at zero degrees.
            diceObj.gameObject.transform.Rotate(0, 0, -diceObj.gameObject.transform.eulerAngles.z);
            diceObj.isSelected = false;
            diceObj.index = i;
        }
        // Every reset counts as one placed score; the fifteenth triggers the payout in Update.
        countScoresPut++;
    }

    // Select a dice.
    public void selectDice(YatzyDice dice) {
        if (!dice.isSelected) {
            GameObject[] dices = GameObject.FindGameObjectsWithTag("Dices");
            for (int i = 0; i < dices.Length; i++) {
                GameObject diceObj = dices[i];
                // Takes the first slot that has a die object and no held die; e.g. with slots 0
                // and 1 held, a clicked die goes to slot 2 whatever its own index.
                if (diceObj == null || dicesSelected[i] != null)
                    continue;
                dicesSelected[i] = dice;
                dice.destinationX = originalPositions[i].x;
                dice.destinationY = originalPositions[i].y;
                dice.gameObject.transform.Rotate(0, 0, -dice.gameObject.transform.eulerAngles.z);
                dice.isSelected = true;
                // The slot is stored on the die so that releasing it frees the matching
                // dicesSelected entry.
                dice.index = i;
                break;
            }
        }
        else {
            // A released die goes back to the table spot where it last came to rest, and the angle
            // from its last roll is added back to its zero rotation.
            dice.destinationX = dice.originalTablePositionX;
            dice.destinationY = dice.originalTablePositionY;
            dice.gameObject.transform.Rotate(0, 0, dice.originalRotation);
            dicesSelected[dice.index] = null;
            dice.isSelected = false;
        }
    }

    // Roll every dice that is not selected.
    public void rollDice() {

        // With countRolls already at 3 the fourth roll of a turn is refused.
        if (countRolls < 3)
            mayRoll = true;
        else
            mayRoll = false;
        int selected = 0;
        GameObject[] dices = GameObject.FindGameObjectsWithTag("Dices");
        foreach (GameObject diceObj in dices) {
            if (diceObj == null)
                continue;
            YatzyDice dice = diceObj.GetComponent<YatzyDice>();
            if (dice.isSelected)
                selected++; 
        }
        // A roll is also refused when all five dice are held, since no die would move.
        if (!mayRoll || selected >= 5) {
            soundError.Play();
            return;
        }
        countRolls++;
        soundDices.Play();
        // Scoring stays blocked until a die's face animation sets mayUpdateScore back to true.
        mayUpdateScore = false;
        maySelectDice = true;
        dices = GameObject.FindGameObjectsWithTag("Dices");
        // direction starts at 0 or 1 and rises for every die, held or not, so neighbouring indexes
        // alternate between the lower band (-0.055 to 0.15 camera heights from the camera centre)
        // and the upper band (0.2 to 0.3125).
        int direction = UnityEngine.Random.Range(0, 2);
        for (int i = 0; i < dices.Length; i++) {
            GameObject diceObj = dices[i];
            if (diceObj == null)
                continue;
            YatzyDice dice = diceObj.GetComponent<YatzyDice>();
            if (!dice.isSelected) {                
                dice.roll();
                // x is also measured in camera heights: index 0 lands 0.1 and index 4 lands 0.5
                // heights right of the camera centre.
                dice.destinationX = cameraPositionX + cameraHeight * (0.1f + 0.1f * i);
                if (direction % 2 == 0)
                    dice.destinationY = cameraPositionY + cameraHeight * UnityEngine.Random.Range(-0.055f, 0.15f);
                else
                    dice.destinationY = cameraPositionY + cameraHeight * UnityEngine.Random.Range(0.2f, 0.3125f);
            }
            direction++;
            // After the final payout, a roll starts a new game. restartGame sets the counter to 0,
            // so it runs only for the first die reached, and the roll itself still goes ahead.
            if (this.countScoresPut == 16) {
                this.restartGame();
            }
        }
    }

    // Restart the game, reset all variables and all components that are needed for restarting.
    public void restartGame() {
        countScoresPut = 0;
        // Every score area, whether tagged or named, gets the value -1 and an empty label.
        GameObject[] scoreAreasNumber = GameObject.FindGameObjectsWithTag("ScoreAreasNumber");
        foreach (GameObject scoreArea in scoreAreasNumber) {
            YatzyScoreArea scoreAreaObject = scoreArea.GetComponent<YatzyScoreArea>();
            scoreAreaObject.value = -1;
            TextMesh scoreAreaText = scoreAreaObject.gameObject.GetComponentInChildren<TextMesh>();
            scoreAreaText.text = "";
        }
        GameObject[] scoreAreas = GameObject.FindGameObjectsWithTag("ScoreAreas");
        foreach (GameObject scoreArea in scoreAreas) {
            YatzyScoreArea scoreAreaObject = scoreArea.GetComponent<YatzyScoreArea>();
            scoreAreaObject.value = -1;
            TextMesh scoreAreaText = scoreAreaObject.gameObject.GetComponentInChildren<TextMesh>();
            scoreAreaText.text = "";
        }
        GameObject scoreArea1 = GameObject.Find("ScoreAreaSum");
        YatzyScoreArea scoreAreaObject1 = scoreArea1.GetComponent<YatzyScoreArea>();
        scoreAreaObject1.value = -1;
        TextMesh scoreAreaText1 = scoreArea1.GetComponentInChildren<TextMesh>();
        scoreAreaText1.text = "";

        scoreArea1 = GameObject.Find("ScoreAreaBonus");
        scoreAreaObject1 = scoreArea1.GetComponent<YatzyScoreArea>();
        scoreAreaObject1.value = -1;
        scoreAreaText1 = scoreArea1.GetComponentInChildren<TextMesh>();
        scoreAreaText1.text = "";

        scoreArea1 = GameObject.Find("ScoreAreaTotal");
        scoreAreaObject1 = scoreArea1.GetComponent<YatzyScoreArea>();
        scoreAreaObject1.value = -1;
        scoreAreaText1 = scoreArea1.GetComponentInChildren<TextMesh>();
        scoreAreaText1.text = "";      
        // ChooseItems is switched on only for the lookups below, because GameObject.Find skips
        // inactive objects.
        chooseItemsObject.SetActive(true);  
        int count = 0;
        int start = 0;
        // The loop runs ten times with count going from 1 to 10, so ChooseItem1 to ChooseItem10
        // are reset; missing or inactive ones are skipped.
        while (start++ < 10) {
            count++;
            GameObject area = GameObject.Find("ChooseItem" + count);
            if (area == null)
                continue;
            if (!area.activeInHierarchy)
                continue;
            area.GetComponentInChildren<YatzyScoreArea>().reset();            
        }

        // The same pass covers ChooseItem21 to ChooseItem30.
        count = 20;
        start = 0;
        while (start++ < 10) {
            count++;
            GameObject area = GameObject.Find("ChooseItem" + count);
            if (area == null)
                continue;
            if (!area.activeInHierarchy)
                continue;
            area.GetComponentInChildren<YatzyScoreArea>().reset();
        }
        chooseItemsObject.SetActive(false);
    }


    // Add the given cash to the cash gained.
    public void addCash(int cash) {
        // The new total reaches cashText on the next OnGUI call.
        cashGained += cash;
        soundCash.Play();
    }

    // Controlling the visual elements.
    void OnGUI() {
        cashText.text = "" + cashGained;        
        // e.g. after two rolls this shows 1 and the roll button stays blue; after three rolls it
        // shows 0 and the button turns gray.
        GameObject.Find("RollsText").GetComponent<TextMesh>().text = "" + (3 - countRolls);
        if ((3 - countRolls) > 0) { // icon color blue
            GameObject.Find("ButtonRollDice").GetComponent<SpriteRenderer>().sprite = blueSprite;
        }
        else { // gray
            GameObject.Find("ButtonRollDice").GetComponent<SpriteRenderer>().sprite = graySprite;
        }

        // The set score button is gray before the first roll of a turn and green once at least one
        // roll has been made.
        if ((3 - countRolls) < 3) { //icon color green
            GameObject.Find("ButtonSetScore").GetComponent<SpriteRenderer>().sprite = greenSprite;
        }
        else {
            GameObject.Find("ButtonSetScore").GetComponent<SpriteRenderer>().sprite = graySprite;
        }
    }
}
