// Stand-in for the game's server (in memory, loopback only).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;

namespace GameServer
{
    /// <summary>
    /// `dotnet run --project stubs/server -- PORT`: answers the paths the client builds under
    /// https://api.game.example/v1/ (the leading v1/ is optional), one console line a request.
    /// </summary>
    public static class Program
    {
        public const string IMAGE_URL = "https://images.game.example/img/blank.png";

        static readonly JsonSerializerOptions json = new JsonSerializerOptions
        {
            IncludeFields = true,
            Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping,
        };
        static readonly byte[] blankImage = BlankPng.Make(160, 200);

        /// <summary>
        /// Remote config values as strings (FetchRemoteConfigDataCommand's keys); no free_packs or
        /// iap_price_suffix, so the game's own defaults price and free the packs.
        /// </summary>
        static readonly Dictionary<string, string> config = new Dictionary<string, string>
        {
            ["motd_group"] = "1",
            ["motd_position_new_player"] = "{\"book\":1,\"puzzle\":1}",
            ["motd_on_first_puzzle_complete"] = "true",
            ["motd_on_first_book_complete"] = "true",
            ["tutorial_detailed_tracking"] = "true",
        };

        static readonly Dictionary<string, MOTD> motds = new Dictionary<string, MOTD>
        {
            ["1"] = new MOTD { clickAction = "CHALLENGE", imageUrl = IMAGE_URL },
        };

        static GameStore store;

        public static int Main(string[] args)
        {
            if (args.Length != 1 || !int.TryParse(args[0], out int port))
            {
                Console.Error.WriteLine("usage: dotnet run --project stubs/server -- PORT");
                return 2;
            }
            List<Level> levels = LevelSource.Load(LevelSource.FindDataDir());
            store = new GameStore(levels);

            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("server: listening on http://127.0.0.1:" + port + "/ (" + levels.Count + " 4x4 levels)");
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                try
                {
                    Handle(context);
                }
                catch (Exception e)
                {
                    Console.WriteLine("server: " + context.Request.HttpMethod + " " + context.Request.Url.AbsolutePath + " failed: " + e.Message);
                    context.Response.Abort();
                }
            }
        }

        static void Handle(HttpListenerContext context)
        {
            HttpListenerRequest request = context.Request;
            string method = request.HttpMethod;
            string body = new StreamReader(request.InputStream, Encoding.UTF8).ReadToEnd();
            List<string> path = request.Url.AbsolutePath.Split('/', StringSplitOptions.RemoveEmptyEntries)
                .Select(Uri.UnescapeDataString).ToList();
            if (path.Count > 0 && path[0] == "v1") path.RemoveAt(0);
            string route = method + " " + string.Join("/", path.Select((s, i) => i == 0 || s == "games" ? s : "*"));

            object reply;
            switch (route)
            {
                case "POST g":
                    Request post = Read(body);
                    reply = store.Create(post?.userId, post?.pushToken);
                    break;
                case "GET g/*":
                    reply = store.Get(path[1]);
                    break;
                case "PUT g/*":
                    Request put = Read(body);
                    reply = store.Record(path[1], put?.userId, put?.result);
                    break;
                case "GET u/*/games":
                    reply = store.ForUser(path[1]);
                    break;
                case "GET motd/*/*":
                    reply = motds.TryGetValue(path[1], out MOTD motd) ? motd : new ErrorReply(404, "no message for group " + path[1]);
                    break;
                case "GET push/*":
                    reply = store.TakePushes(path[1]);
                    break;
                case "GET config":
                    reply = config;
                    break;
                case "GET img/*" when path[1] == "blank.png":
                    Send(context, 200, "image/png", blankImage, "");
                    return;
                default:
                    Send(context, 404, "application/json", Json(new ErrorReply(404, "no such path")), "no such path");
                    return;
            }
            // Errors go out with status 200: the client reads `"errors":` only from a successful
            // transfer and retries on a failed one.
            string note = reply is ErrorReply error ? error.message : reply is Game game ? "game " + game.id : "";
            Send(context, 200, "application/json", Json(reply), note);
        }

        static Request Read(string body)
        {
            try
            {
                return JsonSerializer.Deserialize<Request>(body, json);
            }
            catch (JsonException)
            {
                return null;
            }
        }

        static byte[] Json(object value)
        {
            return JsonSerializer.SerializeToUtf8Bytes(value, value.GetType(), json);
        }

        static void Send(HttpListenerContext context, int status, string type, byte[] data, string note)
        {
            HttpListenerRequest request = context.Request;
            Console.WriteLine("server: " + request.HttpMethod + " " + request.Url.PathAndQuery + " -> " + status + " " + data.Length + "b " + note);
            context.Response.StatusCode = status;
            context.Response.ContentType = type;
            context.Response.ContentLength64 = data.Length;
            context.Response.OutputStream.Write(data);
            context.Response.Close();
        }

        /// <summary>
        /// The body of `POST g/` (BaseRequest) and `PUT g/{id}` (SubmitScoreRequest).
        /// </summary>
        class Request
        {
            public string userId;
            public string pushToken;
            public GameResult result;
        }
    }
}
