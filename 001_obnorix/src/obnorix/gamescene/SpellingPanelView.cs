/*
 * Shows the word being spelled on a TextMesh in upper case and colours it by result: wrong,
 * duplicate or correct. Hide clears the text but keeps the colour, and Reset restores the default
 * white.
 */
using System;
using UnityEngine;

namespace obnorix.gamescene {
	public class SpellingPanelView :MonoBehaviour {
		public TextMesh spellingLabel;
		static Color COLOR_DEFAULT 	= new Color32(255,255,255,255);
		static Color COLOR_WRONG 	= new Color32(191, 17, 33,255);
		static Color COLOR_DUPLICATE = new Color32(255,161, 2,255);
		static Color COLOR_CORRECT 	= new Color32(132,204,31,255);
		
		void Start () {
			spellingLabel.color = COLOR_DEFAULT;
		}
		
		public void Hide() {
			spellingLabel.text = string.Empty;
		}
		
		public void Reset() {
			spellingLabel.color = COLOR_DEFAULT;
		}
		
		public void ShowRepeat() {
			spellingLabel.color= COLOR_DUPLICATE;
		}
		
		public void ShowWrong() {
			spellingLabel.color= COLOR_WRONG;
		}
		
		public void ShowCorrect() {
			spellingLabel.color= COLOR_CORRECT;
		}

		public void ShowSpelling(string word) {
			spellingLabel.text = word.ToUpper();
		}
	}
	
}
