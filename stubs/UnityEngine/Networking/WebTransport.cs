// Stand-in only (no Unity counterpart): the transfer behind WWW and UnityWebRequest. Work runs on a
// background Task that the loop waits for; the answer is handed over on the loop through Engine.Post.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    internal sealed class WebAnswer
    {
        public long code;
        public string reason;
        public byte[] data = new byte[0];
        public string networkError;
    }

    internal static class WebTransport
    {
        static readonly HttpClient client = new HttpClient(new HttpClientHandler { UseProxy = false });

        public static void Start(string url, string method, byte[] body, IDictionary<string, string> headers, Action<WebAnswer> done)
        {
            Engine.Hold(Task.Run(async () =>
            {
                var answer = await Fetch(url, method, body, headers).ConfigureAwait(false);
                Engine.Post(() => done(answer));
            }));
        }

        // Hosts ending in .example go to $GAME_SERVER with their path and query; unset, they fail as offline.
        static async Task<WebAnswer> Fetch(string url, string method, byte[] body, IDictionary<string, string> headers)
        {
            try
            {
                if (!url.Contains("://"))
                    return ReadFile(url);
                var uri = new Uri(url);
                if (uri.IsFile)
                    return ReadFile(uri.LocalPath);
                if (uri.Host.EndsWith(".example", StringComparison.OrdinalIgnoreCase))
                {
                    var server = Environment.GetEnvironmentVariable("GAME_SERVER");
                    if (string.IsNullOrEmpty(server))
                        return new WebAnswer { networkError = "Cannot resolve destination host" };
                    uri = new Uri(server.TrimEnd('/') + uri.PathAndQuery);
                }
                using (var request = new HttpRequestMessage(new HttpMethod(method), uri))
                {
                    if (body != null)
                        request.Content = new ByteArrayContent(body);
                    if (headers != null)
                        foreach (var h in headers)
                            if (!request.Headers.TryAddWithoutValidation(h.Key, h.Value))
                                request.Content?.Headers.TryAddWithoutValidation(h.Key, h.Value);
                    using (var response = await client.SendAsync(request).ConfigureAwait(false))
                        return new WebAnswer
                        {
                            code = (long)response.StatusCode,
                            reason = response.ReasonPhrase,
                            data = await response.Content.ReadAsByteArrayAsync().ConfigureAwait(false)
                        };
                }
            }
            catch (HttpRequestException e) when (e.InnerException is SocketException s && (s.SocketErrorCode == SocketError.HostNotFound || s.SocketErrorCode == SocketError.TryAgain || s.SocketErrorCode == SocketError.NoData))
            {
                return new WebAnswer { networkError = "Cannot resolve destination host" };
            }
            catch (TaskCanceledException)
            {
                return new WebAnswer { networkError = "Request timeout" };
            }
            catch (Exception)
            {
                return new WebAnswer { networkError = "Cannot connect to destination host" };
            }
        }

        static WebAnswer ReadFile(string path)
        {
            return new WebAnswer { code = 200, data = File.ReadAllBytes(path) };
        }
    }
}
