/*
 * Runs the pack library menu. It builds one item per visible pack that has a cover sprite, keeps
 * lock, purchase and progress state current, and animates the menu in from the main or level menu
 * and out again. Most entry points set the global GameData.GAME_BLOCKED flag, and DelayAndRefresh
 * clears it 0.1 s after a rebuild, so back presses are ignored while the menu settles. Selecting
 * or jumping into a pack dispatches a LoadPackVO to a command, and the select command's DONE event
 * returns to HandleShowPack. GetPackItemVO assembles the item data for each pack from puzzleData.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using SerializedData;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using strange.extensions.command.api;
using strange.extensions.command.impl;
using strange.extensions.context.api;
using strange.extensions.context.impl;
using strange.extensions.injector.api;
using UnityEngine;
using obnorix.common;

namespace obnorix.gamescene
{
	public class PackMenuMediator : EventMediator 
	{
		
		public PackMenuMediator ()	{
		}

		[Inject]
		public PackMenuView view { get; set;}

		[Inject]
		public PuzzleData puzzleData { get; set; }

		[Inject]
		public GameData gameData { get; set;}

		/// <summary>
		/// Listeners pair with the removals in OnRemove. The view starts inactive until a show
		/// event arrives.
		/// </summary>
		public override void OnRegister()
		{
			Debug.Log ("Creating Pack Menu Mediator");
			dispatcher.AddListener(TransitionEvents.SHOW_PACK_MENU_FROM_LEVEL_MENU, HandleShowBackPackMenu);
			dispatcher.AddListener(TransitionEvents.SHOW_PACK_MENU_FROM_MAIN_MENU, HandleShowPackMenu);
			dispatcher.AddListener(TransitionEvents.JUMP_TO_FIRST_PUZZLE_FROM_MAIN_MENU, HandleJumpToGame);
			dispatcher.AddListener(TransitionEvents.JUMP_TO_DAILY_PUZZLE_FROM_MAIN_MENU, HandleJumpToDailyPuzzle);
			dispatcher.AddListener(TransitionEvents.HIDE_PACK_MENU_TO_LEVEL_MENU, HandleShowLevelMenu);
			dispatcher.AddListener(TransitionEvents.HIDE_PACK_MENU_TO_MAIN_MENU, HandleShowMainMenu);
			dispatcher.AddListener(TransitionEvents.HIDE_PACK_MENU, HandleResetPackMenu);
			dispatcher.AddListener(GameEvents.OPEN_NEW_PACK, HandleOpenNewPack);
			dispatcher.AddListener(GameEvents.PREBUILD_PACK_MENU, HandleBuildPack);
			dispatcher.AddListener(GameEvents.SHOW_PURCHASED_PACK, HandlePurchase);
			dispatcher.AddListener(CommandEvents.SELECT_PACK_COMMAND+EventCommand.DONE, HandleShowPack);
			dispatcher.AddListener(InputEvents.HANDLE_OS_BACK, HandleGoBack);

			view.sigSelectPack.AddListener ( HandleSelectPack );	
			view.backButton.sigPressed.AddListener(HandleGoBack);	
			view.sigRefresh.AddListener(RefreshMenu);
			view.viewGameObject.SetActive(false);
		}

		private void HandleResetPackMenu () {
			view.viewGameObject.SetActive(false);
			view.backButton.gameObject.SetActive(false);
		}

		/// <summary>
		/// evt.data is a pack ID string. The matching packIDs key is used directly as the index
		/// into view.packItems, and negative keys such as the daily puzzle's -1 are skipped. The
		/// first match gets fresh data, the unwrap animation and a confetti copy placed at its
		/// cover and destroyed after 3 s. With no match, nothing happens.
		/// </summary>
		private void HandlePurchase (IEvent evt) {
			string packID = (string)evt.data;
			foreach (int packIndex in puzzleData.gamePuzzleData.packIDs.Keys) {
				if ( packIndex >= 0 ) {
					string id = puzzleData.gamePuzzleData.packIDs[packIndex];
					if ( packID == id ) {
						PackMenuItemView item = view.packItems[packIndex];
						item.UpdateData(GetPackItemVO(packIndex));
						item.ShowUnwrap();
						ParticleSystem confetti = GameObject.Instantiate(view.confetti);
						confetti.transform.SetParent(this.transform, false);
						confetti.transform.position = item.bookCover.transform.position;
						confetti.gameObject.SetActive(true);
						GameObject.Destroy(confetti.gameObject, 3.0f);
						break;
					}
				}
			}
		
		}

		/// <summary>
		/// evt.data is the index of the pack just completed. The menu is shown and refreshed at
		/// once, but the rebuild that marks that pack completed and the next one unlocked waits 1.2
		/// s. GAME_BLOCKED stays set until DelayAndRefresh runs 0.1 s after that.
		/// </summary>
		private void HandleOpenNewPack (IEvent evt) {
			GameData.GAME_BLOCKED = true;
			int completedPackIndex = (int)evt.data;
			view.viewGameObject.SetActive(true);
			PackMenuItemView completedPackItem = view.packItems[completedPackIndex + 1];

			RefreshMenu();
			view.viewGameObject.SetActive(true);
			view.transitions.AnimateShowPackFromLevelMenu();
			view.menuTopTitle.text = "YOUR LIBRARY";
			view.backButton.gameObject.SetActive(true);
			view.menuTop.SetActive(true);

			GameRoot.DelayAndCall(1.2f, () => {
				BuildMenu(completedPackIndex);
				StartCoroutine("DelayAndRefresh");
			});
		}

		private void HandleBuildPack () {
			BuildMenu();
		}

		private void HandleShowPackMenu () {
			ShowMenu();
			GameData.GAME_BLOCKED = true;
			
			view.viewGameObject.SetActive(true);
			
			view.transitions.AnimateShowPackFromMainMenu();
			view.menuTopTitle.text = "YOUR LIBRARY";
			view.backButton.gameObject.SetActive(true);
			view.menuTop.SetActive(true);
		}

		/// <summary>
		/// Loads level 0 of the pack index carried in evt.data, bypassing pack selection.
		/// </summary>
		private void HandleJumpToGame (IEvent evt) {
			GameData.GAME_BLOCKED = true;
			int packIndex = (int)evt.data;
			LoadPackVO vo1 = new LoadPackVO(packIndex, puzzleData.gamePuzzleData.packIDs[packIndex], 0);
			dispatcher.Dispatch(CommandEvents.LOAD_FIRST_PUZZLE_COMMAND, vo1);
		}

		/// <summary>
		/// Daily puzzles sit under key -1 in packIDs, and evt.data supplies the level number.
		/// PLAYING_DAILY_PUZZLE is set before the load command is dispatched.
		/// </summary>
		private void HandleJumpToDailyPuzzle (IEvent evt) {
			GameData.GAME_BLOCKED = true;
			GameData.PLAYING_DAILY_PUZZLE = true;
			int levelNumber = (int)evt.data;
			LoadPackVO vo = new LoadPackVO(-1, puzzleData.gamePuzzleData.packIDs[-1], levelNumber);
			dispatcher.Dispatch(CommandEvents.LOAD_DAILY_PUZZLE_COMMAND, vo);
		}

		private void HandleShowBackPackMenu () {
			ShowMenu();
			GameData.GAME_BLOCKED = true;
			view.viewGameObject.SetActive(true);
			view.transitions.AnimateShowPackFromLevelMenu();
			view.menuTopTitle.text = "YOUR LIBRARY";
			view.backButton.gameObject.SetActive(true);
			dispatcher.Dispatch(GameEvents.CLEAR_GAME_SCREEN);
		}

		/// <summary>
		/// StopAllCoroutines cancels any earlier DelayAndRefresh, so input isn't unblocked
		/// mid-build. The menu is then rebuilt and refreshed, and after 0.1 s it is refreshed again
		/// and GAME_BLOCKED is cleared.
		/// </summary>
		private void ShowMenu () {
			StopAllCoroutines();
			dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
			GameData.GAME_BLOCKED = true;
			BuildMenu();
			RefreshMenu();
			StartCoroutine("DelayAndRefresh");
		}

		private void HandleShowLevelMenu () {
			GameData.GAME_BLOCKED = true;
			view.backButton.gameObject.SetActive(false);
			view.transitions.AnimateHidePackToLevelMenu();
		}

		/// <summary>
		/// Acts only when the menu is active and resting at local x 0. Otherwise the call does
		/// nothing, and SHOW_MAIN_MENU_FROM_PACK_MENU is not dispatched.
		/// </summary>
		private void HandleShowMainMenu () {
			if ( view.viewGameObject.activeSelf == true ) {
				if ( view.viewGameObject.transform.localPosition.x == 0 ) {
					GameData.GAME_BLOCKED = true;
					view.viewGameObject.SetActive(true);
					view.menuTop.SetActive(false);
					view.transitions.AnimateHidePackToMainMenu();
					dispatcher.Dispatch(TransitionEvents.SHOW_MAIN_MENU_FROM_PACK_MENU);
				}
			}
		}

		/// <summary>
		/// lastLoadedLevel is reset to -1 before the select command is dispatched, and
		/// HandleShowPack answers that command's DONE event.
		/// </summary>
		private void HandleSelectPack (int packIndex) {
			gameData.lastLoadedLevel = -1;
			LoadPackVO vo = new LoadPackVO(packIndex, puzzleData.gamePuzzleData.packIDs[packIndex], 0);
			dispatcher.Dispatch(CommandEvents.SELECT_PACK_COMMAND, vo);
		}

		private void HandleShowPack () {
			GameData.GAME_BLOCKED = true;
			view.viewGameObject.SetActive(true);
			Animator anim = view.GetComponent<Animator>();
			if ( anim.isInitialized ) {
				anim.SetTrigger("HideBack");
			}
		}

		/// <summary>
		/// Serves both the on-screen back button and the OS back key. Both are ignored while
		/// GAME_BLOCKED is set or a menu transition is running.
		/// </summary>
		private void HandleGoBack () {
			if ( GameData.GAME_BLOCKED || MenuTransitions.TRANSITIONING ) {
				return;
			}
			HandleShowMainMenu();
		}

		/// <summary>
		/// The first call, while there are no items, creates one for each visible pack index whose
		/// ID has a cover sprite, so a pack without art gets no item. Later calls update the
		/// existing items in place. When completed is given, it compares against list positions:
		/// completed 2 marks item 2 completed and item 3 unlocked.
		/// </summary>
		public void BuildMenu (int completed = -1) {
			// Covers are loaded once from Resources "bookAssets", keyed by sprite name, and looked
			// up by pack ID. Dictionary.Add throws if two sprites share a name.
			if ( puzzleData.bookCovers == null ) {
				puzzleData.bookCovers = new Dictionary<string, Sprite>();
				Sprite[] assets = Resources.LoadAll<Sprite>("bookAssets");
				for ( int i = 0; i < assets.Length; i++ ) {
					puzzleData.bookCovers.Add(assets[i].name, assets[i]);
				}
			}

			if ( view.packItems.Count == 0 ) {
				int maxPacks = puzzleData.GetVisiblePacks();
				for ( int i = 0; i < maxPacks; i++ ) {
					string packID = puzzleData.gamePuzzleData.packIDs[i];
					if ( puzzleData.bookCovers.ContainsKey(packID) ) {
						PackMenuItemView item = view.AddItem();
						item.SetData(view, GetPackItemVO(i));
					}
				}
			} else {
				for ( int i = 0; i < view.packItems.Count; i++ ) {
					PackMenuItemView item = view.packItems[i];
					int packIndex = item.packIndex;
					PackMenuItemVO data = GetPackItemVO(packIndex);
					if ( completed != -1 ) {
						if ( i == completed + 1 ) {
							data.showUnlock = true;
						} else if ( i == completed ) {
							data.showCompleted = true;
						}
					}
					item.SetData(view, data);
				}
			}

			// The container height follows the visible pack count as (n − 3.5) × 352 on every
			// platform. For example, 10 packs give 6.5 × 352 = 2288.
			RectTransform rt = view.menuContainer.GetComponent<RectTransform>();
			Vector2 newSize = rt.sizeDelta;
			int maxPacks2 = puzzleData.GetVisiblePacks();
			if ( Application.platform == RuntimePlatform.Android && Utils.DeviceDiagonalSizeInInches() > 6.5f ) {
				newSize.y = (maxPacks2 - 3.5f) * 352f;
			} else {
				newSize.y = (maxPacks2 - 3.5f) * 352f;
			}
			rt.sizeDelta = newSize;
		}

		/// <summary>
		/// Performs the second refresh and is the step in the menu flows that lifts GAME_BLOCKED.
		/// </summary>
		private IEnumerator DelayAndRefresh() {
			yield return new WaitForSeconds(0.1f);
			RefreshMenu();
			GameData.GAME_BLOCKED = false;
		}

		/// <summary>
		/// Also bound to view.sigRefresh. It passes the current item count and
		/// puzzleData.LastUnlockedPack() to the view.
		/// </summary>
		private void RefreshMenu () {
			view.RefreshMenu(view.packItems.Count, puzzleData.LastUnlockedPack());
		}

		/// <summary>
		/// Pack colours are stored as "r,g,b" floats, parsed with the invariant culture. Pack 0 is
		/// always unlocked and purchased, and any index below ShopService.FREE_PACKS counts as
		/// purchased.
		/// </summary>
		private PackMenuItemVO GetPackItemVO (int index) {
			PackMenuItemVO packVO;
			packVO = new PackMenuItemVO();
			string packID = puzzleData.gamePuzzleData.packIDs[index];
			packVO.index = index;
			packVO.description = puzzleData.gamePuzzleData.packDescriptions[packID];
			// Each packColors entry needs at least three comma-separated numbers. "0.2,0.5,1"
			// becomes Color(0.2, 0.5, 1, 1), and a missing part or an unparsable number throws.
			string[] packColorDefinition = puzzleData.gamePuzzleData.packColors[packID].Split(',');
			packVO.packColor = new Color(float.Parse(packColorDefinition[0], CultureInfo.InvariantCulture), float.Parse(packColorDefinition[1], CultureInfo.InvariantCulture), float.Parse(packColorDefinition[2], CultureInfo.InvariantCulture), 1.0f);
			packVO.title = puzzleData.gamePuzzleData.packTitles[packID];
			packVO.locked = (index == 0) ? false : puzzleData.IsPackLocked(index);
			packVO.totalLevels = puzzleData.gamePuzzleData.totalLevels[packID];
			packVO.solvedLevels = puzzleData.GetSolvedLevels(index);
			packVO.bookCover = puzzleData.bookCovers[packID];
			// Price and label are the same fixed values for every pack.
			packVO.price = 1.00f;
			packVO.priceString = "GET";
			packVO.showCompleted = puzzleData.IsPackCompleted(index);
			// A pack ID seen for the first time is written to gamePuzzleState.purchasedPacks as
			// false, so the lookup below always finds a key.
			if ( !puzzleData.gamePuzzleState.purchasedPacks.ContainsKey(packID) ) {
				puzzleData.gamePuzzleState.purchasedPacks.Add(packID, false);
			}
			packVO.purchased = (index == 0) ? true : puzzleData.gamePuzzleState.purchasedPacks[packID];
			if ( !packVO.purchased && index < ShopService.FREE_PACKS ) {
				packVO.purchased = true;
			}
			return packVO;
		}

		/// <summary>
		/// Removes exactly the listeners and signals added in OnRegister.
		/// </summary>
		public override void OnRemove() {
			Debug.Log("Pack Menu Mediator OnRemove");
			dispatcher.RemoveListener(TransitionEvents.SHOW_PACK_MENU_FROM_LEVEL_MENU, HandleShowBackPackMenu);
			dispatcher.RemoveListener(TransitionEvents.SHOW_PACK_MENU_FROM_MAIN_MENU, HandleShowPackMenu);
			dispatcher.RemoveListener(TransitionEvents.JUMP_TO_FIRST_PUZZLE_FROM_MAIN_MENU, HandleJumpToGame);
			dispatcher.RemoveListener(TransitionEvents.JUMP_TO_DAILY_PUZZLE_FROM_MAIN_MENU, HandleJumpToDailyPuzzle);
			dispatcher.RemoveListener(TransitionEvents.HIDE_PACK_MENU_TO_LEVEL_MENU, HandleShowLevelMenu);
			dispatcher.RemoveListener(TransitionEvents.HIDE_PACK_MENU_TO_MAIN_MENU, HandleShowMainMenu);
			dispatcher.RemoveListener(TransitionEvents.HIDE_PACK_MENU, HandleResetPackMenu);
			dispatcher.RemoveListener(GameEvents.OPEN_NEW_PACK, HandleOpenNewPack);
			dispatcher.RemoveListener(GameEvents.PREBUILD_PACK_MENU, HandleBuildPack);
			dispatcher.RemoveListener(GameEvents.SHOW_PURCHASED_PACK, HandlePurchase);
			dispatcher.RemoveListener(CommandEvents.SELECT_PACK_COMMAND+EventCommand.DONE, HandleShowPack);
			dispatcher.RemoveListener(InputEvents.HANDLE_OS_BACK, HandleGoBack);
			view.sigSelectPack.RemoveListener ( HandleSelectPack );	
			view.backButton.sigPressed.RemoveListener(HandleGoBack);	
			view.sigRefresh.RemoveListener(RefreshMenu);
		}
	}
}
