/*
 * Animates the roulette result display while the controller spins. It redraws a random number at
 * random intervals, colors its sprite green, red or black, and copies value and color into the
 * controller. Redraws stop at 75% of the spin time, so the last draw before that point is the
 * result the controller holds.
 */
using UnityEngine;

public class RouletteBallArea : MonoBehaviour {
	private RouletteController controller;

	private float timePassed;
	private float timeNextShift;

	[HideInInspector] public int spinValue;
	[HideInInspector] public string spinColor = string.Empty;

	void Start () {
		GameObject go = GameObject.Find("RouletteHandler");
		controller = go.GetComponent<RouletteController>();
	}
	
	void Update () {
		// Spin progress as a fraction of the controller's total spin time.
		float spinTimePercent = controller.timePassed / controller.timeUntilStopSpinning;
		if (timeNextShift == 0) {
			// The interval grows with progress: at 40% it is 0.1–0.2 s, while at 0% it stays 0, so
			// a new number is drawn every frame.
			timeNextShift = Random.Range(0.25f, 0.5f) * spinTimePercent;
		}

		if (controller.isSpinning && spinTimePercent < 0.75f) {
			timePassed += Time.deltaTime;

			if (timePassed >= timeNextShift) {
				// Integer Random.Range excludes 37, giving 0 to 36.
				spinValue = Random.Range(0, 37);

				TextMesh textMesh = gameObject.GetComponentInChildren<TextMesh>();
				textMesh.text = string.Empty + spinValue;

				SpriteRenderer spriteRenderer = gameObject.GetComponent<SpriteRenderer>();

				if (( spinValue == 0 ) ) {
					// Green
					spriteRenderer.color = new Color( 0, 0.5f, 0, 1 );
					spinColor = "green";
				}
				else if( ( spinValue == 1 || spinValue == 3 || spinValue == 5 || 
						   spinValue == 7 || spinValue == 8 || spinValue == 12 || 
						   spinValue == 14 || spinValue == 16 || spinValue == 18 || 
						   spinValue == 19 || spinValue == 21 || spinValue == 23 || 
						   spinValue == 25 || spinValue == 27 || spinValue == 30 || 
						   spinValue == 32 || spinValue == 34 || spinValue == 36 ) ) {
					// Red
					spriteRenderer.color = new Color( 1, 0, 0, 1 ) ;
					// These are the red numbers of a standard roulette wheel; the rest of 1–36 are
					// black.
					spinColor = "red";
				}
				else {
					// Black
					spriteRenderer.color = new Color( 0, 0, 0, 1 );
					spinColor = "black";
				}

				timePassed = 0;
				timeNextShift = 0;

				// The controller receives every draw, so it always holds the most recent one.
				controller.spinValue = spinValue;
				controller.spinColor = spinColor;
			}
        }
	}
}
