// Stand-in for Firebase.Messaging: each TokenReceived subscriber gets the token once on the loop; each MessageReceived
// subscriber gets the messages waiting for that token at GAME_SERVER's `push/{token}` (the server stand-in's pushes).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.Messaging
{
    public class TokenReceivedEventArgs : EventArgs
    {
        public TokenReceivedEventArgs(string token) { Token = token; }

        public string Token { get; private set; }
    }

    public class FirebaseMessage
    {
        public IDictionary<string, string> Data { get; internal set; }
    }

    public class MessageReceivedEventArgs : EventArgs
    {
        public FirebaseMessage Message { get; internal set; }
    }

    public static class FirebaseMessaging
    {
        static EventHandler<TokenReceivedEventArgs> tokenReceived;

        public static void Initialize(App app) { Debug.Log("FirebaseMessaging.Initialize"); }

        public static event EventHandler<TokenReceivedEventArgs> TokenReceived
        {
            add
            {
                tokenReceived += value;
                Engine.Post(() =>
                {
                    if (tokenReceived == null || Array.IndexOf(tokenReceived.GetInvocationList(), value) < 0)
                        return;
                    var token = Token;
                    Debug.Log("FirebaseMessaging.TokenReceived " + token);
                    value(null, new TokenReceivedEventArgs(token));
                });
            }
            remove { tokenReceived -= value; }
        }

        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        static string Token { get { return "token-" + SystemInfo.deviceUniqueIdentifier; } }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived
        {
            add
            {
                // Each subscription fetches only once, and only when GAME_SERVER is set, and
                // network or JSON failures give the handler nothing; Firebase instead keeps
                // delivering messages to a handler as they arrive.
                var server = Environment.GetEnvironmentVariable("GAME_SERVER");
                if (string.IsNullOrEmpty(server))
                    return;
                var url = server.TrimEnd('/') + "/push/" + Token;
                Engine.Hold(Task.Run(async () =>
                {
                    try
                    {
                        var messages = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(await client.GetStringAsync(url).ConfigureAwait(false));
                        foreach (var data in messages)
                            Engine.Post(() =>
                            {
                                Debug.Log("FirebaseMessaging.MessageReceived " + string.Join(", ", data.Keys));
                                value(null, new MessageReceivedEventArgs { Message = new FirebaseMessage { Data = data } });
                            });
                    }
                    catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException || e is JsonException)
                    {
                    }
                }));
            }
            // Removing a handler does nothing here, so a fetch already started still calls it,
            // unlike Firebase, which stops calling a removed handler.
            remove { }
        }
    }
}
