/*
 * Connects the notification manager view and Firebase Cloud Messaging to the dispatcher. On each
 * SHOW_MAIN_MENU it cancels scheduled notifications, initializes messaging, re-subscribes the
 * Firebase handlers and creates notifications. A received token is stored in the static
 * NotificationManager.deviceToken. A data message with a "You" entry becomes a MultiplayerResultCM
 * and is dispatched as SHOW_MULTIPLAYER_RESULT_GROWL, which MultiplayerMediator shows or parks.
 */
using UnityEngine;
using UnityEngine.UI;
using strange.extensions.dispatcher.eventdispatcher.api;
using strange.extensions.mediation.api;
using strange.extensions.mediation.impl;
using CielaSpike;
using obnorix.gamescene;
using Firebase.Messaging;

namespace obnorix.gamescene
{
	public class NotificationsMediator : EventMediator
	{		
		[Inject]
		public NotificationManager view { get; set; }

		[Inject]
		public PuzzleData puzzleData { get; set; }
		
		[Inject]
		public GridData gridData { get; set; }

        [Inject]
        public GameData gameData { get; set; }

		public NotificationsMediator()
		{
		}
		
		public override void OnRegister()
		{
			Debug.Log("Create Notification Manager Mediator");
			dispatcher.AddListener(GameEvents.LOAD_DEVICE_TOKEN, HandleLoadDeviceToken);
			dispatcher.AddListener(GameEvents.SHOW_MAIN_MENU, HandleGameInit);
            dispatcher.AddListener(GameEvents.REQUEST_MULTIPLAYER_PUSH_NOTIFICATION, HandleMultiplayerPushRequest);
		}

        
        private void HandleMultiplayerPushRequest()
        {
            
        }

		private void HandleGameInit()
		{
            // The view receives this mediator's dispatcher before any view method is called here.
            view.dispatcher = dispatcher;
            view.CancelNotifications();
			RequestToken();
		}

        private void HandleLoadDeviceToken()
        {
            // RequestToken runs on every SHOW_MAIN_MENU, so the handlers are removed before they
            // are added, and each message is handled once.
            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
            FirebaseMessaging.TokenReceived += OnTokenReceived;
            FirebaseMessaging.MessageReceived += OnMessageReceived;
			view.CreateNotifications();
        }

        public void RequestToken()
        {
            // Messaging is initialized again on every main-menu show, with the app object held by
            // AnalyticsManagerView.
            Firebase.Messaging.FirebaseMessaging.Initialize(AnalyticsManagerView.app);
            this.HandleLoadDeviceToken();
        }

        public void OnTokenReceived(object sender, TokenReceivedEventArgs token)
        {
            NotificationManager.deviceToken = token.Token;
        }

        /// <summary>
        /// Only the keys "You" and "Them" are read, each parsed from JSON into a
        /// MultiplayerResultCMPlayer; other keys are ignored. A message without "You" dispatches
        /// nothing, while a missing "Them" still dispatches, leaving that field null.
        /// </summary>
        public void OnMessageReceived(object sender, Firebase.Messaging.MessageReceivedEventArgs e)
        {
            if (e.Message.Data != null)
            {
                MultiplayerResultCM mp = new MultiplayerResultCM();

                foreach (string key in e.Message.Data.Keys)
                {
                    if (key == "You")
                    {
                        mp.You = JsonUtility.FromJson<MultiplayerResultCMPlayer>(e.Message.Data[key]);
                    } else if (key == "Them")
                    {
                        mp.Them = JsonUtility.FromJson<MultiplayerResultCMPlayer>(e.Message.Data[key]);
                    }
                }

                if (mp.You != null)
                {
                    dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_RESULT_GROWL, mp);
                }
            }
        }


        /// <summary>
        /// Logs a push-request event with the location and result values, through DelayAndCall with
        /// 2f.
        /// </summary>
        public void DispatchPushRequestEvent(int location, int result)
        {
            GameRoot.DelayAndCall(2f, () =>
            {
                TrackEventDictionaryVO evt = new TrackEventDictionaryVO();
                evt.event_name = GameTrackEvents.EVENT_PUSH_REQUEST;
                evt.event_params = new Firebase.Analytics.Parameter[2];
                evt.event_params[0] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUSH_REQUEST_LOCATION, location);
                evt.event_params[1] = new Firebase.Analytics.Parameter(GameTrackEvents.PARAMETER_PUSH_REQUEST_RESULT, result);
                dispatcher.Dispatch(TrackEvents.TRACK_EVENT_DICTIONARY, evt);

            });
        }

        /// <summary>
        /// Makes the same three dispatches as the growl tap in MultiplayerMediator, without the
        /// growl-action event.
        /// </summary>
        public void HandlePlayChallengeAgain()
        {           
            this.dispatcher.Dispatch(TransitionEvents.HIDE_LEVEL_MENU);
            this.dispatcher.Dispatch(TransitionEvents.HIDE_PACK_MENU);
            this.dispatcher.Dispatch(GameEvents.SHOW_MULTIPLAYER_GAME_INIT_SCREEN);
        }
        

        /// <summary>
        /// The Firebase events are static, so the handlers are detached here as well; otherwise
        /// they would keep this mediator referenced and keep receiving messages.
        /// </summary>
        public override void OnRemove()
		{
			dispatcher.RemoveListener(GameEvents.LOAD_DEVICE_TOKEN, HandleLoadDeviceToken);
			dispatcher.RemoveListener(GameEvents.SHOW_MAIN_MENU, HandleGameInit);
            dispatcher.RemoveListener(GameEvents.REQUEST_MULTIPLAYER_PUSH_NOTIFICATION, HandleMultiplayerPushRequest);

            FirebaseMessaging.TokenReceived -= OnTokenReceived;
            FirebaseMessaging.MessageReceived -= OnMessageReceived;
            Debug.Log("Notification Manager Mediator OnRemove");
        }
    }
}
