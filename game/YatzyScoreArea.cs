/*
 * Runs one cell of a Yatzy scorecard. Every frame it checks for a click on its own collider
 * through the orthographic camera. At most every 0.05 seconds it refreshes its text: Total and Sum
 * add up the chosen values of tagged areas, Bonus shows 50 or 0 once it can be decided, and every
 * other cell previews what the current five dice would score. A value of -1 means not yet chosen.
 * Clicking a previewed cell locks the value in, copies it to areas of the same type, moves the
 * later choose items up and resets the dice.
 */
using UnityEngine;

public class YatzyScoreArea : MonoBehaviour
{
	/// <summary>
	/// -1 means no score has been chosen; 0 or more is the locked score. Total, Sum and Bonus
	/// overwrite this with their computed value.
	/// </summary>
	[HideInInspector] public int value = -1;
	public string typeName;
	/// <summary>
	/// Marks cells that ignore clicks; it also turns on the preview colouring at the end of Update.
	/// </summary>
	public bool mayNotClick;
	private YatzyController controller;
    /// <summary>
    /// Collects frame time so the text refresh runs about every 0.05 seconds rather than every
    /// frame.
    /// </summary>
    private float timePassed;
    /// <summary>
    /// The parent's world position at Start, which reset restores after mouseDown has moved the
    /// parent away.
    /// </summary>
    private Vector3 originalParentPosition;
    /// <summary>
    /// Text colour parts saved at Start so that a chosen cell can be shown again at full opacity.
    /// </summary>
    private float r, g, b;

	// Use this for initialization
	void Start ()
	{
		// Needs an object named YatzyHandler that carries a YatzyController; without it Start
		// throws a NullReferenceException.
		GameObject obj = GameObject.Find ("YatzyHandler");
		controller = obj.GetComponent<YatzyController> ();
		
		if (gameObject.transform.parent != null) {
			originalParentPosition = gameObject.transform.parent.transform.position;
		}

        // Also needs a TextMesh child, whose starting colour is kept.
        TextMesh txt = gameObject.GetComponentInChildren<TextMesh>();
        r = txt.color.r;
        g = txt.color.g;
        b = txt.color.b;
	}

	public void reset ()
	{
		// Assumes the cell has a parent. Undoes the move to (35, 35, 0) made in mouseDown and
		// clears the chosen value.
		gameObject.transform.parent.transform.position = originalParentPosition;
		value = -1;
	}

	// Update is called once per frame
	void Update ()
	{
        // A click counts only if the 2D ray from the mouse through the orthographic camera hits
        // this cell's own collider.
        if ( Input.GetMouseButtonDown(0) ) {
            Camera cam = GameObject.Find("Cameras").GetComponent<CameraHandler>().OrthographicCamera.GetComponent<Camera>();
            Ray ray = cam.ScreenPointToRay(Input.mousePosition);
            RaycastHit2D raycast = Physics2D.GetRayIntersection(ray, Mathf.Infinity);
            if (raycast.collider != null && raycast.collider.transform == this.transform) {
                mouseDown();
            }
        }

        timePassed += Time.deltaTime;
        // At 60 frames per second the refresh below runs about every third frame.
        if (timePassed < 0.05f) return;
        timePassed = 0;

        TextMesh text = gameObject.GetComponentInChildren<TextMesh>();
	
		// Total adds every positive chosen value under both tags; unchosen cells at -1 and zero
		// scores add nothing.
		if (typeName == "Total") {
			int sum = 0;
			GameObject[] objs = GameObject.FindGameObjectsWithTag ("ScoreAreasNumber");
			foreach (GameObject obj in objs) {
				if (obj == null) {
					continue;
				}
				
				YatzyScoreArea area = obj.GetComponent<YatzyScoreArea> ();
				if (area.value > 0) {
					sum += area.value;
				}
			}
			
			objs = GameObject.FindGameObjectsWithTag ("ScoreAreas");
			foreach (GameObject obj in objs) {
				YatzyScoreArea area = obj.GetComponent<YatzyScoreArea> ();
				if (area.value > 0) {
					sum += area.value;
				}
			}
			
			text.text = "" + sum;
			value = sum;
		} else if (typeName == "Sum") {
			// Sum adds the chosen values of number-tagged areas only. The text is written inside
			// the loop, so with no such areas it stays unchanged.
			int sum = 0;

			GameObject[] objs = GameObject.FindGameObjectsWithTag ("ScoreAreasNumber");
			foreach (GameObject obj in objs) {
				YatzyScoreArea area = obj.GetComponent<YatzyScoreArea> ();
				if (area.value > 0) {
					sum += area.value;
				}
				
				text.text = "" + sum;
				value = sum;
			}
		} else if (typeName == "Bonus") {
			// Bonus reads the value of the object named ScoreAreaSum and counts the number-tagged
			// areas that have a chosen value, including 0.
			GameObject obj = GameObject.Find ("ScoreAreaSum");
			YatzyScoreArea area = obj.GetComponent<YatzyScoreArea> ();

			GameObject[] objs = GameObject.FindGameObjectsWithTag ("ScoreAreasNumber");
			int counter = 0;
			foreach (GameObject bObj in objs) {
				YatzyScoreArea bArea = bObj.GetComponent<YatzyScoreArea> ();
				if (bArea.value >= 0) {
					counter++;
				}
			}

			// Example: a Sum of 63 or more shows 50 even before all six are chosen. A Sum of 58
			// with all six chosen shows 0. Fewer than six chosen and a Sum under 63 shows blank.
			if (area.value >= 63) {
				text.text = "" + 50;
			} else if (area.value == -1 || counter < 6) {
				text.text = "";
			} else if (area.value < 63) {
				text.text = "" + 0;
			}
			
			// A blank bonus leaves value as it was, so it stays -1 until the bonus is decided.
			if (text.text != "") {
				value = int.Parse (text.text);
			}
		} else {
			// A chosen cell only gets its full-opacity colour back and skips both the preview and
			// the preview colouring.
			if (value > -1) {
                text.color = new Color(r, g, b, 1);
                return;
			} else {
			    // With countRolls at 0 the preview is blank.
			    if ( controller.countRolls == 0 ) {
				    if (value == -1) {
					    text.text = "";
				    }
			    } else {
				    // The preview is also blank while the controller does not allow score updates.
				    if (!controller.mayUpdateScore) {
					    text.text = "";
					    return;
				    }
				
				    // Expects five objects tagged Dices; any unfilled slot stays 0, which matches
				    // no face.
				    GameObject[] objs = GameObject.FindGameObjectsWithTag ("Dices");
				    int[] values = new int[5];
				    for (int i = 0; i < objs.Length; i++) {
					    GameObject obj = objs [i];
					    YatzyDice dice = obj.GetComponent<YatzyDice> ();
					    values [i] = dice.value;
				    }

				    if (typeName == "1Pair") {
					    // Counts each face from 1 to 6 and keeps the highest face that shows at
					    // least twice. For example, 2,2,5,5,6 scores 10 for the pair of fives.
					    int sum = 0;
					    for (int i = 1; i <= 6; i++) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual >= 2) {
							    sum = i;
						    }
					    }

					    text.text = "" + sum * 2;
				    } else if (typeName == "3OfAKind") {
					    // Same scan, needing three matches: 4,4,4,1,2 scores 12.
					    int sum = 0;
					    for (int i = 1; i <= 6; i++) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual >= 3) {
							    sum = i;
						    }
					    }

					    text.text = "" + sum * 3;
				    } else if (typeName == "4OfAKind") {
					    // Same scan, needing four matches: 3,3,3,3,6 scores 12.
					    int sum = 0;
					    for (int i = 1; i <= 6; i++) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }

						    if (numbersEqual >= 4) {
							    sum = i;
						    }
					    }

					    text.text = "" + sum * 4;
				    } else if (typeName == "Yatzy") {
					    // Any face on all five dice scores a flat 50; anything else scores 0.
					    int sum = 0;
					    for (int i = 1; i <= 6; i++) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }

						    if (numbersEqual >= 5) {
							    sum = i;
						    }
					    }
					
					    if (sum > 0) {
						    text.text = "" + 50;
					    } else {
						    text.text = "" + 0;
					    }
				    } else if (typeName == "2Pairs") {
					    // The first loop runs from 6 down, so sum1 ends as the lowest paired face.
					    // The second loop skips that face and keeps the lowest other paired face.
					    // Example: 6,6,3,3,1 gives sum1 3 and sum2 6, scoring 18. Four of a kind
					    // scores 0, because no second face is paired.
					    int sum1 = 0;
					    int sum2 = 0;
					    int i = 6;
					    for (; i >= 1; i--) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual >= 2) {
							    sum1 = i;
						    }
					    }

					    i = 6;
					    while (i >= 1) {
						    if (i == sum1) {
							    i--;
							    continue;
						    }

						    int numbersEqual = 0;

						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual >= 2) {
							    sum2 = i;
						    }

						    i--;
					    }
					
					    if (sum1 > 0 && sum2 > 0) {
						    text.text = "" + (sum1 * 2 + sum2 * 2);
					    } else {
						    text.text = "" + 0;
					    }
				    } else if (typeName == "FullHouse") {
					    // with2 is the lowest face seen at least twice and with3 is its count.
					    // triple is the lowest other face whose count completes the house.
					    // Example: 2,2,5,5,5 gives with2 2, with3 2 and triple 5, so the score is
					    // 4 + 15 = 19. Five of a kind gives with3 5 and scores 0.
					    int with2 = 0;
					    int with3 = 0;
					    int triple = 0;

					    int i = 6;
					    for (; i >= 1; i--) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual >= 2) {
							    with2 = i;
							    with3 = numbersEqual;
						    }
					    }
					
					    i = 6;
					    while (i >= 1) {
						    if (i == with2) {
							    i--;
							    continue;
						    }

						    int numbersEqual = 0;

						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if ((with3 == 2 && numbersEqual >= 3) || (with3 == 3 && numbersEqual >= 2)) {
							    triple = i;
						    }
						
						    i--;
					    }
					
					    if (with2 > 0 && triple > 0) {
						    if (with3 == 3) {
							    text.text = "" + (with2 * 3 + triple * 2);
						    } else {
							    text.text = "" + (with2 * 2 + triple * 3);
						    }
					    } else {
						    text.text = "" + 0;
					    }
				    } else if (typeName == "SmallStraight") {
					    // Each face from 1 to 5 must appear exactly once, so only 1,2,3,4,5 in any
					    // order scores 15.
					    bool missing = false;
					    for (int i = 1; i <= 5; i++) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual == 1) {
							    continue;
						    }
						    missing = true;
					    }
					    
					    if (!missing) {
						    text.text = "" + 15;
					    } else {
						    text.text = "" + 0;
					    }
				    } else if (typeName == "LargeStraight") {
					    // Each face from 2 to 6 must appear exactly once to score 20.
					    bool missing = false;
					    for (int i = 2; i <= 6; i++) {
						    int numbersEqual = 0;
						
						    for (int j = 0; j < values.Length; j++) {
							    int value = values [j];
							
							    if (value == i) {
								    numbersEqual++;
							    }
						    }
						
						    if (numbersEqual == 1) {
							    continue;
						    }
						    missing = true;
					    }
					    
					    if (!missing) {
						    text.text = "" + 20;
					    } else {
						    text.text = "" + 0;
					    }
				    } else if (typeName == "Chance") {
					    // Adds up all five dice; for example, 1,3,4,6,6 gives 20.
					    int sum = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int value = values [i];
						    sum += value;
					    }

					    text.text = "" + sum;
				    } else if (typeName == "Ones") {
					    // Each number cell counts the dice showing its face and multiplies by that
					    // face. For example, three fours in Fours give 12.
					    int value = 1;
					    int numbers = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int val = values [i];
						    if (val == value) {
							    numbers++;
						    }
					    }

					    text.text = "" + (value * numbers);
				    } else if (typeName == "Twos") {
					    int value = 2;
					    int numbers = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int val = values [i];
						    if (val == value) {
							    numbers++;
						    }
					    }

					    text.text = "" + (value * numbers);
				    } else if (typeName == "Threes") {
					    int value = 3;
					    int numbers = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int val = values [i];
						    if (val == value) {
							    numbers++;
						    }
					    }
					
					    text.text = "" + (value * numbers);
				    } else if (typeName == "Fours") {
					    int value = 4;
					    int numbers = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int val = values [i];
						    if (val == value) {
							    numbers++;
						    }
					    }
					
					    text.text = "" + (value * numbers);
				    } else if (typeName == "Fives") {
					    int value = 5;
					    int numbers = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int val = values [i];
						    if (val == value) {
							    numbers++;
						    }
					    }
					
					    text.text = "" + (value * numbers);
				    } else if (typeName == "Sixes") {
					    int value = 6;
					    int numbers = 0;
					    for (int i = 0; i < values.Length; i++) {
						    int val = values [i];
						    if (val == value) {
							    numbers++;
						    }
					    }
					
					    text.text = "" + (value * numbers);
				    }
			    }
			}

			// This is reached only while no value is chosen, so the preview normally shows in
			// translucent green, and fully transparent when it would score 0.
			if(mayNotClick) {
				if(text.text == value.ToString()) {
					text.color = new Color(0, 0, 0, 1);
				} else if(value != -1) {
                    text.color = new Color(0, 0, 0, 1);
                } else {
					text.color = new Color(0, 0.5f, 0, 0.75f);
					
					if (text.text == "0") {
						text.color = new Color(0, 0.5f, 0, 0);
					}
				}
			}
		}
	}

	private void mouseDown ()
	{
		// Cells that ignore clicks return here.
		if (mayNotClick) {
			return;
		}

		GameObject obj = GameObject.Find ("YatzyHandler");
		YatzyController controller = obj.GetComponent<YatzyController> ();
		TextMesh textMesh = gameObject.GetComponentInChildren<TextMesh> ();
		
		// Only an unchosen cell with a visible preview can be chosen; the preview text becomes the
		// locked value.
		if (value == -1 && textMesh.text != string.Empty) {
			value = int.Parse (textMesh.text);
			
			string name = transform.parent.name;
			// The parent's name is expected to be ChooseItem followed by a number, and the
			// characters from index 10 onward are parsed as that number.
			int startPos = int.Parse (name.Substring (10));
			int counter = 0;
			// Checks the next ten numbers: from ChooseItem4 it tries 5 to 14, moving each one that
			// exists and is active up by 1.04 units.
			while (counter++ < 10) {
				startPos++;
				GameObject item = GameObject.Find ("ChooseItem" + startPos);
				if (item == null) {
					continue;
				}
				if (item.activeInHierarchy == false) {
					continue;
				}
				Vector3 pos = item.transform.position;
				pos.y += 1.04f;
				item.transform.position = pos;
			}

			controller.resetDices ();
			
			// Copies the value to every area of the same type under either tag, this one included,
			// so totals built from tagged areas pick it up.
			GameObject[] objs = GameObject.FindGameObjectsWithTag ("ScoreAreasNumber");
			foreach (GameObject sObj in objs) {
				if (sObj == null) {
					continue;
				}
				
				YatzyScoreArea area = sObj.GetComponent<YatzyScoreArea> ();
				if (area.typeName == typeName) {
					area.value = value;
				}
			}
			
			objs = GameObject.FindGameObjectsWithTag ("ScoreAreas");
			foreach (GameObject sObj in objs) {
				if (sObj == null) {
					continue;
				}
				
				YatzyScoreArea area = sObj.GetComponent<YatzyScoreArea> ();
				if (area.typeName == typeName) {
					area.value = value;
				}
			}
			
			// Moves the row's parent to (35, 35, 0); reset later moves it back to its Start
			// position.
			this.gameObject.transform.parent.gameObject.transform.position = new Vector3 (35, 35, 0);
		}
	}
}
