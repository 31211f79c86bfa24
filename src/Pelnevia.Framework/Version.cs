using System;
using System.Collections;
using System.IO;
using System.Text.Json;
using Pelnevia.Framework.EventSystem;
using UnityEngine;
using UnityEngine.Networking;

namespace Pelnevia.Framework
{
    /// <summary>How the version the update server lists compares to this build.</summary>
    public enum VersionDifference
    {
        /// <summary>Not known (yet): the check has not answered, or the server could not be reached.</summary>
        Unknown,
        /// <summary>The server lists this version.</summary>
        Same,
        /// <summary>The server lists a newer version: an update is available.</summary>
        Newer,
        /// <summary>The server lists an older version than this build.</summary>
        Older
    }

    /// <summary>
    /// The game's version, and the check whether a newer one is available. <see cref="Initialize"/> asks the update server
    /// for the latest version of the game; once it has answered, <see cref="VersionStatus"/> tells how that version compares
    /// to this build and <see cref="EventCollection.VERSION_CHECK_FINISHED"/> is raised. If the server cannot be reached or
    /// its answer cannot be read, the status stays <see cref="VersionDifference.Unknown"/> and no event is raised.
    /// </summary>
    /// <remarks>
    /// The server's address is the environment variable <c>DOWNHILL_UPDATE_URL</c>; without it, the file
    /// <c>Assets/UpdateServer/version.json</c> beside the program stands in for the server. The game's ID is sent as the
    /// query parameter <c>game</c>. The answer is JSON:
    /// <c>{ "majorRelease": 1, "patchLevel": 0, "buildNumber": 1, "updateURL": "https://..." }</c>
    /// (<c>updateURL</c>, where the update can be had, is optional).
    /// </remarks>
    public class Version : MonoBehaviour
    {
        public const int MajorRelease = 1;
        public const int PatchLevel = 0;
        public const int BuildNumber = 1;

        private const string UPDATE_URL_VARIABLE = "DOWNHILL_UPDATE_URL";
        private const string LOCAL_UPDATE_FILE = "Assets/UpdateServer/version.json";

        private static VersionDifference s_versionStatus = VersionDifference.Unknown;
        private static string s_updateURL = string.Empty;

        public static VersionDifference VersionStatus
        {
            get { return s_versionStatus; }
        }

        public static bool UpdateAvailable
        {
            get { return s_versionStatus == VersionDifference.Newer; }
        }

        /// <summary>Where the update can be had, as the server named it; empty until it has.</summary>
        public static string UpdateURL
        {
            get { return s_updateURL; }
        }

        /// <summary>Starts the update check for the game with the given ID.</summary>
        public void Initialize(string gameID)
        {
            // The check runs as a coroutine on this component; deactivating or destroying its game
            // object ends it without an answer.
            StartCoroutine(CheckForUpdate(gameID));
        }

        private IEnumerator CheckForUpdate(string gameID)
        {
            string address = GetUpdateServerAddress();
            string url = address + (address.Contains("?") ? "&" : "?") + "game=" + Uri.EscapeDataString(gameID);

            using (UnityWebRequest request = UnityWebRequest.Get(url))
            {
                yield return request.SendWebRequest();

                // A failed request leaves the status as it was and raises no event.
                if (request.isNetworkError || request.isHttpError)
                {
                    Console.LogWarning(ConsoleCategory.Default, "Version check failed: {0}", request.error);
                    yield break;
                }

                // Missing properties, non-integer numbers or malformed JSON throw here and are
                // only logged.
                try
                {
                    ReadAnswer(request.downloadHandler.text);
                }
                catch (Exception e)
                {
                    Console.LogWarning(ConsoleCategory.Default, "Version check failed, unreadable answer: {0}", e.Message);
                }
            }

            // No answer has been read, so no event is raised.
            if (s_versionStatus == VersionDifference.Unknown)
            {
                yield break;
            }
            Console.LogMessage("Version check finished: {0} version on the update server.", s_versionStatus);
            EventManager.TriggerEvent(EventCollection.VERSION_CHECK_FINISHED);
        }

        private static void ReadAnswer(string json)
        {
            using (JsonDocument document = JsonDocument.Parse(json))
            {
                JsonElement root = document.RootElement;
                // All three numbers are read before anything is stored, so a missing or
                // non-integer one leaves both statics unchanged.
                int[] latest = { root.GetProperty("majorRelease").GetInt32(), root.GetProperty("patchLevel").GetInt32(), root.GetProperty("buildNumber").GetInt32() };
                int[] current = { MajorRelease, PatchLevel, BuildNumber };

                VersionDifference difference = VersionDifference.Same;
                // The first differing part decides, and equal parts pass on to the next. For
                // example, 1.2.0 against this 1.0.1 is Newer, 1.0.0 is Older, and 1.0.1 stays
                // Same.
                for (int i = 0; i < latest.Length && difference == VersionDifference.Same; i++)
                {
                    if (latest[i] > current[i])
                    {
                        difference = VersionDifference.Newer;
                    }
                    else if (latest[i] < current[i])
                    {
                        difference = VersionDifference.Older;
                    }
                }

                JsonElement updateURL;
                // The status is set last, so an updateURL that is not a string throws before the
                // status changes. A JSON null gives a null UpdateURL.
                s_updateURL = root.TryGetProperty("updateURL", out updateURL) ? updateURL.GetString() : string.Empty;
                s_versionStatus = difference;
            }
        }

        private static string GetUpdateServerAddress()
        {
            string address = Environment.GetEnvironmentVariable(UPDATE_URL_VARIABLE);
            if (string.IsNullOrEmpty(address))
            {
                // Without the variable, a file: URI of the local file beside the program stands in
                // for the server.
                address = new Uri(Path.Combine(AppContext.BaseDirectory, LOCAL_UPDATE_FILE)).AbsoluteUri;
            }
            return address;
        }
    }
}
