 /*
  * Runs the multiplayer round timer and relays outside input as signals. After StartTimer records
  * the start, Update counts down each frame and writes m:ss text. It starts a blink loop at 10
  * seconds, and at zero it stops the blink and dispatches sigMultiplayerTimerComplete once. Reset
  * stops counting and blinking without dispatching. String-argument methods turn online status
  * text and challenge links into sigOnlineStatusChange and sigLoadedMultiplayerData.
  */
 using strange.extensions.mediation.impl; using UnityEngine; using System.Collections; using UnityEngine.UI; using strange.extensions.signal.impl; using DG.Tweening;
using System.Collections.Generic;
using System;
using System.Text;

namespace obnorix.gamescene
{

    public class MultiplayerView : EventView
    {
        public static bool REQUEST_PUSH_NOTIFICATION = false;

        public Signal sigMultiplayerTimerComplete = new Signal();
        public Signal sigMultiplayerStartPlayerRound = new Signal();
        public Signal sigMultiplayerPlayAgain = new Signal();
        public Signal sigStartGame = new Signal();
        public Signal<bool> sigOnlineStatusChange = new Signal<bool>();
        public Signal<MultiplayerChallengeData> sigLoadedMultiplayerData = new Signal<MultiplayerChallengeData>();
       
        public Signal sigPlayChallenge = new Signal();

        public MultiplayerScreenView loadedGameScreen;
        public MultiplayerScreenView createGameScreen;
        public MultiplayerScreenView finalResultScreen;

        public Text multiplayer_timer;
        public Text playerOneScore;
        public Text playerTwoScore;

        public GameObject multiplayerContainer;
        public GameObject replayViewContainer;
        public GameObject packTitleContainer;
        public GameObject uiOverlayBG;
        public GameObject uiOverlayBG2;
        public GameObject growl;
        public Text growlPlayer1Score;
        public Text growlPlayer2Score;
        public Text growlPlayer1Words;
        public Text growlPlayer2Words;
        public ButtonView growlButton;
        public Animator timerBgAnimator;

        
        public GameObject preloaderContainer;
        public RectTransform preloaderBar;
        public Text preloaderMsg;


        public ButtonView backButton;

        private float timeStart;
        private float totalTime;
        public bool countTime;
        /// <summary>
        /// Round length in seconds, shared by every instance; init lowers it to 12 in debug builds.
        /// </summary>
        public static int GAME_TIME = 120;
        private bool blinking = false;

        internal void init() {
            this.name = "MultiplayerManager";
            if (Debug.isDebugBuild) {
                GAME_TIME = 12;
            }
        }

        public void Reset()
        {
            countTime = false;
            timerBgAnimator.SetTrigger("ShowDefault");
            blinking = false;
            // Stopping by name works because Update starts Blink by name.
            StopCoroutine("Blink");
            timerBgAnimator.speed = 1f;
		}

        public void StartTimer(int total)
        {
            timeStart = Time.time;
            totalTime = total;
            countTime = true;
        }

        public void StartPlayerRound()
        {
            SoundsManagerView.Instance.StopBG();
            sigStartGame.Dispatch();
        }

        public void PlayAgain()
        {
            sigMultiplayerPlayAgain.Dispatch();
        }

        IEnumerator Blink()
        {
            int cnt = 0;
            int state = 0;
            float delay = 2f;
            while (true)
            {
                yield return new WaitForSeconds(delay);
                // Speeds the timer blink up by 0.25 every 2 seconds until Reset or time-out, which
                // restore the speed.
                timerBgAnimator.speed += 0.25f;
            }
        }

        void Update()
        {
            if (countTime)
            {
                // Whole seconds left, rounded down: 0.3 s into a 120 s round gives 119.
                int cTime = Mathf.FloorToInt(totalTime - (Time.time - timeStart));


                // Update runs on every frame of the tenth second, so blinking keeps the blink from
                // starting again.
                if (cTime == 10 && !blinking)
                {
                    blinking = true;
                    timerBgAnimator.SetTrigger("ShowLoop");
                    StartCoroutine("Blink");
                }

                // Counting ends here, so the signal fires once per StartTimer. cTime is forced to
                // 0 so a late frame prints 0:00 rather than a negative value.
                if (cTime <= 0)
                {
                    timerBgAnimator.SetTrigger("ShowEnd");
                    blinking = false;
                    StopCoroutine("Blink");
                    timerBgAnimator.speed = 1f;
                    countTime = false;
                    sigMultiplayerTimerComplete.Dispatch();
                    cTime = 0;
                }


                // Exactly GAME_TIME, as when no time has passed, prints 2:00 for 120. Otherwise 75
                // gives 1:15, 65 gives 1:05, 30 gives 0:30 and 5 gives 0:05.
                if (cTime == GAME_TIME)
                {
                    int newtime = GAME_TIME / 60;
                    multiplayer_timer.text = newtime + ":" + (GAME_TIME % 60).ToString("00");
                    return;
                } else if (cTime > 59)
                {
                    int tt = cTime;
                    int secs = tt % 60;
                    int ma = tt / 60;
                    if (secs > 9)
                    {
                        multiplayer_timer.text = ma + ":" + secs; 
                    } else
                    {
                        multiplayer_timer.text = ma + ":0" + secs;
                    }
                    return;
                } else if (cTime > 9)
                {
                    multiplayer_timer.text = "0:" + cTime; 
                    return;
                }
                multiplayer_timer.text = "0:0" + cTime; 
            }
        }

        public void UpdateOnlineStatus(string status)
        {
            // Only the exact string "true" maps to true; anything else, including "True",
            // dispatches false.
            sigOnlineStatusChange.Dispatch(status == "true" ? true : false);
        }

        public void OnAppResumed(string data) 
        {
            
        }

        public void GetMultiplayerData(string data) {
            if (data == null) return;
            // Only strings containing one of two link markers are handled, and the part after the
            // last '/' is taken. If it is longer than 16 characters, it is decoded as Base64 then
            // UTF-8, which throws FormatException on invalid input; otherwise it is used as is. An
            // empty tail, such as from a trailing slash, dispatches nothing.
            if (data.IndexOf("playwf") != -1 || data.IndexOf("shortwfdev") != -1) {
                int pos = data.LastIndexOf("/");
                if (pos != -1) {
                    string str = data.Substring(pos + 1);

                    if (str.Length > 16) {
                        byte[] decodedData = Convert.FromBase64String(str);
                        str = Encoding.UTF8.GetString(decodedData);
                    }

                    if (str.Length > 0) {
                        sigLoadedMultiplayerData.Dispatch(new MultiplayerChallengeData(str));
                    }
                }
            }
        }

        public void StartChallenge() {
            sigStartGame.Dispatch();
        }

        public void ShowPreloadValue(float value)
        {
            // value runs 0 to 1 across a bar 512 wide and 8 high, so 0.5 gives width 256.
            preloaderBar.sizeDelta = new Vector2(value * 512, 8);
        }
    }
}
