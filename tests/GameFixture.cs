/*
 * Gives each test a fresh game. The static constructor sets both server ports to "0" before
 * configuring the host once. Each test object then gets its own PlayerPrefs file in the temp
 * folder, a new device id, and cleared location, Facebook and offline settings, and Dispose resets
 * the engine and deletes that file. These are process-wide environment variables and static state,
 * hence the assembly switch that runs the tests one at a time.
 */
using System;
using System.IO;
using GameHost;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests
{
    /// <summary>A game as a player starts it: the stand-in servers up, fresh PlayerPrefs and settings.</summary>
    public abstract class GameTest : IDisposable
    {
        protected readonly GameHost.GameHost Host = new GameHost.GameHost();
        readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");

        static GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_BACKEND_PORT", "0");
            Environment.SetEnvironmentVariable("GAME_PHOTON_PORT", "0");
            GameHost.GameHost.Configure();
        }

        protected GameTest()
        {
            Environment.SetEnvironmentVariable("GAME_PLAYERPREFS", prefsFile);
            foreach (string setting in new[] { "GAME_LOCATION", "GAME_FB_USER", "GAME_FB_FRIENDS", "GAME_OFFLINE" })
                Environment.SetEnvironmentVariable(setting, null);
            Environment.SetEnvironmentVariable("GAME_DEVICE_ID", "device-" + Guid.NewGuid().ToString("N"));
            Constants.Offline = false;
        }

        protected static GameObject Find(string name) { return GameHost.GameHost.Find(name); }

        /// <summary>The message popup's text, or null while it is closed.</summary>
        protected static string Message() { return Find("ResponsePopup/TextMessage")?.GetComponent<UnityEngine.UI.Text>().text; }

        /// <summary>
        /// A command counts as done only when Host.Execute answers with an empty string; otherwise
        /// it answers with a message, such as the hidden-button reply in the league tests.
        /// </summary>
        protected void Do(string command) { Assert.Equal("", Host.Execute(command)); }

        public void Dispose()
        {
            Engine.Reset();
            File.Delete(prefsFile);
        }
    }
}
