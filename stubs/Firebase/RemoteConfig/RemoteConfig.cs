// Stand-in for Firebase Remote Config: Fetch asks GAME_SERVER's `config` (a JSON object of key -> value); no server, no values.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Net.Http;
using System.Text.Json;
using System.Threading.Tasks;
using UnityEngine;

namespace Firebase.RemoteConfig
{
    // The game calls `Firebase.RemoteConfig.X` and `Firebase.App.Create` inside a namespace body that imports this
    // namespace, where the name `Firebase` finds this class before the Firebase namespace.
    public static class Firebase
    {
        public class App : global::Firebase.App
        {
        }

        public static class RemoteConfig
        {
            public enum LastFetchStatus
            {
                Success,
                Failure,
                Pending
            }

            public class ConfigInfo
            {
                public LastFetchStatus LastFetchStatus { get; internal set; }
            }

            static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };
            static readonly Dictionary<string, string> defaults = new Dictionary<string, string>();
            /// <summary>
            /// Fetched and activated values live only in memory for this run, whereas Firebase
            /// keeps them on the device across launches.
            /// </summary>
            static Dictionary<string, string> fetched, activated = new Dictionary<string, string>();
            static readonly ConfigInfo info = new ConfigInfo { LastFetchStatus = LastFetchStatus.Pending };

            public static void Initialize(global::Firebase.App app) { }

            public static void SetDefaults(IDictionary<string, string> values)
            {
                defaults.Clear();
                foreach (var pair in values)
                    defaults[pair.Key] = pair.Value;
            }

            public static ConfigInfo GetInfo() { return info; }

            /// <summary>
            /// Every call goes to the server here, while Firebase may answer a fetch from its cache
            /// until the cache expiration has passed.
            /// </summary>
            public static Task Fetch()
            {
                var task = FetchFromServer();
                Engine.Hold(task);
                return task;
            }

            static async Task FetchFromServer()
            {
                try
                {
                    var server = Environment.GetEnvironmentVariable("GAME_SERVER");
                    if (string.IsNullOrEmpty(server))
                        throw new HttpRequestException("no GAME_SERVER: offline");
                    var json = await client.GetStringAsync(server.TrimEnd('/') + "/config").ConfigureAwait(false);
                    var values = new Dictionary<string, string>();
                    foreach (var property in JsonDocument.Parse(json).RootElement.EnumerateObject())
                        values[property.Name] = property.Value.ValueKind == JsonValueKind.String ? property.Value.GetString() : property.Value.GetRawText();
                    fetched = values;
                    info.LastFetchStatus = LastFetchStatus.Success;
                    Debug.Log("RemoteConfig.Fetch Success " + values.Count + " values");
                }
                catch (Exception e)
                {
                    info.LastFetchStatus = LastFetchStatus.Failure;
                    Debug.Log("RemoteConfig.Fetch Failure " + e.Message);
                    throw;
                }
            }

            public static bool ActivateFetched()
            {
                if (fetched == null)
                    return false;
                activated = fetched;
                fetched = null;
                return true;
            }

            public static string GetString(string key)
            {
                string value;
                return activated.TryGetValue(key, out value) || defaults.TryGetValue(key, out value) ? value : "";
            }

            public static double GetDouble(string key)
            {
                double value;
                return double.TryParse(GetString(key), NumberStyles.Float, CultureInfo.InvariantCulture, out value) ? value : 0;
            }

            public static bool GetBoolean(string key)
            {
                switch (GetString(key).ToLowerInvariant())
                {
                    case "1": case "true": case "t": case "yes": case "y": case "on": return true;
                    default: return false;
                }
            }
        }
    }
}
