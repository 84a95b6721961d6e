// Stand-in for Firebase.Messaging (no push service here): each TokenReceived subscriber gets the token once on the loop; no messages.
using System;
using System.Collections.Generic;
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
                    var token = "token-" + SystemInfo.deviceUniqueIdentifier;
                    Debug.Log("FirebaseMessaging.TokenReceived " + token);
                    value(null, new TokenReceivedEventArgs(token));
                });
            }
            remove { tokenReceived -= value; }
        }

        public static event EventHandler<MessageReceivedEventArgs> MessageReceived { add { } remove { } }
    }
}
