/*
 * Shows a tutorial speech bubble on a UI canvas, with a pointer arrow and a prompt, and animates
 * it in and out. SetData fills in the text and position and hides the child elements. Show then
 * plays a sound and scales the bubble up. When that tween finishes, the text darkens and a
 * coroutine marks the bubble data visible and later reveals the prompt. While refresh is set,
 * Update repositions the bubble, pointer, background and prompt every frame. Hide scales the
 * bubble down and destroys it.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using Prime31.GoKitLite;

namespace obnorix.gamescene
{
	public class DialogueView : MonoBehaviour
	{		
		public Text msg;
		public GameObject pointer;
		public RectTransform background;
		public GameObject[] elements;
		public GameObject prompt;

		private TutorialBubbleAction data;
		private Vector2 position;
		private bool refresh;
		private RectTransform rect;
		private POINTER pointerPosition;
		/// <summary>
		/// Fraction of the background width at which the bottom pointer sits, measured from the
		/// background's left edge. SetData overwrites it, and only the BOTTOM layout reads it.
		/// </summary>
		private float x_position = 0.2f;
		private bool extraParam;

		public enum POINTER
		{
			BOTTOM,
			LEFT,
			RIGHT
		}

		void Awake()
		{
			rect = GetComponent<RectTransform>();
		}
			
		public void SetData(TutorialBubbleAction bubble, Vector2 position, POINTER pointerPosition = POINTER.BOTTOM)
		{
			prompt.SetActive(false);
			// The first [WORD] is replaced by the uppercased word in the shown text only; the
			// bubble's own message keeps its placeholder for later calls.
			string message = bubble.message;
			if (bubble.message.LastIndexOf("[WORD]") > -1) 
			{
				extraParam = true;
				var newText = new StringBuilder();
				newText.Append(bubble.message.Substring(0,bubble.message.IndexOf("[WORD]")));
				newText.Append(TutorialView.repeated_word.ToUpper());
				newText.Append(bubble.message.Substring(bubble.message.IndexOf("[WORD]") + "[WORD]".Length));
				message = newText.ToString();
			}
			this.pointerPosition = pointerPosition;
			msg.text = message;
			this.position = position;
			this.data = bubble;

			x_position = bubble.pointerXPosition;
			// Update lays the bubble out each frame until OnShowDone or Hide clears this flag.
			refresh = true;
			// The bubble data reports not visible until DelayAndSetActive sets it again after the
			// show animation.
			bubble.visible = false;
			foreach (var e in elements)
			{
				e.SetActive(false);
			}
			prompt.SetActive(false);
		}		

		public void Hide()
		{	
			prompt.SetActive(false);			
			refresh = false;
			msg.color = Color.white;
			GoKitLite.instance.scaleTo(transform, 0.25f, new Vector2 (1, 0.5f), false).setEaseType(EaseType.BackIn).setCompletionHandler(OnHideDone);
		}

		public void Show()
		{	
			prompt.SetActive(false);
			SoundsManagerView.Instance.PlayBubble();
			foreach (var e in elements)
			{
				e.SetActive(true);
			}
			msg.color = Color.white;
			transform.localScale = new Vector2 (1, 0.4f);
			GoKitLite.instance.scaleTo(transform, 0.25f, Vector2.one, false).setEaseType(EaseType.BackOut).setCompletionHandler(OnShowDone);
		}	
			
		void OnShowDone(Transform t)
		{		
			// The tween can complete after the object is destroyed, and Unity's overloaded
			// equality makes a destroyed component compare equal to null.
			if (this != null && gameObject != null) 
			{
				msg.color = new Color32(50,50,50,255);	
				refresh = false;
				StartCoroutine("DelayAndSetActive");
			}
		
		}

		/// <summary>
		/// The prompt appears 1.8 seconds after the show animation ends, 1.55 seconds after the
		/// data turns visible.
		/// </summary>
		IEnumerator DelayAndSetActive()
		{			
			yield return new WaitForSeconds(0.25f);
			data.visible = true;
			yield return new WaitForSeconds (1.55f);
			prompt.SetActive(true);
		}

		void OnHideDone(Transform t)
		{
			if (this != null && gameObject != null) 
			{
				refresh = false;
				Destroy(gameObject);
			}	
		}
			
		void Update()
		{
			if (!refresh) return;
			var tempPos = rect.anchoredPosition;
			tempPos.x = position.x;
			tempPos.y = position.y;
			rect.anchoredPosition = tempPos;

			var tempBackgroundPos = background.localPosition;
			var tempPrompPos = prompt.transform.localPosition;

			switch(pointerPosition)
			{
			case POINTER.BOTTOM:
				pointer.transform.eulerAngles = new Vector3(0f,0f,0f);
				pointer.transform.localPosition = new Vector2(0,-65);
				// The background is shifted so the pointer at x 0 lands x_position of the way in
				// from its left edge. For width 400 and 0.2, the result is 200 − 80 = 120, which
				// puts the left edge at −80.
				tempBackgroundPos.x = (background.sizeDelta.x*0.5f) - (background.sizeDelta.x*x_position);
				break;
			case POINTER.LEFT:
				pointer.transform.eulerAngles = new Vector3(0f,0f,-90f);
				pointer.transform.localPosition = new Vector2(-10,0);
				// The background's left edge meets the pointer at the origin, so the bubble
				// extends to the right.
				tempBackgroundPos.x = (background.sizeDelta.x*0.5f);
				break;
			default:
				pointer.transform.eulerAngles = new Vector3(0f,0f,90f);
				pointer.transform.localPosition = new Vector2(10,0);
				tempBackgroundPos.x = -(background.sizeDelta.x*0.5f);
				break;
			}

			background.localPosition = tempBackgroundPos;
			// The prompt sits 50 units inside the background's right edge. For x 120 and width
			// 400, that gives 120 + 200 − 50 = 270.
			tempPrompPos.x = background.localPosition.x + (background.sizeDelta.x*0.5f) - 50f;
			tempPrompPos.y = -20;
			prompt.transform.localPosition = tempPrompPos;
		}
	}
}
