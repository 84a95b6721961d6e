// Stand-in for Unity's UnityEngine.WWW: a real GET, or POST when given a body (see WebTransport).
using System.Collections.Generic;
using System.Text;
using UnityEngine.Networking;

namespace UnityEngine
{
    public class WWW : CustomYieldInstruction
    {
        byte[] received = new byte[0];
        bool isDone;

        public WWW(string url) : this(url, null, null) { }

        public WWW(string url, byte[] postData, Dictionary<string, string> headers)
        {
            WebTransport.Start(url, postData == null ? "GET" : "POST", postData, headers, answer =>
            {
                received = answer.data;
                error = answer.networkError ?? (answer.code >= 400 ? answer.code + " " + answer.reason : null);
                isDone = true;
            });
        }

        public string error { get; private set; }
        public byte[] bytes { get { return received; } }
        public string text { get { return Encoding.UTF8.GetString(received); } }
        public override bool keepWaiting { get { return !isDone; } }

        /// <summary>
        /// Does nothing, where Unity aborts the request.
        /// </summary>
        public void Dispose() { }

        /// <summary>
        /// Only the image size reaches the texture; Unity also loads the pixels.
        /// </summary>
        public void LoadImageIntoTexture(Texture2D texture)
        {
            texture.LoadImage(received);
        }
    }
}
