/*
 * Shows the replay rating in the top bar as star or diamond icons, with a scale pulse on icons
 * that newly appear. visibleStars holds how many stars were last shown, so ShowStars animates only
 * the added ones. Reset hides the containers and sets that count to zero, so the next rating
 * animates every icon.
 */
using strange.extensions.mediation.impl;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using strange.extensions.signal.impl;

namespace obnorix.gamescene
{
	public class TopBarView : EventView
	{
		public GameObject[] replay_stars;
		public GameObject[] replay_diamonds;
		public Text replay_wordCnt;
		public Text replay_wordCntLabel;
		public GameObject replayViewContainer;
		public GameObject packTitleContainer;
		public WordCountPopupView wordCountPopup;
		[HideInInspector]
		public int visibleStars;
		public Signal sigShowWordList = new Signal();

		public void Reset()
		{
			replayViewContainer.SetActive(false);
			packTitleContainer.SetActive(false);
			visibleStars = 0;
		}

		public void ClearRating()
		{
			foreach (var star in replay_stars)
			{
				star.SetActive(false);
			}

			foreach (var star in replay_diamonds)
			{
				star.SetActive(false);
			}
		}

		public void ShowWordList()
		{
			sigShowWordList.Dispatch();
		}

		public void UpdateStars(int cnt)
		{
			foreach (var star in (replay_stars))
			{
				star.SetActive(false);
			}
			// While the first diamond is shown, all stars stay hidden.
			if (replay_diamonds[0].activeSelf)
			{
				return;
			}
			// cnt must not exceed the length of replay_stars.
			for (var i = 0; i < cnt; i++)
			{
				replay_stars[i].SetActive(true);
			}
		}

		public void ShowStars(int cnt, bool diamondRating = false)
		{
			foreach (var star in (replay_stars))
			{
				star.SetActive(false);
			}

			foreach (var star in (replay_diamonds))
			{
				star.SetActive(false);
			}

			if (diamondRating)
			{
				// Always three diamonds, so replay_diamonds needs at least three entries. Each
				// starts with a pale tint and tweens to white, and the pulses are staggered by 0.1
				// s.
				for (var i = 0; i < 3; i++)
				{
					replay_diamonds[i].SetActive(true);
					var t = replay_diamonds[i].transform;
					var x = replay_diamonds[i].GetComponent<Image>();
					x.color = new Color32(235, 235, 255, 255);
					t.DOScale(new Vector2(1.5f, 1.5f), 0.4f).SetEase(Ease.InBack).SetLoops(2, LoopType.Yoyo).SetDelay(i*0.1f);
					x.DOColor(new Color(1, 1, 1, 1f), 0.5f);
				}
			}
			else
			{
				for (var i = 0; i < cnt; i++)
				{
					replay_stars[i].SetActive(true);
					// Only stars beyond the previous count pulse: with visibleStars 1 and cnt 3,
					// indices 1 and 2 animate and index 0 just appears.
					if (i > visibleStars - 1)
					{
						var t = replay_stars[i].transform;
						t.DOScale(new Vector2(1.5f, 1.5f), 0.4f)
							.SetEase(Ease.InBack).SetLoops(2, LoopType.Yoyo).SetDelay(i * 0.1f);
					}
				}
			}
			
			// Also set after a diamond rating.
			visibleStars = cnt;
		}
	}
}
