/*
 * Drives the level-selection menu: it shows and hides the menu view in response to dispatcher
 * events, builds one grid item per level of the current pack, and turns a level tap into a load
 * command. Most show and hide handlers set the static GameData.GAME_BLOCKED flag. ShowMainMenu
 * runs when the menu opens from the game or from the pack menu; it rebuilds the grid through
 * BuildMenu and clears the flag again. BuildMenu sizes the scroll container, then refreshes the
 * view after 0.1 seconds on a coroutine owned by this mediator. Every listener added in OnRegister
 * is removed in OnRemove.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using System.Collections;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;

namespace obnorix.gamescene{
    public class LevelMenuMediator : EventMediator
    {
        /// <summary>
        /// Set when a level tap is accepted and cleared one second later, so repeated taps inside
        /// that window send only one load.
        /// </summary>
        private bool levelSelected = false;

        [Inject]
        public LevelMenuView view {get;set;}
        [Inject]
        public PuzzleData puzzleData {get;set;}
        [Inject]
        public GameData gameData {get; set;}
        [Inject]
        public GridData gridData {get; set;}

        
        
        public LevelMenuMediator(){

        }
        /// <summary>
        /// Any listener added here needs a matching RemoveListener in OnRemove. The view starts
        /// inactive until a show event arrives.
        /// </summary>
        public override void OnRegister(){

            Debug.Log ("Creating Level Menu Mediator");

             dispatcher.AddListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_GAME, HandleShowBackToLevelMenu);
             dispatcher.AddListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_PACK_MENU, HandleShowLevelMenu);
             dispatcher.AddListener(TransitionEvents.HIDE_LEVEL_MENU_TO_GAME, HandleShowGame);
             dispatcher.AddListener(TransitionEvents.HIDE_LEVEL_MENU_TO_PACK_MENU, HandleShowPack);
             dispatcher.AddListener(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME, HandleShowMainMenu);
             dispatcher.AddListener(TransitionEvents.ANIMATE_GRID_IN, HandleHideLevelMenu);
             dispatcher.AddListener(TransitionEvents.HIDE_LEVEL_MENU, HandleResetLevelMenu);
             dispatcher.AddListener(InputEvents.HANDLE_OS_BACK, HandleGoBack);
             dispatcher.AddListener(GameEvents.OPEN_NEW_PACK, HandleHideLevelButton);

             view.sigSelectLevel.AddListener(HandleSelectLevel);
             view.backButton.sigPressed.AddListener(HandleGoBack);
             view.viewGameObject.SetActive(false);

        }

        /// <summary>
        /// Locked levels are ignored unless PuzzleData.UNLOCK_ALL is set. The LoadPackVO carries
        /// the pack number, that pack's id from packIDs, and the tapped index.
        /// </summary>
        void HandleSelectLevel(int levelIndex){

            if (!PuzzleData.UNLOCK_ALL)
            {
                if (puzzleData.IsLevelLocked(puzzleData.packNumber, levelIndex)) return;
            }
            
            if(levelSelected) return;
            
            levelSelected = true;
            LoadPackVO vo = new LoadPackVO (puzzleData.packNumber, puzzleData.gamePuzzleData.packIDs[puzzleData.packNumber], levelIndex);
            dispatcher.Dispatch (CommandEvents.LOAD_LEVEL_ANIMATED_COMMAND, vo);
            dispatcher.Dispatch(TransitionEvents.SHOW_START_PUZZLE_OVERLAY);
            SoundsManagerView.Instance.PlayButton();
            SoundsManagerView.Instance.StopBG();
            
            // Re-opens selection after one second: a second tap at 0.5 s is dropped, while one at
            // 1.2 s is accepted.
            GameRoot.DelayAndCall(1f, () => {
                levelSelected = false;
            });
        }

        /// <summary>
        /// Coming back from a game turns the top bar and back button on again, then rebuilds the
        /// grid through ShowMainMenu, which ends by clearing GAME_BLOCKED.
        /// </summary>
        void HandleShowBackToLevelMenu(){

            GameData.GAME_BLOCKED = true;
            view.viewGameObject.SetActive(true);

            view.transitions.AnimateShowLevelMenuFromGame();
            view.menuTop.SetActive(true);
            view.backButton.gameObject.SetActive(true);
            ShowMainMenu();
        }

        /// <summary>
        /// Only clears the title and hides the back button; the view's active state is left
        /// unchanged.
        /// </summary>
        void HandleShowMainMenu(){
            view.packTitle.text = string.Empty;
            view.backButton.gameObject.SetActive(false);

        }
        /// <summary>
        /// The view is made active so the hide animation can play; this method leaves GAME_BLOCKED
        /// set.
        /// </summary>
        void HandleShowGame(){

            GameData.GAME_BLOCKED = true;
            view.viewGameObject.SetActive(true);
            view.menuTop.SetActive(false);
            view.transitions.AnimateHideLevelMenuToGame();


        }
        void HandleShowPack(){

            GameData.GAME_BLOCKED = true;
            view.viewGameObject.SetActive(true);
            view.menuTop.SetActive(false);
            view.transitions.AnimateHideLevelMenuToPackMenu();
            

        }
        /// <summary>
        /// Clears the game screen before the grid is rebuilt, so the menu opens over an empty
        /// board.
        /// </summary>
        void HandleShowLevelMenu(){

            GameData.GAME_BLOCKED = true;
            view.viewGameObject.SetActive(true);

            view.backButton.gameObject.SetActive(true);
            view.transitions.AnimateShowLevelMenuFromPackMenu();
            
            dispatcher.Dispatch(GameEvents.CLEAR_GAME_SCREEN);
            ShowMainMenu();
        }
        private void ShowMainMenu()
        {
            // Stops a DelayAndRefresh still pending from an earlier BuildMenu, so two refreshes
            // cannot overlap.
            this.StopAllCoroutines();
        
            dispatcher.Dispatch(TutorialEvents.KILL_TUTORIAL);
            // When no pack is loaded, the title keeps whatever text it already had.
            if (puzzleData.pack != null)
            {
                view.packTitle.text = puzzleData.gamePuzzleData.packTitles[puzzleData.GetPackId()].ToUpper();
            }
          
            // Held true while the grid is built and a word hunt is ended, then cleared at the end,
            // which lets HandleGoBack act once the menu is up.
            GameData.GAME_BLOCKED = true;
            BuildMenu();
            if (gameData.gameMode == GameMode.GAME_MODE_WORD_HUNT) {
                dispatcher.Dispatch(GameEvents.END_WORD_HUNT);
            }
          
            GameData.GAME_BLOCKED = false;
        }

        void HandleHideLevelButton(){

            view.backButton.gameObject.SetActive(false);

        }

        void HandleResetLevelMenu () {
            view.viewGameObject.SetActive(false);
            view.backButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Runs when the grid animates in and hides the whole view, including the title, the top
        /// bar and the back button.
        /// </summary>
        void HandleHideLevelMenu(){
            view.packTitle.text = string.Empty;
            view.menuTop.SetActive(false);
            view.viewGameObject.SetActive(false);
            view.backButton.gameObject.SetActive(false);
        }

        /// <summary>
        /// Shared by the OS back event and the back button. It does nothing while blocked, during a
        /// menu transition, when the view is inactive, or when the view's local x is not exactly 0.
        /// Setting lastLoadedLevel to -1 makes the next RefreshMenu receive -1.
        /// </summary>
        void HandleGoBack(){

            if (GameData.GAME_BLOCKED || MenuTransitions.TRANSITIONING) return;

            if(view.viewGameObject.gameObject.activeSelf){
                
                if (view.viewGameObject.transform.localPosition.x == 0)
                {
                    GameData.GAME_BLOCKED = true;
                    gameData.lastLoadedLevel = -1;
                   
                    view.viewGameObject.SetActive(true);
                    view.packTitle.text = string.Empty;
                    view.backButton.gameObject.SetActive(false);
                    view.transitions.AnimateHideLevelMenuToPackMenu();
                    dispatcher.Dispatch(TransitionEvents.SHOW_PACK_MENU_FROM_LEVEL_MENU);
                    
                }
            }
        }
        /// <summary>
        /// Static level data comes from pack.levels[i] and progress comes from packState.levels[i].
        /// packState.levels therefore needs at least as many entries as pack.levels.
        /// </summary>
        public void BuildMenu(){
            gridData.clueTiles.Clear();
            view.Clear ();
            int completedRowsCount = 0;
            for (int i = 0; i < puzzleData.pack.levels.Count; i++){
              GameObject item = view.AddLevelItem ();
                LevelMenuGridItemView gridItem = item.GetComponent<LevelMenuGridItemView>();
                LevelPuzzleData levelData = puzzleData.pack.levels[i];
              LevelGridItemVO vo = new LevelGridItemVO();
                vo.grid = levelData.grid;
                vo.columns = levelData.columns;
                vo.rows = levelData.rows;
                vo.clues = puzzleData.packState.levels[i].clues;
                vo.dataIndex = i;
                vo.starsCnt = puzzleData.GetStarsCount(i);
                vo.locked = puzzleData.IsLevelLocked(puzzleData.packNumber, i);
                // A level earns a diamond once its found extra words reach the required count. For
                // example, 3 found of 3 gives true, and a level with no extra words always gives
                // true.
                vo.diamond = (puzzleData.GetExtraWordsFound(i) >= puzzleData.pack.levels[i].extraWordsToFind.Count);
                vo.wordsFound = puzzleData.packState.levels[i].wordsFound.Count;
                vo.totalWords = puzzleData.pack.levels[i].extraWordsToFind.Count;
                vo.completed = puzzleData.IsLevelCompleted(puzzleData.packNumber, i);
       
                // The detective type is capped at 2, so a value of 4 becomes 2.
                vo.detectiveIndex = (int)puzzleData.pack.detectiveType;
                if (vo.detectiveIndex > 2) {
                    vo.detectiveIndex = 2;
                }

                // Counts completed levels; this total is passed on to view.RefreshMenu.
                if(vo.completed){
                    completedRowsCount++;
                }

                
                gridItem.BuildGridItem(view, vo);
            };
            RectTransform rect = view.menuContainer.GetComponent<RectTransform>();
            Vector2 size = rect.sizeDelta;
           

                // Container height is (levels − 5) × row height: 278 on iPhones with a diagonal
                // over 6.5 inches, and 272 otherwise. For example, 20 levels gives 15 × 272 =
                // 4080, and exactly 5 levels gives 0.
                if ((RuntimePlatform)Application.platform == RuntimePlatform.IPhonePlayer && Utils.DeviceDiagonalSizeInInches() > 6.5f)
                {

                    size.y = (puzzleData.pack.levels.Count - 5) * 278f;

                }
                else
                {
                    size.y = (puzzleData.pack.levels.Count - 5) * 272f;
                }

                rect.sizeDelta = size;

          
            view.viewGameObject.SetActive(true);
            // The refresh runs 0.1 s later on this mediator; a later ShowMainMenu cancels it with
            // StopAllCoroutines.
            this.StartCoroutine(DelayAndRefresh(completedRowsCount));
        }

        private IEnumerator DelayAndRefresh(int completedRowsCount)
        {
            yield return new WaitForSeconds(0.1f);
            RefreshMenu(completedRowsCount);
        }

        void RefreshMenu(int completedRowsCount){
            // Passes the item count, the completed count and lastLoadedLevel, which is -1 after
            // back navigation.
            view.RefreshMenu(view.items.Count, completedRowsCount, gameData.lastLoadedLevel);
        }

         public override void OnRemove(){
            Debug.Log ("Level Menu Mediator OnRemove");

             dispatcher.RemoveListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_GAME, HandleShowBackToLevelMenu);
             dispatcher.RemoveListener(TransitionEvents.SHOW_LEVEL_MENU_FROM_PACK_MENU, HandleShowLevelMenu);
             dispatcher.RemoveListener(TransitionEvents.HIDE_LEVEL_MENU_TO_GAME, HandleShowGame);
             dispatcher.RemoveListener(TransitionEvents.HIDE_LEVEL_MENU_TO_PACK_MENU, HandleShowPack);
             dispatcher.RemoveListener(TransitionEvents.SHOW_MAIN_MENU_FROM_GAME, HandleShowMainMenu);
             dispatcher.RemoveListener(TransitionEvents.ANIMATE_GRID_IN, HandleHideLevelMenu);
             dispatcher.RemoveListener(TransitionEvents.HIDE_LEVEL_MENU, HandleResetLevelMenu);
             dispatcher.RemoveListener(InputEvents.HANDLE_OS_BACK, HandleGoBack);
             dispatcher.RemoveListener(GameEvents.OPEN_NEW_PACK, HandleHideLevelButton);


             view.sigSelectLevel.RemoveListener(HandleSelectLevel);
             view.backButton.sigPressed.RemoveListener(HandleGoBack);
         }
    }
}
