using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Text.RegularExpressions;
using System.Threading;

namespace Tests
{
    /// <summary>
    /// Another device: a game instance run as a Host process (this build's Host.dll, with dotnet),
    /// with its own PlayerPrefs file and device id, using the test's back end and Photon relay (it
    /// inherits GAME_BASE_URL and GAME_PHOTON_PORT). It takes typed commands on stdin; its output
    /// lines are kept for WaitFor. Dispose kills it.
    /// </summary>
    public sealed class HostProcess : IDisposable
    {
        readonly Process process;
        readonly string prefsFile = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid().ToString("N") + ".json");
        readonly List<string> lines = new List<string>();
        /// <summary>Lines before this one were passed by an earlier WaitFor.</summary>
        int next;

        /// <summary>Starts the game at the Splash scene; settings are NAME=value pairs for its environment.</summary>
        public HostProcess(params string[] settings)
        {
            ProcessStartInfo start = new ProcessStartInfo("dotnet")
            {
                RedirectStandardInput = true, RedirectStandardOutput = true, RedirectStandardError = true, UseShellExecute = false,
            };
            start.ArgumentList.Add(Path.Combine(AppContext.BaseDirectory, "Host.dll"));
            start.Environment["GAME_PLAYERPREFS"] = prefsFile;
            start.Environment["GAME_DEVICE_ID"] = "device-" + Guid.NewGuid().ToString("N");
            foreach (string setting in settings)
            {
                string[] pair = setting.Split('=', 2);
                start.Environment[pair[0]] = pair[1];
            }
            process = Process.Start(start);
            process.OutputDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.ErrorDataReceived += (sender, e) => { if (e.Data != null) lock (lines) lines.Add(e.Data); };
            process.BeginOutputReadLine();
            process.BeginErrorReadLine();
        }

        /// <summary>Types commands, one a line.</summary>
        public void Send(params string[] commands)
        {
            foreach (string command in commands) process.StandardInput.WriteLine(command);
            process.StandardInput.Flush();
        }

        /// <summary>All it printed so far.</summary>
        public string Output { get { lock (lines) return string.Join("\n", lines); } }

        /// <summary>
        /// Waits in real time for a line, after the one the last wait found, that matches the pattern,
        /// running the test's own game meanwhile when one is given; returns the line, or fails with
        /// the output.
        /// </summary>
        public string WaitFor(string pattern, float seconds = 30, GameHost.GameHost game = null)
        {
            Regex regex = new Regex(pattern);
            string found = null;
            if (!RunInRealTime(game, () => (found = Next(regex)) != null, seconds))
                throw new Xunit.Sdk.XunitException("No line matching '" + pattern + "' within " + seconds + " s. Output:\n" + Output);
            return found;
        }

        /// <summary>Types `show` every second until a line of what it prints matches the pattern; returns the line.</summary>
        public string WaitForScreen(string pattern, float seconds = 30, GameHost.GameHost game = null)
        {
            Regex regex = new Regex(pattern);
            string found = null;
            Stopwatch sent = null;
            if (!RunInRealTime(game, () =>
            {
                if ((found = Next(regex)) != null) return true;
                if (sent == null || sent.Elapsed.TotalSeconds >= 1) { Send("show"); sent = Stopwatch.StartNew(); }
                return false;
            }, seconds))
                throw new Xunit.Sdk.XunitException("No screen showing '" + pattern + "' within " + seconds + " s. Output:\n" + Output);
            return found;
        }

        string Next(Regex regex)
        {
            lock (lines)
            {
                for (int i = next; i < lines.Count; i++)
                {
                    if (!regex.IsMatch(lines[i])) continue;
                    next = i + 1;
                    return lines[i];
                }
            }
            return null;
        }

        /// <summary>
        /// Runs the game a frame at a time in real time until the condition holds, false after that
        /// many seconds; without a game it only waits. The test's own game needs it while another
        /// process acts, as GameHost.RunUntil runs game time as fast as it can.
        /// </summary>
        public static bool RunInRealTime(GameHost.GameHost game, Func<bool> condition, float seconds)
        {
            Stopwatch clock = Stopwatch.StartNew();
            while (!condition())
            {
                if (clock.Elapsed.TotalSeconds > seconds) return false;
                game?.Frame();
                Thread.Sleep((int)(GameHost.GameHost.FrameTime * 1000));
            }
            return true;
        }

        public void Dispose()
        {
            if (!process.HasExited) process.Kill(true);
            process.WaitForExit();
            process.Dispose();
            File.Delete(prefsFile);
        }
    }
}
