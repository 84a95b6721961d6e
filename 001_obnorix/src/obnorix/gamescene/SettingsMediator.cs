/*
 * Runs the settings panel: showing and hiding it through its Animator, the two audio toggles,
 * restoring purchases, rating and sharing. OnRegister wires the dispatcher events and the view's
 * button signals, deactivates the panel and calls view.init. The toggle listeners are attached
 * only when SHOW_MAIN_MENU arrives, which also loads the stored mute flags into the toggles. A
 * toggle change updates the static GameData flag, writes and flushes UserData, and dispatches
 * UPDATE_SOUND_SETTINGS, which SoundMediator turns into a mute check. Hide and show triggers fire
 * only once the Animator is initialised, and two handlers retry every 0.1 s until it is.
 */
using UnityEngine;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.argument.impl;
using obnorix.gamescene;
using ProgressBar;


namespace obnorix.gamescene
{
	public class SettingsMediator : EventMediator
	{
		
		public SettingsMediator()
		{
			
		}
		
		[Inject] public SettingsView view {get; set;}
		[Inject] public PuzzleData puzzleData { get; set; }
		[Inject] public GameData gameData { get; set; }
		[Inject] public ShopService shopServive { get; set; }

		
		
		public override void OnRegister()
		{
			Debug.Log("Creating Settings Mediator");
			dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandleOnInit);
			dispatcher.AddListener(TransitionEvents.SHOW_SETTINGS, HandleShowSettings);
			dispatcher.AddListener(GameEvents.MULTIPLAYER_RESULT_GROWL_ACTION, HandleGrowlAction);

			view.backButton.sigPressed.AddListener(HandleGoBack);
			view.rateGame.sigPressed.AddListener(HandleRateGame);
			view.restorePurchase.sigPressed.AddListener(HandleRestorePurchase);
			view.shareArrow.sigPressed.AddListener(HandleShareGame);
			view.viewGameObject.SetActive(false);
			view.init();
		}
		
		void HandleOnInit()
		{
			view.sfxToggle.sigSelect.AddListener(HandleSFXToggle);
			view.musicToggle.sigSelect.AddListener(HandleMusicToggle);
			// The values come from UserData, so the toggles show the last saved choice rather than
			// the static GameData flags.
			view.musicToggle.ShowValue(UserData.GetValue(UserData.MUTE_MUSIC));
			view.sfxToggle.ShowValue(UserData.GetValue(UserData.MUTE_SFX));
		}
		
		void HandleSFXToggle(bool value)
		{
			GameData.MUTE_SFX = value;
			UserData.SetValue(UserData.MUTE_SFX, value);
			// Flushing right after SetValue writes the change out at once instead of waiting for
			// some later flush.
			UserData.Flush();
			dispatcher.Dispatch(GameEvents.UPDATE_SOUND_SETTINGS);
		}
		
		void HandleMusicToggle(bool value)
		{
			GameData.MUTE_MUSIC = value;
			UserData.SetValue(UserData.MUTE_MUSIC, value);
			UserData.Flush();
			// True means muted, so any playing sound stops; false restarts the background music.
			// The SFX toggle has no such step and relies only on UPDATE_SOUND_SETTINGS.
			if(value)
			{
				SoundsManagerView.Instance.StopSound();
			}
			else
			{
				SoundsManagerView.Instance.StartBG();
			}
			dispatcher.Dispatch(GameEvents.UPDATE_SOUND_SETTINGS);
		}

		//RESTORING PURCHASE
		void HandleRestorePurchase()
		{	
			// onRestoreFailed is the failure callback. The panel starts hiding straight away
			// without waiting for the restore result.
			shopServive.RestorePurchases(onRestoreFailed);
			Animator anim = view.GetComponent<Animator>();
			if (anim.isInitialized)
			{
				anim.SetTrigger("AnimateHide");
			}

		}
		
		public void onRestoreFailed()
		{
			// Reuses the shop-creation error event, so PurchasesMediator shows the generic
			// connection message for a failed restore.
			dispatcher.Dispatch(PurchaseEvents.ERROR_CANNOT_CREATE_SHOP);
		}

		
		void HandleShareGame()
		{
			Sharing.ShareString("I'm playing Wordface. You should try it! ", "http://playgame.example", "I'm playing Wordface", "Send to your friends", "Send to your friends");
		}

		void HandleRateGame()
		{
			Animator anim = view.GetComponent<Animator> () as Animator;
			// When the Animator is not initialised, the method runs again 0.1 s later, until
			// isInitialized turns true.
			if (anim.isInitialized) {
				// RATE_US is stored before the store page opens. The overlay and the panel are
				// then hidden in the same pass.
				UserData.SetValue(UserData.RATE_US, true);
				Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.wordgame");
				view.overlayBg.gameObject.SetActive(false);
				anim.SetTrigger("AnimateHide");
			} else {
				GameRoot.DelayAndCall(0.1f, () => { HandleRateGame(); } );
			}
		}

		/// <summary>
		/// Closes an open panel when a multiplayer result action arrives. It uses the same
		/// 0.1 s retry as HandleRateGame.
		/// </summary>
		void HandleGrowlAction()
		{
			// Nothing happens while the panel is inactive. A pending retry therefore stops by
			// itself if the panel is deactivated in the meantime.
			if(view.viewGameObject.activeSelf)
			{
				Animator anim = view.GetComponent<Animator> () as Animator;
				if (anim.isInitialized)
				{
					view.overlayBg.gameObject.SetActive(false);
					anim.SetTrigger("AnimateHide");
				}
				else
				{
					GameRoot.DelayAndCall(0.1f, () => { HandleGrowlAction(); } );
				}
			}
		}
		
		
		void HandleShowSettings()
		{
			// The panel and overlay are activated before ShowPanel. If the Animator is not yet
			// initialised, AnimateShow is skipped with no retry, unlike HandleRateGame.
			view.viewGameObject.SetActive(true);
			view.overlayBg.gameObject.SetActive(true);
			view.ShowPanel();
			Animator anim = view.GetComponent<Animator> () as Animator;
			if (anim.isInitialized)
			{
				anim.SetTrigger("AnimateShow");
			}
			SoundsManagerView.Instance.PlayPopupUp();
		}
		
		void HandleGoBack()
		{
			if(view.viewGameObject.activeSelf)
			{
				// A localPosition.x of exactly 0 is the only position that counts as shown; at any
				// other x the back press is ignored.
				if(view.viewGameObject.transform.localPosition.x==0)
				{
						// Every close through the back button resets lastLoadedLevel to -1.
						gameData.lastLoadedLevel = -1;
						view.viewGameObject.SetActive(true);
						view.overlayBg.Hide();
						Animator anim = view.GetComponent<Animator> () as Animator;
						if (anim.isInitialized)
						{
							anim.SetTrigger("AnimateHide");
						}
				}
			}
		}

		/// <summary>
		/// Detaches every listener that OnRegister and HandleOnInit added, including the toggle
		/// signals.
		/// </summary>
		public override void OnRemove()
		{
			Debug.Log("Settings Mediator OnRemove");
			dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, HandleOnInit);
			dispatcher.RemoveListener(TransitionEvents.SHOW_SETTINGS, HandleShowSettings);
			dispatcher.RemoveListener(GameEvents.MULTIPLAYER_RESULT_GROWL_ACTION, HandleGrowlAction);

			view.backButton.sigPressed.RemoveListener(HandleGoBack);
			view.rateGame.sigPressed.RemoveListener(HandleRateGame);
			view.restorePurchase.sigPressed.RemoveListener(HandleRestorePurchase);
			view.shareArrow.sigPressed.RemoveListener(HandleShareGame);
			view.sfxToggle.sigSelect.RemoveListener(HandleSFXToggle);
			view.musicToggle.sigSelect.RemoveListener(HandleMusicToggle);
		}
	}
}
