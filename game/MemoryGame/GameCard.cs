using UnityEngine;

namespace MemoryGame
{
	public class GameCard : MonoBehaviour
	{
		/// Instanse of the game handler which also has tutorial functions.
		public MemoryGameGameHandler Controller;

		/// Image to draw the front of the card (main color).
		public SpriteRenderer CardFront;

		/// Image to render the shine on the card.
		public SpriteRenderer CardRing;

		/// Image to draw the back of the card (specific to every level).
		public SpriteRenderer CardBack;

		/// Image to show the actual motive.
		public SpriteRenderer Motive;

		/// Selection of possible motives.
		public SpriteRenderer[] Motives;

		/// Whether or not the motive ought to show (external wrapper, because the renderer cannot be disabled.
		private bool MotiveIsShown;

		/// Shows the card.
		public void start () {
			// A lowercase start is not a Unity message, so it runs only when called directly.
			ShowCard();
		}
    
		/// Changes the state of the card
		public void TurnCard () {
			if (MotiveIsShown) {
				HideCard ();
			} else {
				ShowCard ();
			}
		}

		/// Hides the motive of the card.
		public void HideCard () {
			MotiveIsShown = false;
			// Hiding the motive only means enabling the back renderer on top of it. The motive
			// renderers stay untouched.
			CardBack.enabled = true;
		}
    
		/// Shows the motive of the card.
		public void ShowCard () {
			MotiveIsShown = true;
			CardBack.enabled = false;
		}

		/// Changes the motive renderers, in order to change the rendered card's look.
		public void SetMotive (int motiveIndex) {
			// An out-of-range index falls back to motive 0 instead of leaving every motive hidden.
			if (motiveIndex > Motives.Length-1 || motiveIndex < 0) {
				Debug.Log ("MemoryGame.GameCard: Illegal Index for Motive chosen!");
				motiveIndex = 0;
			}

			// Exactly one motive renderer ends up enabled.
			for (int i = 0; i < Motives.Length; i++) {
				if (i == motiveIndex) {
					Motives[i].enabled = true;
				} else {
					Motives[i].enabled = false;
				}
			}
		}
	}
}
