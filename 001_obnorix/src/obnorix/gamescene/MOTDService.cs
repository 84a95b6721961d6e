/*
 * Fetches a message-of-the-day record over HTTP and hands it to callbacks. LoadMOTD starts
 * WaitForMOTDRequest as a coroutine on the GameRoot component of the injected context view. That
 * coroutine GETs SERVER + "motd/" + MOTD_GROUP + "/1600" (group 3 gives ".../motd/3/1600"),
 * decodes the body as UTF-8 and parses it with JsonUtility. onResult receives the MOTD, and
 * onError is called on a transport error or when parsing yields nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using strange.extensions.dispatcher.eventdispatcher.api;
using UnityEngine;
using UnityEngine.Networking;
using System.Text;
using obnorix.exceptions;
using strange.extensions.injector.api;
using strange.extensions.context.api;
using obnorix;
using strange.extensions.mediation.api;
using DG.Tweening;

namespace obnorix.gamescene
{
    public class MOTDService
    {
        public static string SERVER = "https://api.game.example/v1/";

        public static bool MOTD_ON_FIRST_PUZZLE_COMPLETE = true;
        public static bool MOTD_ON_FIRST_BOOK_COMPLETE = true;

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        public static int DEFAULT_MOTD_GROUP;
        public static int MOTD_GROUP;
        public static MOTDPuzzlePosition MOTD_PUZZLE_POSITION;

        public bool processingRequest;
        int requestRepeatIndex;
        float[] requestRepeat = { 0.1f, 1.0f, 2.0f, 4.0f };

        /// <summary>
        /// SERVER is static, so each construction sets the host for every user of the class, with
        /// debug builds switched to the dev host.
        /// </summary>
        public MOTDService()
        {            

            if (Debug.isDebugBuild)
            {
                SERVER = "https://api.dev.example/v1/";
            }
            else
            {
                SERVER = "https://api.game.example/v1/";
            }
        }

        public void LoadMOTD(Action<MOTD> onResult, Action onError)
        {
            MonoBehaviour mono = contextView.GetComponent<GameRoot>();
            mono.StartCoroutine(WaitForMOTDRequest(onResult, onError));
        }

        IEnumerator WaitForMOTDRequest(Action<MOTD> onResult, Action onError)
        {
            string url = SERVER + "motd/" + MOTD_GROUP + "/1600";
            UnityWebRequest www = UnityWebRequest.Get(url);

            yield return www.Send();

            if (www.error == null)
            {                
                string data = GetJSONString(www.downloadHandler.data);

                MOTD motd = null;
                // Parse exceptions are swallowed; a null MOTD then takes the onError path.
                try
                {
                    motd = JsonUtility.FromJson<MOTD>(data);
                }
                catch
                {
                    
                }
                
                if (motd != null)
                {                    
                    Debug.Log(motd.imageUrl);
					// Either callback may be null; a null callback is simply skipped.
					if (onResult != null)
					{
						onResult(motd);
					}
                }
                else
                {
                    if (onError != null)
                    {
                        onError();
                    }
                }

            }
            else
            {
                if (onError != null)
                {
                    onError();
                }
                   
                
            }
            // The request is disposed only after the callbacks have run.
            www.Dispose();
        }
        private string GetJSONString(Byte[] data)
        {
            return System.Text.Encoding.UTF8.GetString(data);
        }
    }
}
