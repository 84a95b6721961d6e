/*
 * Plays every sound in the game scene through one shared instance reached by Instance. Effects go
 * through source.PlayOneShot, so they can overlap, and each is skipped when GameData.MUTE_SFX is
 * set. Where a sound has variants it is picked at random, and an empty array plays nothing.
 * Background music on sourceBg is started once per run in Awake, restarted by StartBG and faded
 * out by StopBG through the FadeAudio coroutine, which StartBG and StopSound cancel. CheckMute
 * pushes the mute flags onto all four sources.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;
using strange.extensions.mediation.impl;
using strange.extensions.signal.impl;
using System.Collections;
using System;

namespace obnorix.gamescene {
	
	public class SoundsManagerView : EventView {
		public AudioClip[] detective1TargetSounds;
		public AudioClip[] detective2TargetSounds;
		public AudioClip[] detective3TargetSounds;
		public AudioClip[] detectiveRevealSounds;
		public AudioClip[] genericErrorSounds;
		public AudioClip[] genericTileSelectSounds;
		public AudioClip[] genericWordFoundSounds;
		public AudioClip[] genericGuiltySounds;
		public AudioClip[] genericNotaWord;
		public AudioClip[] genericSameWord;
		public AudioClip[] genericClueRevealed;
		public AudioClip[] puzzleSolvedCheer;
		public AudioClip[] detectiveMessageSound;
		public string[] detectiveMessages;
		[HideInInspector]
		public AudioClip detectiveMessageClip;


		public AudioClip buttonSelectSound;
		public AudioClip tutorialBubbleSound;
		public AudioClip[] puzzleSolved;
		public AudioClip[] flyOffSound;
		public AudioClip clueUsed;
		public AudioClip earnedClue;
		public AudioClip popupRatingIn;
		public AudioClip popupRatingOut;
		public AudioClip[] starEarned;
		public AudioClip bookPurchased;
		public AudioClip completedPack;
		public AudioClip unlockPack;
		public AudioClip buyPack;
		public AudioClip popupIn;
		public AudioClip clueTileUp, clueTileDown;
		public AudioClip endLevel;
		public AudioClip openEyes;
		public AudioClip mainMenuIconPop;
		public AudioClip mainMenuShow;
		public AudioClip mainMenuCollapse;
		public AudioClip menuScrollSideways;
		public AudioClip startLevelOverlayShow;
		public AudioClip startLevelOverlayHide;
		public AudioClip startLevelOverlayGlitter;

		public AudioSource sourceBg;
		public AudioSource source;
		public AudioSource clueFillSource;
		public AudioSource clueFillBonusSource;

		[HideInInspector]
		public int tileSelectedIndex = 0;
		
		/// <summary>
		/// Set by the first Awake to run; later instances leave it alone, and Kill clears it so a
		/// fresh instance can take over.
		/// </summary>
		static SoundsManagerView instance = null;
		public static SoundsManagerView Instance
		{
			get{ return instance;}
		}

		public static void Kill() {
			instance = null;
		}
		
		/// <summary>
		/// Static, so it survives scene reloads and only the first instance of the run auto-starts
		/// the music.
		/// </summary>
		static bool AudioBegin = false;
		
		/// <summary>
		/// Current background volume, shared between the fade steps and StartBG.
		/// </summary>
		float audioVolume = 1.0f;
		/// <summary>
		/// A value of 0 fades in towards 0.7 and anything else fades out; StopBG sets 1.
		/// </summary>
		int fadeInOut = 0;

		protected override void Awake()
		{
			if(instance == null) {
				if(!AudioBegin)
				{
					// Muted music is not started, but AudioBegin is still set, so Awake will not
					// start it later in the run.
					if(!GameData.MUTE_MUSIC)
						sourceBg.Play();
					
					AudioBegin = true;
				}
				
				instance = this;
			}
		}

		public void StopSound() {
			// Stops at once with no fade; the string name matches how FadeAudio is started, which
			// StopCoroutine needs in order to find it.
			StopCoroutine("FadeAudio");
			sourceBg.Stop();
			sourceBg.mute = true;
		}

		void OnShowPuzzle() {
			StopBG();
		}
		
		public void PlayTileSelection(int wordLen) {
			PlayGenericTileSelection(wordLen);
		}

		public void PlayGenericTileSelection(int len) {
			if(!GameData.MUTE_SFX && genericTileSelectSounds.Length > 0) {
				// Picks by word length clamped to the clip count: with 5 clips, a length of 8
				// plays clip 4 and a length of 0 plays clip 0.
				if(len > genericTileSelectSounds.Length)len = genericTileSelectSounds.Length;
				if(len < 1)len = 1;
				source.PlayOneShot(genericTileSelectSounds[len-1]);
			}
		}
		
		public void PlayGenericError() {
			if(!GameData.MUTE_SFX && genericErrorSounds.Length > 0) {
				source.PlayOneShot(genericErrorSounds[UnityEngine.Random.Range(0, genericErrorSounds.Length)]);
			}
		}

		public void PlaySameWord() {
			if(!GameData.MUTE_SFX && genericSameWord.Length > 0) {
				source.PlayOneShot(genericSameWord[UnityEngine.Random.Range(0, genericSameWord.Length)]);
			}
		}

		public void PlayClueRevealed() {
			// Also silent while GameData.GAME_BLOCKED is set, as during the level overlays.
			if(!GameData.MUTE_SFX && genericClueRevealed.Length > 0 && !GameData.GAME_BLOCKED) {
				source.PlayOneShot(genericClueRevealed[UnityEngine.Random.Range(0, genericClueRevealed.Length)]);
			}
		}
		
		public void PlayWordFound() {
			if(!GameData.MUTE_SFX && genericWordFoundSounds.Length > 0) {
				source.PlayOneShot(genericWordFoundSounds[UnityEngine.Random.Range(0, genericWordFoundSounds.Length)]);
			}
		}

		public void PlayNotAWord() {
			if(!GameData.MUTE_SFX && genericNotaWord.Length > 0) {
				source.PlayOneShot(genericNotaWord[UnityEngine.Random.Range(0, genericNotaWord.Length)]);
			}
		}
		
		public void PlayGenericGuilty() {
		}
		
		public void PlayShowDetective () {
			if(!GameData.MUTE_SFX && detectiveRevealSounds.Length > 0) {
				source.PlayOneShot(detectiveRevealSounds[UnityEngine.Random.Range(0, detectiveRevealSounds.Length)]);
			}
		}
		
		public void PlayDetectiveTargetWord(DetectiveType detectiveType = DetectiveType.GENTLEMAN) {
			if(!GameData.MUTE_SFX && genericWordFoundSounds.Length > 0) {
				source.PlayOneShot(genericWordFoundSounds[UnityEngine.Random.Range(0, genericWordFoundSounds.Length)]);
			}
		}
	
		public void PlayButton() {
			if(!GameData.MUTE_SFX)
				source.PlayOneShot(buttonSelectSound);
		}

		public void PlayBubble() {
			if(!GameData.MUTE_SFX)
				source.PlayOneShot(tutorialBubbleSound);
		}
	
		public void PlayFillMeter() {
			// Uses its own source and is not restarted while still playing, so calling it every
			// frame keeps one continuous sound going.
			if(!GameData.MUTE_SFX && !GameData.GAME_BLOCKED && !clueFillSource.isPlaying) {
				clueFillSource.Play();
			}
		}
	
		public void PlayFillMeterBonus() {
			if(!GameData.MUTE_SFX && !GameData.GAME_BLOCKED && !clueFillBonusSource.isPlaying) {
				clueFillBonusSource.Play();
			}
		}

		public void PlayEarnedClue() {
			if(!GameData.MUTE_SFX)
				source.PlayOneShot(earnedClue);
		}
	
	public void PlayRatingPopupIn() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(popupRatingIn);
	}
	
	public void PlayRatingPopupOut() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(popupRatingOut);
	}
	
	/// <summary>
	/// The clip plays 0.4 seconds later; index must be below starEarned.Length, or nothing is
	/// scheduled.
	/// </summary>
	public void PlayStarEarned(int index = 0) {
		if(!GameData.MUTE_SFX && starEarned.Length > index) {
			GameRoot.DelayAndCall(0.4f, () => {
				source.PlayOneShot(starEarned[index]);
			});
		}
	}
	
	public void PlayDiamondEarned(int index = 0) {
		if(!GameData.MUTE_SFX && starEarned.Length > index) {
			GameRoot.DelayAndCall(0.4f, () => {
				source.PlayOneShot(starEarned[index]);
			});
		}
	}
	
	public void PlayBookPurchased() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(bookPurchased);
	}
	
	public void PlayFlyOff() {
		if(!GameData.MUTE_SFX && flyOffSound.Length > 0) {
			source.PlayOneShot(flyOffSound[UnityEngine.Random.Range(0, flyOffSound.Length)]);
		}
	}
	
	public void PlayPuzzleSolvedCheer() {
		if(!GameData.MUTE_SFX && puzzleSolvedCheer.Length > 0) {
			source.PlayOneShot(puzzleSolvedCheer[UnityEngine.Random.Range(0, puzzleSolvedCheer.Length)]);
		}
	}
	
	public void PlayEndLevelDetective() {
		// Plays the clip chosen by PuzzleOverlay.ShowEndLevel; it stays null until the first end
		// overlay.
		if(!GameData.MUTE_SFX && detectiveMessageClip != null) {
			source.PlayOneShot(detectiveMessageClip);
		}
	}
	
	/// <summary>
	/// Needs at least one clip in puzzleSolved, which plays together with a random cheer.
	/// </summary>
	public void PlayPuzzleSolved(){
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(puzzleSolved[0]);
		if(!GameData.MUTE_SFX && puzzleSolvedCheer.Length > 0) {
			source.PlayOneShot(puzzleSolvedCheer[UnityEngine.Random.Range(0, puzzleSolvedCheer.Length)]);
		}
	}
	
	public void PlayEndLevel() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(endLevel);
	}
	
	public void PlayClueUsed() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(clueUsed);
	}
	
	public void PlayPopupUp() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(popupIn);
	}
	
	public void PlayPackComplete() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(completedPack);
	}
	
	public void UnlockPack() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(unlockPack);
	}
	
	public void BuyPack() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(buyPack);
	}
	
	public void ClueTileUp() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(clueTileUp);
	}

	public void ClueTileDown() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(clueTileDown);
	}

	/// <summary>
	/// Cancels a running fade and restarts the music at full volume, unless music is muted.
	/// </summary>
	public void StartBG() {
		StopCoroutine("FadeAudio");
		if(!GameData.MUTE_MUSIC) {
			audioVolume = 1.0f;
			sourceBg.volume = audioVolume;
			sourceBg.mute = false;
			sourceBg.Play();
		}
	}
	
	public void PlayOpenEyes() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(openEyes);
	}
	
	public void PlayMainMenuIconPop() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(mainMenuIconPop);
	}

	public void PlayMainMenuShow() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(mainMenuShow);
	}

	public void PlayMainMenuHide() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(mainMenuCollapse);
	}

	public void PlayMenuScrollSideways() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(menuScrollSideways);
	}

	public void PlayStartLevelShow() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(startLevelOverlayShow);
	}

	public void PlayStartLevelHide() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(startLevelOverlayHide);
	}

	public void PlayStartLevelGitter() {
		if(!GameData.MUTE_SFX)
			source.PlayOneShot(startLevelOverlayGlitter);
	}
	
	public void StopBG() {
		// Muted music stops at once. Otherwise the fade restarts from full volume and stops the
		// source when the volume reaches 0.1.
		if(GameData.MUTE_MUSIC) {
			sourceBg.mute = true;
			sourceBg.Stop();
		} else {
			StopCoroutine("FadeAudio");
			fadeInOut = 1;
			audioVolume = 1.0f;
			StartCoroutine("FadeAudio");
		}
	}

	void FadeOutBG() {
		// Scaled by frame time, so the volume drops by about 0.25 per second; going from 1.0 to
		// 0.1 takes roughly 3.6 seconds.
		audioVolume -= 0.25f*Time.deltaTime;
		sourceBg.volume = audioVolume;
	}
	
	void FadeInBG() {
		audioVolume += 0.25f*Time.deltaTime;
		if(audioVolume > 1.0f) {
			audioVolume = 1.0f;
		}
		sourceBg.volume = audioVolume;
		sourceBg.mute = false;
	}

	/// <summary>
	/// Steps the volume once per wait until it crosses 0.7 going up or 0.1 going down; the fade-out
	/// stops and mutes the source as soon as it reaches 0.1.
	/// </summary>
	IEnumerator FadeAudio() {
		if(fadeInOut == 0) {
			while(audioVolume < 0.7f) {
				FadeInBG();
				yield return new WaitForSeconds(0.1f*Time.deltaTime);
			}
		} else {
			while(audioVolume > 0.1f) {
				FadeOutBG();
				if(audioVolume <= 0.1f) {
					sourceBg.Stop();
					sourceBg.mute = true;
				}
				yield return new WaitForSeconds(0.1f*Time.deltaTime);
			}
		}
	}

	/// <summary>
	/// Any type other than GENTLEMAN and OLD_WOMEN is treated as DIGITAL before being converted to
	/// its enum value.
	/// </summary>
	int DetectiveIndex(DetectiveType detectiveType) {
	if(detectiveType != DetectiveType.GENTLEMAN && detectiveType != DetectiveType.OLD_WOMEN)
		detectiveType = DetectiveType.DIGITAL;

	return (int)detectiveType;
	}

	/// <summary>
	/// Music is stopped, not only muted, so unmuting it later also needs a Play call such as
	/// StartBG.
	/// </summary>
	public void CheckMute() {
		sourceBg.mute = GameData.MUTE_MUSIC;
		clueFillSource.mute = GameData.MUTE_SFX;
		source.mute = GameData.MUTE_SFX;
		clueFillBonusSource.mute = GameData.MUTE_SFX;
		if(sourceBg.mute) {
			sourceBg.Stop();
		}
	}
}
}
