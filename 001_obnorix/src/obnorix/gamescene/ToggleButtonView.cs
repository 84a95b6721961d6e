/*
 * Image button that flips a stored boolean on each click, swaps its sprite, saves the value
 * through UserData under DATA_KEY and dispatches it on sigSelect.
 */
using strange.extensions.signal.impl;
using UnityEngine;
using UnityEngine.UI;

namespace obnorix.gamescene
{
	public class ToggleButtonView : MonoBehaviour
	{
		public string DATA_KEY;
		public Sprite toggleOnSprite;
		public Sprite toggleOffSprite;
		public Image buttonImage;
		public Signal<bool> sigSelect = new Signal<bool>();

		bool state;

		// Use this for initialization
		void Start ()
		{
			// The saved value is read only when a key is set; otherwise state starts false.
			if (DATA_KEY != string.Empty)
			{
				state = UserData.GetValue(DATA_KEY);
			}
			
			if (state)
			{
				// A true state shows toggleOffSprite, and a false state shows toggleOnSprite.
				buttonImage.sprite = toggleOffSprite;
			}
			else
			{
				buttonImage.sprite = toggleOnSprite;
			}

			var button = GetComponent<Button>();
			button.onClick.AddListener(()=>{

				state = !state;

				if (state)
				{
					buttonImage.sprite = toggleOffSprite;
				}
				else
				{
					buttonImage.sprite = toggleOnSprite;
				}

				UserData.SetValue(DATA_KEY, state);
				UserData.Flush();

				sigSelect.Dispatch(state);
			});
		}

		/// <summary>
		/// Updates the state and sprite without saving or dispatching.
		/// </summary>
		public void ShowValue(bool value)
		{
			state = value;
			if (state)
			{
				buttonImage.sprite = toggleOffSprite;
			}
			else
			{
				buttonImage.sprite = toggleOnSprite;
			}
		}
		
		
	}
}
