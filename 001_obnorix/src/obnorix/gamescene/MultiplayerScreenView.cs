 /*
  * Holds Inspector references for one multiplayer screen: title, both players' names, scores and
  * word counts, and two buttons.
  */
 namespace obnorix.gamescene {
    using UnityEngine; 
    using UnityEngine.UI;

	public class MultiplayerScreenView: MonoBehaviour {
		public ButtonView backButton;
		public ButtonView actionButton;
		public GameObject viewGameObject;

		public Text title;

		public Text player1;
		public Text player2;

		public Text score1;
		public Text words1;

		public Text score2;
		public Text words2;
	}
 }
