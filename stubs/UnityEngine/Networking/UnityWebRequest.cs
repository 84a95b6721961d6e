// Stand-in for Unity's UnityEngine.Networking.UnityWebRequest: a real HTTP request (see WebTransport).
using System;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        byte[] body;
        UnityWebRequestAsyncOperation operation;

        UnityWebRequest(string url, string method)
        {
            this.url = url;
            this.method = method;
        }

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri, "GET"); }
        public static UnityWebRequest Put(string uri, byte[] bodyData) { return new UnityWebRequest(uri, "PUT") { body = bodyData }; }

        public string url { get; private set; }
        public string method { get; private set; }
        public DownloadHandler downloadHandler { get; private set; } = new DownloadHandler();
        public bool isDone { get; private set; }
        public long responseCode { get; private set; }
        public string error { get; private set; }
        public bool isNetworkError { get; private set; }
        public bool isHttpError { get { return responseCode >= 400; } }
        public bool isError { get { return isNetworkError; } }

        public UnityWebRequestAsyncOperation Send()
        {
            if (operation != null)
                throw new InvalidOperationException("UnityWebRequest has already been sent");
            operation = new UnityWebRequestAsyncOperation(this);
            WebTransport.Start(url, method, body, null, answer =>
            {
                isNetworkError = answer.networkError != null;
                responseCode = answer.code;
                downloadHandler.received = answer.data;
                error = answer.networkError ?? (isHttpError ? "HTTP/1.1 " + answer.code + " " + answer.reason : null);
                isDone = true;
                operation.SetDone();
            });
            return operation;
        }
    }
}
