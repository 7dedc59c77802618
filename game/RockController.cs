/*
 * Runs a timed rock-paper-scissors match against a computer opponent whose strategy is drawn from
 * opponentTypes at start and after each finished match. The player's pick arrives through
 * setNextThrow, and restartGame sets timeLeft so that Update counts down. When the countdown
 * expires, Update picks the opponent's throw, scores the round, shows one of the win, lose or tie
 * texts and starts resetRound. resetRound pays round cash, clears the board, and either reshows
 * the start button or, once a side reaches winScore, settles the match and resets scores, history
 * and strategy. isResetting blocks picks from the reveal until resetRound ends.
 */
using UnityEngine;
using System.Collections;

public class RockController : MonoBehaviour {
    public Sprite rockSprite;
    public Sprite scissorsSprite;
    public Sprite paperSprite;

	public AudioSource soundCash;
	public AudioSource soundTie;
	public AudioSource soundRock;
	public AudioSource soundScissors;
	public AudioSource soundPaper;
	public AudioSource soundLose;

	private string opponentType;
    public TextMesh cashText;
    public GUIText opponentText;
    public TextMesh scoreLeftText;
    public TextMesh scoreRightText;
    public TextMesh timerText;
    /// <summary>
    /// Zero means no countdown is running; Update acts only while this is non-zero and sets it back
    /// to exactly 0 when a round resolves.
    /// </summary>
    private float timeLeft;
    /// <summary>
    /// True from the reveal until resetRound finishes; while true, setNextThrow ignores picks.
    /// </summary>
    private bool isResetting;
    private string currentThrow = string.Empty;
    private string currentThrowOpponent = string.Empty;
    private string lastThrow = string.Empty;
    private string lastThrowOpponent = string.Empty;
    /// <summary>
    /// Holds "win", "lose" or "tie" from the player's side; a match reset keeps it, and
    /// sameButChangeIfLoss reads it.
    /// </summary>
    private string lastResult = string.Empty;
    /// <summary>
    /// "random" is listed twice among eight entries, so chooseOpponentType picks it with chance 2/8
    /// and each other strategy with 1/8. Each entry must match a branch of chooseNextOpponentThrow,
    /// or currentThrowOpponent stays empty for that round.
    /// </summary>
    private string[] opponentTypes = { "random", "random", "same", "sameButChangeIfLoss", "inOrder", "inReverseOrder", "beatYourLast", "alwaysSwitching" };

    [HideInInspector] public int scoreLeft;
    [HideInInspector] public int scoreRight;
    /// <summary>
    /// Paid by resetRound for each round the player wins; cashGainForWin comes on top when the
    /// match is won, so a 5–2 match win earns 5 × 15 + 75 = 150.
    /// </summary>
    [HideInInspector] private int cashGainForScore = 15;
    [HideInInspector] private int cashGainForWin = 75;
    private int cashGainedTotal;
    /// <summary>
    /// Round wins that end the match; ties add to neither score.
    /// </summary>
    private int winScore = 5;

    [HideInInspector] public float baseSpeed = 9f;
    [HideInInspector] public float maxStartSpeedVertical = 6f;
    /// <summary>
    /// Countdown start value loaded by restartGame; Update drains it at 1.25 units per real second.
    /// </summary>
    private int maxTime = 5;

    [HideInInspector] public int cash;

    [HideInInspector] public float cameraPositionX;
    [HideInInspector] public float cameraPositionY;
    [HideInInspector] public float cameraWidth;
    [HideInInspector] public float cameraHeight;

    // Use this for initialization
    private void Start() {

        Player.isLoadingNewSceneASync = false;
        // A time scale of 1 lets Time.deltaTime, which drives the countdown, advance at normal
        // speed.
        Time.timeScale = 1f;

        // Save camera position and size for use by other objects.
        Camera cameraTemp;
        cameraTemp = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
        // Orthographic size is half the view height, so a size of 5 with aspect 1.6 gives a 10 by
        // 16 world-unit view.
        cameraHeight = 2f * cameraTemp.orthographicSize;
        cameraWidth = cameraHeight * cameraTemp.aspect;
        cameraPositionX = cameraTemp.transform.position.x;
        cameraPositionY = cameraTemp.transform.position.y;

		// Set winner/loser alpha to 0.
		GameObject.Find( "WinText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.b, 0f );
		GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.b, 0f );
		GameObject.Find( "TieText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.b, 0f );

        cashText = GameObject.Find("CashText").GetComponent<TextMesh>();
        scoreLeftText = GameObject.Find("ScoreLeftText").GetComponent<TextMesh>();
        scoreRightText = GameObject.Find("ScoreRightText").GetComponent<TextMesh>();
		timerText = GameObject.Find( "TimerText" ).GetComponent<TextMesh>();
        
        cashText.text = string.Empty + cashGainedTotal;
        scoreLeftText.text = string.Empty + scoreLeft;
        scoreRightText.text = string.Empty + scoreRight;
		timerText.text = string.Empty + maxTime;

        chooseOpponentType();
    }

    private void chooseOpponentType() {
        // Integer Random.Range excludes the upper bound, so the index stays within 0 to Length -
        // 1.
        opponentType = opponentTypes[Random.Range(0, opponentTypes.Length)];
        print("VS: " + opponentType);
    }

    public void setNextThrow(string objectType) {
		// Each call overwrites currentThrow, so the last pick made before the countdown expires is
		// the one scored.
		if( !isResetting ) {
			currentThrow = objectType;

			GameObject go = GameObject.Find( "RockArea" );
			SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
			sr.sprite = getSpriteFor( objectType );
			// Alpha 0.65 marks the pick as still open; Update restores full alpha at the reveal.
			sr.color = new Color( 1, 1, 1, 0.65f );
		}
    }

    /// <summary>
    /// Reads only last round's state (lastThrow, lastThrowOpponent, lastResult), so it must run
    /// before Update moves the current throws into history. Every strategy except random throws at
    /// random when lastThrowOpponent is empty, as in a match's first round.
    /// </summary>
    private void chooseNextOpponentThrow() {
		if( opponentType == "random" ) {
			currentThrowOpponent = getRandomHandType();
		}
		else if( opponentType == "same" ) {
			if( lastThrowOpponent == string.Empty ) {
				currentThrowOpponent = getRandomHandType();
			}
			else {
				currentThrowOpponent = lastThrowOpponent;
			}
		}
		else if( opponentType == "sameButChangeIfLoss" ) {
			// lastResult is from the player's side, so "win" means the opponent lost and draws
			// again at random, possibly the same throw; after a loss or tie it repeats its throw.
			if( lastThrowOpponent == string.Empty || lastResult == "win" ) {
				currentThrowOpponent = getRandomHandType();
			}
			else {
				currentThrowOpponent = lastThrowOpponent;
			}
		}
		else if( opponentType == "inOrder" ) {
			if( lastThrowOpponent == string.Empty ) {
				currentThrowOpponent = getRandomHandType();
			}
			else if( lastThrowOpponent == "rock" ) {
				// Cycles rock, scissors, paper; a last throw of paper falls to the else and gives
				// rock.
				currentThrowOpponent = "scissors";
			}
			else if( lastThrowOpponent == "scissors" ) {
				currentThrowOpponent = "paper";
			}
			else {
				currentThrowOpponent = "rock";
			}
		}
		else if( opponentType == "inReverseOrder" ) {
			if( lastThrowOpponent == string.Empty ) {
				currentThrowOpponent = getRandomHandType();
			}
			else if( lastThrowOpponent == "rock" ) {
				// Cycles the other way: rock, paper, scissors, then rock again.
				currentThrowOpponent = "paper";
			}
			else if( lastThrowOpponent == "scissors" ) {
				currentThrowOpponent = "rock";
			}
			else {
				currentThrowOpponent = "scissors";
			}
		}
		else if( opponentType == "beatYourLast" ) {
			// Plays what beats the player's previous throw, e.g. rock gives paper. The first-round
			// test uses the opponent's history because lastThrow is also empty after a round the
			// player skipped, in which case the else gives scissors.
			if( lastThrowOpponent == string.Empty ) {
				currentThrowOpponent = getRandomHandType();
			}
			else if( lastThrow == "rock" ) {
				currentThrowOpponent = "paper";
			}
			else if( lastThrow == "scissors" ) {
				currentThrowOpponent = "rock";
			}
			else {
				currentThrowOpponent = "scissors";
			}
		}
		else if( opponentType == "alwaysSwitching" ) {
			if( lastThrowOpponent == string.Empty ) {
				currentThrowOpponent = getRandomHandType();
			}
			else {
				currentThrowOpponent = getRandomHandType( lastThrowOpponent );
			}
		}

		GameObject go = GameObject.Find( "RockArea2" );
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		// getSpriteFor returns the paper sprite for any unmatched type, including an empty one.
		sr.sprite = getSpriteFor( currentThrowOpponent );
    }
    
	private string getRandomHandType() {
		string[] typesRandom = { "rock", "scissors", "paper" };
		// Each of the three throws has chance 1/3.
		return typesRandom[Random.Range(0, typesRandom.Length)];
	}

	/// <summary>
	/// Redraws until the result differs from notType, so each of the other two comes up with chance
	/// 1/2, taking about 1.5 draws on average; if notType is not one of the three, the first draw
	/// is returned.
	/// </summary>
	private string getRandomHandType( string notType ) {
		string[] typesRandom = { "rock", "scissors", "paper" };
		while( true ) {
			string typeRandom = typesRandom[Random.Range(0, typesRandom.Length)];
			if( typeRandom != notType ) {
				return typeRandom;
			}
		}
	}

    // Update is called once per frame
    void Update () {
		// restartGame's non-zero value starts the countdown; zero is the idle state.
		if( timeLeft != 0 ) {
            // The clock runs 1.25 times faster than real time: starting from 5, the reveal at
            // -0.35 comes after 5.35 / 1.25 ≈ 4.3 seconds, a short margin after the displayed
            // value reaches zero.
            timeLeft -= Time.deltaTime * 1.25f;
			// The ceiling shows whole units, e.g. 4.2 displays as 5.
			timerText.text = string.Empty + Mathf.Ceil( timeLeft );

			if( timeLeft <= -0.35f ) {
				// Exactly zero stops the countdown until restartGame runs again.
				timeLeft = 0;

				GameObject go = GameObject.Find( "RockArea" );
				SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
				sr.color = new Color( 1, 1, 1, 1f );

				// The opponent chooses only after the player's pick is final, but none of its
				// strategies reads currentThrow.
				chooseNextOpponentThrow();

				// Determine result.
				if (currentThrow == "rock" && currentThrowOpponent == "scissors" ||
					currentThrow == "scissors" && currentThrowOpponent == "paper" ||
					currentThrow == "paper" && currentThrowOpponent == "rock") {
					// Each throw beats the next in rock, scissors, paper order; a win plays the
					// sound of the player's throw, a loss the sound of the opponent's.
					lastResult = "win";
					scoreLeft++;

					if (currentThrow == "rock") {
						soundRock.Play();
					}
					else if (currentThrow == "scissors") {
						soundScissors.Play();
					}
					else if (currentThrow == "paper") {
						soundPaper.Play();
					}
				}
				else if ( currentThrow == "scissors" && currentThrowOpponent == "rock" ||
						  currentThrow == "paper" && currentThrowOpponent == "scissors" ||
						  currentThrow == "rock" && currentThrowOpponent == "paper"){
					lastResult = "lose";
					scoreRight++;

					if (currentThrowOpponent == "rock") {
						soundRock.Play();
					}
					else if (currentThrowOpponent == "scissors") {
						soundScissors.Play();
					}
					else if (currentThrowOpponent == "paper") {
						soundPaper.Play();
					}
				}
				else if( currentThrow == string.Empty ) {
					// No pick before the reveal counts as a loss; an empty throw never matches the
					// patterns above, so this check's position does not change the outcome.
					lastResult = "lose";
					scoreRight++;

					if (currentThrowOpponent == "rock") {
						soundRock.Play();
					}
					else if (currentThrowOpponent == "scissors") {
						soundScissors.Play();
					}
					else if (currentThrowOpponent == "paper") {
						soundPaper.Play();
					}
				}
				else {
					// Equal throws end here, as would any throw string outside the three known
					// ones.
					lastResult = "tie";
					soundTie.Play();
				}

				// Exactly one of the three result texts is made visible, matching lastResult.
				if( lastResult == "win" ) {
					GameObject.Find( "WinText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.b, 1f );
					GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.b, 0f );
					GameObject.Find( "TieText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.b, 0f );
				}
				else if( lastResult == "tie" ){
					GameObject.Find( "WinText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.b, 0f );
					GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.b, 0f );
					GameObject.Find( "TieText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.b, 1f );
				}
				else if( lastResult == "lose" ){
					GameObject.Find( "WinText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.b, 0f );
					GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.b, 1f );
					GameObject.Find( "TieText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.b, 0f );
				}

				// Throws move into history for the next chooseNextOpponentThrow and are cleared,
				// so a next round without a pick is scored as a loss.
				lastThrow = currentThrow;
				lastThrowOpponent = currentThrowOpponent;
				currentThrow = string.Empty;
				currentThrowOpponent = string.Empty;

				// Set before the coroutine starts so picks are blocked from this frame on.
				isResetting = true;
				StartCoroutine(resetRound());
			}
        }
	}

    /// <summary>
    /// Started once per resolved round by Update: a pause, round cash, another pause, then the
    /// texts, timer and both throw sprites are cleared before the match-end check.
    /// </summary>
    private IEnumerator resetRound() {
		yield return Yielders.Get(1.25f);

		if( lastResult == "win" ) {
			// Round cash goes only to a player win, after the result has shown for the first
			// pause.
			addCash( cashGainForScore );
		}

		yield return Yielders.Get(1.25f);

		timerText.text = string.Empty;

		GameObject.Find( "WinText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "WinText" ).GetComponent<TextMesh>().color.b, 0f );
		GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "LoseText" ).GetComponent<TextMesh>().color.b, 0f );
		GameObject.Find( "TieText" ).GetComponent<TextMesh>().color = new Color( GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.r, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.g, GameObject.Find( "TieText" ).GetComponent<TextMesh>().color.b, 0f );

		GameObject go = GameObject.Find( "RockArea" );
		SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
		sr.sprite = null;

		go = GameObject.Find( "RockArea2" );
		sr = go.GetComponent<SpriteRenderer>();
		sr.sprite = null;

		// The two empty branches let a finished match skip the early return; a match still in
		// progress reopens picks and reshows the start button at once.
		if (scoreLeft >= winScore) {
		}
		else if (scoreRight >= winScore) {
		}
		else {
			isResetting = false;
			go = GameObject.Find( "ButtonStart" );
			RockRestart restartScript = go.GetComponent<RockRestart>();
			restartScript.show();
			yield break;
		}			

		// Actual restart sequence.
		if (isResetting) {
			// isResetting stays true through these match-end pauses, so picks remain blocked.
			yield return Yielders.Get(1f);

            if (scoreLeft >= winScore) {
                // The match bonus comes on top of the 15 already paid for the deciding round.
                addCash(cashGainForWin);
            }
			else if (scoreRight >= winScore) {
				soundLose.Play();
			}

			yield return Yielders.Get(1.25f);

			// Clearing scores and throw history makes the next match's strategy start with a
			// random throw; lastResult is kept.
			scoreLeft = 0;
			scoreRight = 0;

            lastThrow = string.Empty;
            lastThrowOpponent = string.Empty;

			isResetting = false;

			// A new strategy is drawn for every match.
			chooseOpponentType();

            scoreLeftText.text = string.Empty + scoreLeft;
			scoreRightText.text = string.Empty + scoreRight;
		
			go = GameObject.Find( "ButtonStart" );
			RockRestart restartScript2 = go.GetComponent<RockRestart>();
			restartScript2.show();
		}
    }

    public void restartGame() {
        // Called by RockRestart on a start-button click; the non-zero value arms the countdown in
        // Update.
        timeLeft = maxTime;
    }

    /// <summary>
    /// Any string other than rock or scissors, empty included, maps to the paper sprite.
    /// </summary>
    public Sprite getSpriteFor(string objectType) {
        if (objectType == "rock") {
            return rockSprite;
        }
        else if (objectType == "scissors") {
            return scissorsSprite;
        }
        else {
            return paperSprite;
        }
    }

    public IEnumerator resetBall() {
        return null;
    }

    /// <summary>
    /// Adds the amount to the running total in cashGainedTotal, which OnGUI copies into cashText,
    /// and plays the cash sound once per call.
    /// </summary>
    public void addCash(int cash) {
        cashGainedTotal += cash;
		soundCash.Play();
    }

    public void checkGameEnd() {
    }

    /// <summary>
    /// Runs on every GUI event, so the cash and score texts follow field changes without explicit
    /// updates elsewhere.
    /// </summary>
    void OnGUI() {
        cashText.text = string.Empty + cashGainedTotal;
        scoreLeftText.text = string.Empty + scoreLeft;
		scoreRightText.text = string.Empty + scoreRight;
    }

	public float getNextSpeed() {
		return 1f;
    }
}
