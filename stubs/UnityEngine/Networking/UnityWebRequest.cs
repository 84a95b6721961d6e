// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a real HTTP request (see WebTransport).
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        readonly string url;
        readonly string method;
        byte[] body;
        UnityWebRequestAsyncOperation operation;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, "PUT") { body = bodyData }; }

        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public string error { get; private set; }
        public bool isError { get; private set; }

        public UnityWebRequestAsyncOperation Send()
        {
            if (operation != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation();
            WebTransport.Start(url, method, body, null, answer =>
            {
                isError = answer.networkError != null;
                downloadHandler.received = answer.data;
                error = answer.networkError ?? (answer.code >= 400 ? "HTTP/1.1 " + answer.code + " " + answer.reason : null);
                operation.SetDone();
            });
            return operation;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity's Dispose releases the request's native
        /// resources.
        /// </summary>
        public void Dispose() { }
    }
}
