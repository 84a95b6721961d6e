/*
 * Client for the multiplayer game server: it creates a game (POST), loads one game or the device's
 * game history (GET), and submits a score (PUT). Each public method stores its retry count and
 * starts a matching coroutine on the context view's GameRoot component. On a transport error the
 * coroutine waits requestRepeat[index] seconds and calls the public method again with the next
 * index, reporting the error once the index reaches the array length. A reply body with an
 * "errors" key is turned into a MultiplayerError by SendError; any other body is parsed into the
 * model, and a failed parse reports error code 0.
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
    public class MultiplayerService
    {
        /// <summary>
        /// Static and reassigned by each constructor, so the last instance constructed decides the
        /// host for all requests.
        /// </summary>
        public static string SERVER = "https://api.game.example/v1/";

        [Inject(ContextKeys.CONTEXT_VIEW)]
        public GameObject contextView { get; set; }

        [Inject]
        public IEventDispatcher dispatcher { get; set; }

        /// <summary>
        /// Set true when CreateGame, LoadHistory or SendScore starts (LoadGame leaves it
        /// unchanged), and false once a reply body arrives or SendError runs.
        /// </summary>
        public bool processingRequest;
        /// <summary>
        /// Counts retries and indexes requestRepeat for the wait before each retry; one field is
        /// shared by all four request kinds and is reset by whichever public method runs next.
        /// </summary>
        int requestRepeatIndex;
        float[] requestRepeat = { 0.1f, 1.0f, 2.0f, 4.0f };

        public MultiplayerService()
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

        /// <summary>
        /// Serializable with public fields so JsonUtility.ToJson writes userId and pushToken as the
        /// body of the create-game POST.
        /// </summary>
        [Serializable]
        public class BaseRequest
        {
            public string userId;
            public string pushToken;
        }

        /// <summary>
        /// Body of the score PUT: the player id, a GameResult with score and words made, and the
        /// push token.
        /// </summary>
        [Serializable]
        public class SubmitScoreRequest
        {
            public string userId;
            public GameResult result;
            public string pushToken;
        }

        /// <summary>
        /// The request parameter is the retry count; outside callers start at 0, and the coroutines
        /// pass higher values when they retry.
        /// </summary>
        public void CreateGame(Action<MultiplayerGame> onResult, Action<MultiplayerError> onError, int request = 0)
        {
            requestRepeatIndex = request;

            processingRequest = true;
            MonoBehaviour mono = contextView.GetComponent<GameRoot>();
            mono.StartCoroutine(WaitForCreateGameRequest(onResult, onError));
        }

        public void LoadHistory(Action<MultiplayerGame[]> onResult, Action<MultiplayerError> onError, int request = 0)
        {
            requestRepeatIndex = request;

            processingRequest = true;
            MonoBehaviour mono = contextView.GetComponent<GameRoot>();
            mono.StartCoroutine(WaitForLoadHistoryRequest(onResult, onError));
        }

        public void SendScore(string playerId, string gameId, int score, int wordsFound, Action<MultiplayerGame> onResult, Action<MultiplayerError> onError, int request = 0)
        {
            requestRepeatIndex = request;

            processingRequest = true;
            MonoBehaviour mono = contextView.GetComponent<GameRoot>();
            mono.StartCoroutine(WaitForSendScoreRequest(playerId, gameId, score, wordsFound, onResult, onError));
        }

        public void LoadGame(string gameId, Action<MultiplayerGame> onResult, Action<MultiplayerError> onError, int request = 0)
        {
            requestRepeatIndex = request;

            MonoBehaviour mono = contextView.GetComponent<GameRoot>();
            mono.StartCoroutine(WaitForLoadGameRequest(gameId, onResult, onError));
        }

        IEnumerator WaitForCreateGameRequest(Action<MultiplayerGame> onResult, Action<MultiplayerError> onError)
        {
            string url = SERVER + "g/";

            // The WWWForm supplies only its header dictionary; the body is the JSON bytes, sent
            // with a JSON content type and a version header.
            WWWForm form = new WWWForm();
            Dictionary<string, string> headers = form.headers;
            headers["Content-Type"] = "application/json";
            headers["X-Wf-Version"] = "1.0.0";

            string id = SystemInfo.deviceUniqueIdentifier;
            BaseRequest js = new BaseRequest() { userId = id, pushToken = NotificationManager.deviceToken };
            var json = JsonUtility.ToJson(js);
            var bytes = new System.Text.UTF8Encoding().GetBytes(json);

            // Passing a byte body makes WWW send a POST.
            WWW www = new WWW(url, bytes, headers);

            yield return www;

            if (www.error == null)
            {
                processingRequest = false;
                string data = GetJSONString(www.bytes);

                // A reply can succeed at transport level yet carry an "errors" key; that text goes
                // to SendError to be parsed as a MultiplayerError.
                if (data.IndexOf("\"errors\":") != -1)
                {
                    SendError(data, onError);
                }
                else
                {
                    MultiplayerGame game = null;
                    try
                    {
                        game = JsonUtility.FromJson<MultiplayerGame>(data);
                    }
                    catch
                    {

                    }

                    if (game != null)
                    {
                        if (onResult != null)
                        {
                            onResult(game);
                        }
                    }
                    else
                    {
                        // Unparseable replies become an error with code 0.
                        if (onError != null)
                        {
                            MultiplayerError error = new MultiplayerError();
                            error.code = 0;
                            onError(error);
                        }
                    }
                }
            }
            else
            {
                // Retry trace: the attempt with index 0 fails, waits 0.1 s and retries with 1,
                // then waits 1 s, 2 s and 4 s. The attempt made with index 4 equals
                // requestRepeat.Length and reports the error, so there are five attempts in all.
                if (requestRepeatIndex == requestRepeat.Length)
                {
                    if (onError != null)
                    {
                        SendError(www.error, onError);
                    }
                }
                else
                {
                    yield return new WaitForSeconds(requestRepeat[requestRepeatIndex]);
                    requestRepeatIndex += 1;
                    Debug.Log(www.error);
                    // Retrying calls the public method, which starts a fresh coroutine; this one
                    // then disposes its own request and ends.
                    CreateGame(onResult, onError, requestRepeatIndex);
                }
            }
            www.Dispose();
        }

        /// <summary>
        /// GETs one game by id and follows the same errors-key check, parse and retry steps as game
        /// creation.
        /// </summary>
        IEnumerator WaitForLoadGameRequest(string gameId, Action<MultiplayerGame> onResult, Action<MultiplayerError> onError)
        {
            string url = SERVER + "g/" + gameId;
            UnityWebRequest www = UnityWebRequest.Get(url);

            yield return www.Send();

            if (www.error == null)
            {
                processingRequest = false;
                

                string data = GetJSONString(www.downloadHandler.data);
                if (data.IndexOf("\"errors\":") != -1)
                {
                    SendError(data, onError);
                }
                else
                {
                    MultiplayerGame game = null;
                    try
                    {
                        game = JsonUtility.FromJson<MultiplayerGame>(data);
                    }
                    catch
                    {

                    }

                    if (game != null)
                    {
                        if (onResult != null)
                        {
                            onResult(game);
                        }
                    }
                    else
                    {
                        if (onError != null)
                        {
                            MultiplayerError error = new MultiplayerError();
                            error.code = 0;
                            onError(error);
                        }
                    }
                }
            }
            else
            {
                if (requestRepeatIndex == requestRepeat.Length)
                {
                    if (onError != null)
                    {
                        SendError(www.error, onError);
                    }
                }
                else
                {

                    yield return new WaitForSeconds(requestRepeat[requestRepeatIndex]);
                    requestRepeatIndex += 1;

                    LoadGame(gameId, onResult, onError, requestRepeatIndex);
                }
            }
            www.Dispose();
        }

        /// <summary>
        /// Fetches this device's game list from the user path keyed by
        /// SystemInfo.deviceUniqueIdentifier and passes GameHistory.games to onResult.
        /// </summary>
        IEnumerator WaitForLoadHistoryRequest(Action<MultiplayerGame[]> onResult, Action<MultiplayerError> onError)
        {
            string id = SystemInfo.deviceUniqueIdentifier;
            string url = SERVER + "u/" + id + "/games";
            UnityWebRequest www = UnityWebRequest.Get(url);

            yield return www.Send();

            if (www.error == null)
            {
                processingRequest = false;
                string data = GetJSONString(www.downloadHandler.data);

                if (data.IndexOf("\"errors\":") != -1)
                {
                    SendError(data, onError);
                }
                else
                {
                    GameHistory games = null;
                    try
                    {
                        games = JsonUtility.FromJson<GameHistory>(data);
                        
                    }
                    catch
                    {

                    }

                    if (games != null)
                    {
                        if (onResult != null)
                        {
                            onResult(games.games);
                        }
                    }
					else
					{						
						if (onError != null)
						{
							MultiplayerError error = new MultiplayerError();
							error.code = 0;
							onError(error);
						}
					}
                }
            }
            else
            {
                if (requestRepeatIndex == requestRepeat.Length)
                {
                    if (onError != null)
                    {

                        // On the final failure this branch builds the code-0 error itself unless
                        // the transport error text has an "errors" key, in which case SendError
                        // parses it.
                        if (www.error.IndexOf("\"errors\":") == -1)
                        {
                            MultiplayerError error = new MultiplayerError();
                            error.code = 0;
                            onError(error);
                        }
                        else
                        {
                            SendError(www.error, onError);
                        }
                    }
                }
                else
                {
                    yield return new WaitForSeconds(requestRepeat[requestRepeatIndex]);
                    requestRepeatIndex += 1;

                    LoadHistory(onResult, onError, requestRepeatIndex);
                }
            }
            www.Dispose();
        }

        IEnumerator WaitForSendScoreRequest(string playerId, string gameId, int playerScore, int wordsFound, Action<MultiplayerGame> onResult, Action<MultiplayerError> onError)
        {
            string url = SERVER + "g/" + gameId;

            GameResult gameResult = new GameResult() { score = playerScore, wordsMade = wordsFound };
            SubmitScoreRequest js = new SubmitScoreRequest() { userId = playerId, result = gameResult, pushToken = NotificationManager.deviceToken };
            var json = JsonUtility.ToJson(js);
            var bytes = new System.Text.UTF8Encoding().GetBytes(json);

            UnityWebRequest www = UnityWebRequest.Put(url, bytes);

            yield return www.Send();

            if (www.isError)
            {
                Debug.Log("ERROR: " + www.error);

                if (requestRepeatIndex == requestRepeat.Length)
                {
                    if (onError != null)
                    {
                        SendError(www.error, onError);
                    }
                }
                else
                {
                    yield return new WaitForSeconds(requestRepeat[requestRepeatIndex]);
                    requestRepeatIndex += 1;

                    SendScore(playerId, gameId, playerScore, wordsFound, onResult, onError, requestRepeatIndex);
                }
            }
            else
            {
                processingRequest = false;
                string data = GetJSONString(www.downloadHandler.data);
                if (data.IndexOf("\"errors\":") != -1)
                {
                    Debug.Log("ERROR: " + data);
                    SendError(data, onError);
                }
                else
                {
                    MultiplayerGame game = null;
                    try
                    {
                        Debug.Log("SCORE: " + data);

                        game = JsonUtility.FromJson<MultiplayerGame>(data);
                    }
                    catch { }

                    if (game == null)
                    {
						if (onError != null)
						{
							MultiplayerError error = new MultiplayerError();
							error.code = 0;
							onError(error);
						}
                    }
                    else
                    {
                        if (onResult != null)
                        {
                            onResult(game);
                        }
                    }
                }
            }
            www.Dispose();
        }

        private string GetJSONString(Byte[] data)
        {
            return System.Text.Encoding.UTF8.GetString(data);
        }

        /// <summary>
        /// Shared error path: clears processingRequest, then parses the text as MultiplayerError
        /// JSON when it contains an "errors" key, or otherwise reports code 0.
        /// </summary>
        void SendError(string errorMessage, Action<MultiplayerError> onError)
        {
            processingRequest = false;
            if (errorMessage.IndexOf("\"errors\":") == -1)
            {
                MultiplayerError error = new MultiplayerError();
                error.code = 0;
                onError(error);
            }
            else
            {
                MultiplayerError error = JsonUtility.FromJson<MultiplayerError>(errorMessage);
                onError(error);
            }
        }
    }
}
