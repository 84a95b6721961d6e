/*
 * Shows a message-of-the-day image popup. Update asks for a message whenever none is held and
 * GameData.MOTD_SESSION seconds have passed since GameData.SESSION_TIME. A loaded message arrives
 * through SHOW_LOADED_MOTD and is only stored. CHECK_MOTD_DISPLAY_CONDITION then decides from
 * puzzle progress whether to start DownloadImg, which fetches the image and opens the popup. The
 * action and close buttons hide the popup, track the outcome with tapped set to 1 or 0, and drop
 * the message, which lets Update request a new one.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;

using System.Collections;
using System.Collections.Generic;
using strange.extensions.mediation.impl;
using strange.extensions.dispatcher.eventdispatcher.api;
using Firebase.Analytics;

namespace obnorix.gamescene {
    public class MOTDMediator : EventMediator {

        [Inject]
        public MOTDView view { get; set; }
        [Inject]
        public PuzzleData puzzleData { get; set; }
        [Inject]
        public MultiplayerData multiplayerData { get; set; }
        [Inject]
        public GameData gameData { get; set; }

        /// <summary>
        /// Null means no message is pending, which is also the condition under which Update
        /// requests another.
        /// </summary>
        private MOTD motd;
        private static Dictionary<string, int> em;
        /// <summary>
        /// One-shot flags held per mediator instance, so each of these triggers starts a download
        /// at most once for that instance.
        /// </summary>
        private bool firstPuzzle = true;
        private bool firstPack = true;
        public MOTDMediator() { }

        public override void OnRegister() {

            Debug.Log ("Creating MOTD Mediator");

            dispatcher.AddListener (GameEvents.SHOW_LOADED_MOTD, HandleLoadedMOTD);
            dispatcher.AddListener (GameEvents.CHECK_MOTD_DISPLAY_CONDITION, HandleShowMOTD);
            dispatcher.AddListener (GameEvents.TEST_MOTD, HandleShowMOTDTest);

            view.actionButton.sigPressed.AddListener (HandleMOTDAction);
            view.backButton.sigPressed.AddListener (HandleCloseMOTD);

        }
        
        private void HandleTestMOTD(){
            GameRoot.DelayAndCall(2f,()=>{
                if(this.motd != null){
                    this.StartCoroutine("DownloadImg");
                }
            });
        }

        /// <summary>
        /// Before pack 0 is completed, the message shows only at MOTD_PUZZLE_POSITION, whose book
        /// and puzzle numbers count from 1. For example, book 1 and puzzle 3 match packNumber 0 and
        /// levelNumber 2. After that, the first-puzzle trigger wins; the first-book trigger fires
        /// only on a pack's last level, for example level 9 of 10.
        /// </summary>
        private void HandleShowMOTD () {

            if (motd != null) {
                if (!puzzleData.IsPackCompleted(0)) {

                    if ((MOTDService.MOTD_PUZZLE_POSITION != null)) {
                        if ((puzzleData.packNumber == MOTDService.MOTD_PUZZLE_POSITION.book - 1) && (puzzleData.levelNumber == MOTDService.MOTD_PUZZLE_POSITION.puzzle - 1)) {
                            
                            // The coroutine is started by its name string, so that string must
                            // match the method name DownloadImg.
                            this.StartCoroutine("DownloadImg");
                        }
                    }
                } else {

                    if (MOTDService.MOTD_ON_FIRST_PUZZLE_COMPLETE && firstPuzzle){
                        firstPuzzle = false;
                         this.StartCoroutine("DownloadImg");
                    }else if (MOTDService.MOTD_ON_FIRST_BOOK_COMPLETE && firstPack &&  ( puzzleData.levelNumber == (puzzleData.pack.levels.Count-1) )){
                        firstPack = false;
                        this.StartCoroutine("DownloadImg");
                    }

                }
            }
        }

        /// <summary>
        /// Replaces any stored message with a new MOTD that has only an image URL set, then
        /// downloads that image at once.
        /// </summary>
        private void HandleShowMOTDTest(){
            motd = new MOTD();
            motd.imageUrl = "https://images.sample-host.example/motd-test-image=s1600";
            this.StartCoroutine("DownloadImg");

        }

        /// <summary>
        /// Overwrites any earlier message without displaying it; display waits for
        /// CHECK_MOTD_DISPLAY_CONDITION.
        /// </summary>
        private void HandleLoadedMOTD(IEvent evt) {

            motd = (MOTD) evt.data;

        }

        /// <summary>
        /// Only the "CHALLENGE" action navigates: it hides the level and pack menus and opens the
        /// multiplayer setup screen. Other actions just hide the popup before tracking.
        /// </summary>
        private void HandleMOTDAction() {


            if (motd != null) {
                view.viewObjectContainer.SetActive(false);
                switch (motd.clickAction) {

                case "CHALLENGE":

                    dispatcher.Dispatch (TransitionEvents.HIDE_LEVEL_MENU);
                    dispatcher.Dispatch (TransitionEvents.HIDE_PACK_MENU);
                    dispatcher.Dispatch (GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN);

                    break;
                }
                DispatchMOTDEvent(1);
                motd = null;   
            }
        }

        private void HandleCloseMOTD() {

            // Tracks a dismissal with tapped = 0, then clears the message so Update can request
            // the next one.
            DispatchMOTDEvent(0);
            motd = null;
            view.viewObjectContainer.SetActive(false);
        }

        /// <summary>
        /// Needs motd to be set when it starts. On a download error nothing is shown, the texture
        /// is released and motd is kept.
        /// </summary>
        private IEnumerator DownloadImg() {
            // Starts as a 1×1 texture; LoadImageIntoTexture replaces its size and contents with
            // the downloaded image.
            Texture2D texture = new Texture2D (1, 1);
            WWW www = new WWW (motd.imageUrl);
            yield return www;
            if (www.error == null) {
                
                www.LoadImageIntoTexture(texture);

                // The view is resized to the image's pixel dimensions before the sprite is
                // assigned.
                view.ResizeImage(texture.width, texture.height);

                // The sprite covers the whole texture, with its pivot at the centre.
                Sprite image = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f,0.5f));

                view.motd.sprite = image;

                view.viewObjectContainer.SetActive(true);
            } else {
                Destroy(texture);
            }
        }

        /// <summary>
        /// Sends nothing when no pack is loaded. The book and puzzle indexes are sent counting from
        /// 1, so packNumber 0 is sent as 1.
        /// </summary>
        public void DispatchMOTDEvent(int tapped) {
            if (puzzleData.pack != null)
            {

                TrackEventDictionaryVO vo = new TrackEventDictionaryVO();
                vo.event_name = GameTrackEvents.EVENT_MOTD_SHOWN;
                vo.event_params = new Parameter[]{
                    new Parameter (GameTrackEvents.PARAMETER_BOOK_ID, puzzleData.GetPackIdForAnalytics(puzzleData.packNumber)),
                    new Parameter (GameTrackEvents.PARAMETER_BOOK_INDEX, puzzleData.packNumber+1),
                    new Parameter (GameTrackEvents.PARAMETER_PUZZLE_ID, puzzleData.GetLevelId(puzzleData.packNumber, puzzleData.levelNumber)),
                    new Parameter (GameTrackEvents.PARAMETER_PUZZLE_HASH, puzzleData.GetPuzzleHash(puzzleData.packNumber, puzzleData.levelNumber)),
                    new Parameter (GameTrackEvents.PARAMETER_PUZZLE_INDEX, puzzleData.levelNumber+1),
                    new Parameter(GameTrackEvents.PARAMETER_MOTD_GROUP,MOTDService.MOTD_GROUP),
                    new Parameter(GameTrackEvents.PARAMETER_MOTD_TAPPED,tapped)
                };

                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY,vo);
              
            }
        }


        public override void OnRemove() {

            dispatcher.RemoveListener (GameEvents.SHOW_LOADED_MOTD, HandleLoadedMOTD);
            dispatcher.RemoveListener (GameEvents.CHECK_MOTD_DISPLAY_CONDITION, HandleShowMOTD);
            dispatcher.RemoveListener (GameEvents.TEST_MOTD, HandleShowMOTDTest);

            view.actionButton.sigPressed.RemoveListener(HandleMOTDAction);
            view.backButton.sigPressed.RemoveListener (HandleCloseMOTD);
           
            Debug.Log ("MOTD Mediator OnRemove");
        }

        /// <summary>
        /// Runs every frame. For example, with SESSION_TIME at 100 and MOTD_SESSION at 300, a load
        /// is dispatched once Time.time reaches 400 with no message held. Resetting SESSION_TIME
        /// then delays the next request by a full interval. While a message is held the interval
        /// keeps elapsing, so a request may follow on the first frame after the message is cleared.
        /// </summary>
        private void Update () {

            if (Time.time - GameData.SESSION_TIME >= GameData.MOTD_SESSION && motd == null) {
                dispatcher.Dispatch (CommandEvents.LOAD_MOTD_COMMAND);
                GameData.SESSION_TIME = Time.time;
            }

        }

    }
}
