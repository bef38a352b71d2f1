/*
 * Drives the game from text commands. Configure points the game at a back end and a relay through
 * environment variables and refills Engine's scene tables. Boot resets Engine and loads a first
 * scene. Frame, RunFor and RunUntil step Engine by a fixed 1/30 s. Execute turns one command line
 * into an action on an active object, found by name or path, and usually runs one frame so its
 * effect shows. Show renders the active hierarchy as indented text, adding the GamePlay board
 * through the ShowBoard hook. Run ties these together in real time, taking lines from a reader
 * thread and holding them back while a wait is pending.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// Does the Unity host's part: registers the scene builders, starts the stand-in servers, runs
    /// the frame loop and carries out the player's typed commands.
    /// </summary>
    public class GameHost
    {
        /// <summary>
        /// Fixed game time per frame, about 33.3 ms. The loops here also use it as their real-time
        /// sleep, which is 33 ms after the cast to int.
        /// </summary>
        public const float FrameTime = 1f / 30f;

        /// <summary>Adds the board to `show` in the GamePlay scene (its builder sets it).</summary>
        public static Func<string> ShowBoard;
        /// <summary>
        /// Stays null when GAME_BASE_URL was already set or when Start threw HttpListenerException.
        /// SetBackendRunning replaces it and Shutdown clears it.
        /// </summary>
        static StandIn.Backend.BackendServer backend;
        /// <summary>The stand-in back end that Configure started (null when another instance serves it).</summary>
        public static StandIn.Backend.BackendServer Backend { get { return backend; } }
        /// <summary>
        /// Null until Configure starts it, and again after a SocketException or Shutdown.
        /// Configure's null check keeps a repeated call from opening a second relay.
        /// </summary>
        static StandIn.Photon.PhotonRelay relay;

        /// <summary>Scenes in build order, for Application.LoadLevel(int).</summary>
        public static readonly Dictionary<string, Action> Scenes = new Dictionary<string, Action>
        {
            { "Splash", SplashScene.Build },
            { "Login", LoginScene.Build },
            { "Menu", MenuScene.Build },
            { "GamePlay", GamePlayScene.Build },
            { "Sample", SampleScene.Build },
            { "PrivateTableCreated", PrivateTableCreatedScene.Build },
            { "PrivateTableCreated_TeamUp", PrivateTableCreatedScene.BuildTeamUp },
        };

        /// <summary>
        /// Points the game at the back end: GAME_BASE_URL when set, or else the stand-in back end,
        /// started here on 127.0.0.1 at GAME_BACKEND_PORT (0 = any free port), unless another game
        /// instance already serves it there. Starts the Photon relay the same way at GAME_PHOTON_PORT.
        /// </summary>
        public static void Configure()
        {
            // An already set GAME_BASE_URL wins, and no back end is started here in that case.
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_BASE_URL")))
            {
                // Defaults to 8770 when GAME_BACKEND_PORT is unset; a value that is not a number
                // makes int.Parse throw.
                int port = int.Parse(Environment.GetEnvironmentVariable("GAME_BACKEND_PORT") ?? "8770");
                backend = new StandIn.Backend.BackendServer(port);
                // When Start throws HttpListenerException, backend is dropped and the URL below is
                // still built for the same port, so requests go to whatever already listens there.
                try { backend.Start(); }
                catch (System.Net.HttpListenerException) { backend = null; }
                Environment.SetEnvironmentVariable("GAME_BASE_URL", backend != null ? backend.BaseUrl : "http://127.0.0.1:" + port + "/api/");
            }
            if (string.IsNullOrEmpty(Environment.GetEnvironmentVariable("GAME_PAYMENT_URL")))
                Environment.SetEnvironmentVariable("GAME_PAYMENT_URL", new Uri(Environment.GetEnvironmentVariable("GAME_BASE_URL")).GetLeftPart(UriPartial.Authority) + "/payment/Payment?");
            if (relay == null)
            {
                // The Photon relay, likewise at GAME_PHOTON_PORT; the port found is written back for child processes.
                relay = new StandIn.Photon.PhotonRelay(int.Parse(Environment.GetEnvironmentVariable("GAME_PHOTON_PORT") ?? "8771"));
                // The port is written back only after Start returns, so a SocketException skips
                // that write and leaves relay null.
                try { relay.Start(); Environment.SetEnvironmentVariable("GAME_PHOTON_PORT", relay.Port.ToString()); }
                catch (System.Net.Sockets.SocketException) { relay = null; }
            }
            // Cleared before refilling so that calling Configure again does not add each scene
            // name to BuildScenes a second time.
            Engine.SceneBuilders.Clear();
            Engine.BuildScenes.Clear();
            foreach (var scene in Scenes)
            {
                Engine.SceneBuilders[scene.Key] = scene.Value;
                Engine.BuildScenes.Add(scene.Key);
            }
        }

        /// <summary>Starts the game afresh at a scene.</summary>
        public void Boot(string scene = "Splash")
        {
            // Reset runs before the load, so Boot can restart the game from any earlier state.
            Engine.Reset();
            Engine.LoadSceneNow(scene);
        }

        /// <summary>
        /// Always advances exactly FrameTime of game time, however long the frame takes in real
        /// time.
        /// </summary>
        public void Frame() { Engine.Frame(FrameTime); }

        /// <summary>Runs frames for this much game time, as fast as the machine goes, giving web replies the time they need.</summary>
        public void RunFor(float seconds)
        {
            // The end is measured in game time, so RunFor(1) runs about 30 frames; float rounding
            // can add one more.
            float end = Engine.Time + seconds;
            while (Engine.Time < end)
            {
                // Sleeping one frame of real time only while Engine.Busy gives pending web replies
                // wall-clock time to arrive; otherwise frames run back to back.
                if (Engine.Busy) Thread.Sleep((int)(FrameTime * 1000));
                Frame();
            }
        }

        /// <summary>Runs frames until the condition holds; false if it did not within maxSeconds of game time.</summary>
        public bool RunUntil(Func<bool> condition, float maxSeconds = 30f)
        {
            float end = Engine.Time + maxSeconds;
            // The condition is tested before each frame, so one that already holds returns true
            // without running any frame.
            while (!condition())
            {
                // The limit is tested before each frame, so with the default 30 s about 900 frames
                // run before false comes back.
                if (Engine.Time >= end) return false;
                if (Engine.Busy) Thread.Sleep((int)(FrameTime * 1000));
                Frame();
            }
            return true;
        }

        /// <summary>The active object of that name (or path such as "Popup/ButtonOk"), or null.</summary>
        public static GameObject Find(string name)
        {
            // Roots are searched in Engine.RootObjects order, depth first. With duplicate names
            // the first match in that order is returned.
            foreach (GameObject root in Engine.RootObjects)
            {
                GameObject found = Find(root, name);
                if (found != null) return found;
            }
            return null;
        }

        static GameObject Find(GameObject go, string name)
        {
            // An inactive object hides its whole subtree, so none of its children are searched.
            if (!go.activeInHierarchy) return null;
            // A bare name matches at any depth. A path matches the tail of the full path, so
            // "Popup/ButtonOk" finds /Canvas/Popup/ButtonOk.
            if (go.name == name || Path(go).EndsWith("/" + name)) return go;
            foreach (Transform child in go.transform)
            {
                GameObject found = Find(child.gameObject, name);
                if (found != null) return found;
            }
            return null;
        }

        static string Path(GameObject go)
        {
            // Builds the full path by recursing up through parents, with a leading slash, e.g.
            // "/Canvas/Popup/ButtonOk".
            return go.transform.parent == null ? "/" + go.name : Path(go.transform.parent.gameObject) + "/" + go.name;
        }

        /// <summary>Carries out one typed command; returns what it prints.</summary>
        public string Execute(string line)
        {
            // Splitting into at most two pieces keeps the remainder whole, spaces included, which
            // type and push need.
            string[] words = line.Trim().Split(' ', 2, StringSplitOptions.RemoveEmptyEntries);
            // Blank lines and lines whose first word starts with # print nothing and run no frame.
            if (words.Length == 0 || words[0].StartsWith("#")) return "";
            // Only the verb is lower-cased, so verbs are case-insensitive while names and text
            // keep their case.
            string verb = words[0].ToLowerInvariant();
            string rest = words.Length > 1 ? words[1].Trim() : "";
            switch (verb)
            {
                case "click": return Click(rest);
                case "type": return Type(rest);
                case "pick": return Pick(rest);
                case "tap": return Tap(rest);
                case "key":
                    // Key names match KeyCode without regard to case, so "key escape" gives
                    // KeyCode.Escape. One frame then runs so that the press is seen.
                    if (!Enum.TryParse(rest, true, out KeyCode key)) return "no key named " + rest;
                    Input.Press(key);
                    Frame();
                    return "";
                // pause and resume only change Engine's pause state; no frame runs.
                case "pause": Engine.Pause(true); return "";
                case "resume": Engine.Pause(false); return "";
                case "push": return Push(rest);
                case "wait":
                    // Invariant culture makes "0.5" parse the same in any locale. Inside Run, a
                    // wait line that parses never reaches here, because Run handles it itself.
                    RunFor(float.Parse(rest, System.Globalization.CultureInfo.InvariantCulture));
                    return "";
                case "show": return Show();
                // quit only raises the flag; Run's loop stops on its next pass.
                case "quit": Engine.QuitRequested = true; return "";
                case "help":
                    return "click NAME | type NAME TEXT | pick NAME INDEX | tap NAME | key escape | pause | resume | push JSON | wait SECONDS | show | quit";
                default: return "unknown command '" + verb + "' (help lists them)";
            }
        }

        /// <summary>
        /// A Toggle is flipped even when the object also has a Button, and no interactable check
        /// applies to it. A Button must be interactable and enabled, and its Image, if it has one,
        /// must be enabled; only then is onClick invoked directly and one frame run.
        /// </summary>
        string Click(string name)
        {
            GameObject go = Find(name);
            Button b = go == null ? null : go.GetComponent<Button>();
            Toggle toggle = go == null ? null : go.GetComponent<Toggle>();
            if (toggle != null) { toggle.isOn = !toggle.isOn; Frame(); return ""; }
            if (b == null) return "no active button named " + name;
            if (!b.interactable || !b.enabled) return name + " is not interactable";
            if (go.GetComponent<Image>() != null && !go.GetComponent<Image>().enabled) return name + " is hidden";
            b.onClick.Invoke();
            Frame();
            return "";
        }

        /// <summary>
        /// An InputField gets the text, a child named Text gets the same text, and onEndEdit is
        /// invoked. An object with only a Text just has its text set, with no event. With no text
        /// given, the field is cleared.
        /// </summary>
        string Type(string rest)
        {
            // Only the first space separates the name from the text, so "type InputMessage Well
            // played" sets "Well played".
            string[] parts = rest.Split(' ', 2);
            GameObject go = Find(parts[0]);
            string text = parts.Length > 1 ? parts[1] : "";
            InputField field = go == null ? null : go.GetComponent<InputField>();
            if (field != null)
            {
                if (!field.interactable) return parts[0] + " is not interactable";
                field.text = text;
                Text shown = go.transform.Find("Text")?.GetComponent<Text>();
                if (shown != null) shown.text = text;
                field.onEndEdit.Invoke(text);
            }
            else if (go != null && go.GetComponent<Text>() != null)
            {
                go.GetComponent<Text>().text = text;
            }
            else
            {
                return "no active input field named " + parts[0];
            }
            Frame();
            return "";
        }

        /// <summary>
        /// Options are counted from 0. With three options, an index of 3 or a non-number gets the
        /// reply naming 0 to 2. A dropdown with no options reports "0 to -1" and refuses every
        /// index.
        /// </summary>
        string Pick(string rest)
        {
            string[] parts = rest.Split(' ', 2);
            GameObject go = Find(parts[0]);
            Dropdown d = go == null ? null : go.GetComponent<Dropdown>();
            if (d == null) return "no active dropdown named " + parts[0];
            if (parts.Length < 2 || !int.TryParse(parts[1], out int index) || index < 0 || index >= d.options.Count)
                return "pick " + parts[0] + " takes an option number from 0 to " + (d.options.Count - 1);
            d.value = index;
            Frame();
            return "";
        }

        string Tap(string name)
        {
            GameObject go = Find(name);
            if (go == null) return "no active object named " + name;
            // Goes through Input.Tap rather than a UI component, so it reaches objects that react
            // to taps, such as the Dice and the pins named in the board's hints.
            Input.Tap(go);
            Frame();
            return "";
        }

        /// <summary>
        /// The JSON is turned into plain dictionaries, lists and values, and the same data is
        /// delivered twice, first with false and then with true. A root that is not an object, such
        /// as [1,2], is refused.
        /// </summary>
        string Push(string json)
        {
            Dictionary<string, object> data;
            try { data = ToObjects(System.Text.Json.JsonDocument.Parse(json).RootElement) as Dictionary<string, object>; }
            catch (System.Text.Json.JsonException e) { return "push takes a JSON object: " + e.Message; }
            if (data == null) return "push takes a JSON object";
            OneSignalPush.OneSignal.Deliver("", data, false);
            OneSignalPush.OneSignal.Deliver("", data, true);
            Frame();
            return "";
        }

        /// <summary>
        /// Converts a JSON tree recursively: objects become Dictionary&lt;string, object&gt;,
        /// arrays become List&lt;object&gt;, and null or undefined become null.
        /// </summary>
        static object ToObjects(System.Text.Json.JsonElement e)
        {
            switch (e.ValueKind)
            {
                case System.Text.Json.JsonValueKind.Object:
                    return e.EnumerateObject().ToDictionary(p => p.Name, p => ToObjects(p.Value));
                case System.Text.Json.JsonValueKind.Array:
                    return e.EnumerateArray().Select(ToObjects).ToList();
                case System.Text.Json.JsonValueKind.String: return e.GetString();
                // Numbers that fit a long stay long and all others become double, so 3 gives 3L
                // and 2.5 gives 2.5.
                case System.Text.Json.JsonValueKind.Number: return e.TryGetInt64(out long l) ? (object)l : e.GetDouble();
                case System.Text.Json.JsonValueKind.True: return true;
                case System.Text.Json.JsonValueKind.False: return false;
                default: return null;
            }
        }

        /// <summary>What is on screen: the scene, then each active object that shows something.</summary>
        public string Show()
        {
            StringBuilder sb = new StringBuilder();
            sb.AppendLine("Scene: " + Engine.ActiveScene);
            foreach (GameObject root in Engine.RootObjects) Describe(root, 1, sb);
            // The board is added only in the GamePlay scene, and only once a scene builder has set
            // ShowBoard.
            if (ShowBoard != null && Engine.ActiveScene == "GamePlay") sb.AppendLine(ShowBoard());
            // TrimEnd drops the final line break, including the one left by an empty board string.
            return sb.ToString().TrimEnd();
        }

        /// <summary>
        /// An object that prints nothing does not add indentation, so its children stay at its
        /// depth. For example, a button under an unprinted Canvas appears at depth 1, indented two
        /// spaces.
        /// </summary>
        static void Describe(GameObject go, int depth, StringBuilder sb)
        {
            if (!go.activeInHierarchy) return;
            string line = Line(go);
            if (line != null) sb.AppendLine(new string(' ', depth * 2) + line);
            foreach (Transform child in go.transform)
                Describe(child.gameObject, line != null ? depth + 1 : depth, sb);
        }

        /// <summary>
        /// Kinds are tried in this order: Button, InputField, Dropdown, Toggle, Text, then popup or
        /// panel names. The first kind found decides the line, and null means the object prints
        /// nothing.
        /// </summary>
        static string Line(GameObject go)
        {
            Button b = go.GetComponent<Button>();
            if (b != null)
            {
                Text label = go.GetComponentInChildren<Text>();
                // The label is added only when it differs from the name: [ButtonOk] "OK", but a
                // button labelled with its own name prints just [Name].
                return "[" + go.name + "]" + (label != null && label.text != go.name ? " \"" + label.text + "\"" : "") + (b.interactable ? "" : " (disabled)");
            }
            InputField field = go.GetComponent<InputField>();
            if (field != null) return go.name + ": input \"" + field.text + "\"";
            Dropdown d = go.GetComponent<Dropdown>();
            // The selected option is starred: options A and B with value 1 give "dropdown 0 A | *1
            // B".
            if (d != null) return go.name + ": dropdown " + string.Join(" | ", d.options.Select((o, i) => (i == d.value ? "*" : "") + i + " " + o.text));
            Toggle toggle = go.GetComponent<Toggle>();
            if (toggle != null) return go.name + ": toggle " + (toggle.isOn ? "on" : "off");
            Text t = go.GetComponent<Text>();
            if (t != null)
            {
                // A button's own label, the first Text under it, is skipped because the button
                // line already shows it. Other Texts under the button still print.
                if (go.transform.parent != null && go.transform.parent.GetComponent<Button>() != null && go.transform.parent.GetComponentInChildren<Text>() == t) return null;
                // A Text directly under an InputField is skipped, since the input line already
                // carries its value.
                if (go.transform.parent != null && go.transform.parent.GetComponent<InputField>() != null) return null;
                return string.IsNullOrEmpty(t.text) ? null : go.name + ": \"" + t.text + "\"";
            }
            // Objects whose names contain Popup or end in Panel print as <Name>, so their contents
            // appear indented beneath them.
            if (go.name.Contains("Popup") || go.name.EndsWith("Panel")) return "<" + go.name + ">";
            return null;
        }

        /// <summary>
        /// Runs the game in real time, reading commands as they come; a "wait" holds the commands
        /// after it until its time has passed. Ends on quit, or when the input ends.
        /// </summary>
        public void Run(TextReader input, TextWriter output)
        {
            // Shared with the reader thread; every access goes through lock(commands).
            Queue<string> commands = new Queue<string>();
            bool inputEnded = false;
            // ReadLine blocks, so reading runs on a background thread that does not keep the
            // process alive, and the frame loop never waits for input.
            Thread reader = new Thread(() =>
            {
                string line;
                while ((line = input.ReadLine()) != null) lock (commands) commands.Enqueue(line);
                // Set only after the last line is queued, so the loop ends only once the queue has
                // also drained.
                inputEnded = true;
            }) { IsBackground = true };
            reader.Start();
            // With GAME_LOG=1, every message reaching Debug.Sink is echoed as "log: ...";
            // otherwise the sink is null.
            Debug.Sink = Environment.GetEnvironmentVariable("GAME_LOG") == "1" ? (Action<string>)(m => output.WriteLine("log: " + m)) : null;
            // Game time before which no command is taken. Starting at 0 lets the first command run
            // on the first frame.
            float waitUntil = 0;
            string lastScene = null;
            while (!Engine.QuitRequested)
            {
                DateTime frameStart = DateTime.UtcNow;
                Frame();
                // lastScene starts null, so the first scene is reported too, and each later change
                // is reported once.
                if (Engine.ActiveScene != lastScene)
                {
                    lastScene = Engine.ActiveScene;
                    output.WriteLine("-- scene " + lastScene);
                }
                // At most one command is taken per frame, and none while a wait is pending; frames
                // keep running either way.
                if (Engine.Time >= waitUntil)
                {
                    string line = null;
                    lock (commands) if (commands.Count > 0) line = commands.Dequeue();
                    if (line != null)
                    {
                        string trimmed = line.Trim();
                        // A wait line is never executed. It moves waitUntil forward in game time,
                        // so "wait 2" holds later commands for 60 frames, about two real seconds.
                        // A wait whose number fails to parse falls through to Execute.
                        if (trimmed.StartsWith("wait ", StringComparison.OrdinalIgnoreCase)
                            && float.TryParse(trimmed.Substring(5), System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out float seconds))
                        {
                            waitUntil = Engine.Time + seconds;
                        }
                        else
                        {
                            // Commands are echoed with "> " unless they are typed at an
                            // interactive console, where the user already sees them.
                            if (input != Console.In || Console.IsInputRedirected) output.WriteLine("> " + trimmed);
                            string said = Execute(trimmed);
                            if (said.Length > 0) output.WriteLine(said);
                        }
                    }
                    else if (inputEnded)
                    {
                        // Reached only when input has ended and the queue is empty. Run then
                        // returns without setting QuitRequested.
                        break;
                    }
                }
                // Sleeps for whatever is left of the 33 ms frame. A frame that took 40 ms gives a
                // negative value and no sleep, so time lost on slow frames is not made up.
                int sleep = (int)(FrameTime * 1000 - (DateTime.UtcNow - frameStart).TotalMilliseconds);
                if (sleep > 0) Thread.Sleep(sleep);
            }
        }

        /// <summary>Stops the stand-in back end, or starts it afresh on the same port (a test's unreachable server).</summary>
        public static void SetBackendRunning(bool running)
        {
            // The new server reuses the old Port, so the URL already written to GAME_BASE_URL
            // still reaches it.
            int port = backend.Port;
            backend.Dispose();
            if (!running) return;
            backend = new StandIn.Backend.BackendServer(port);
            backend.Start();
        }

        /// <summary>
        /// Nulling relay lets a later Configure start a fresh one.
        /// </summary>
        public static void Shutdown()
        {
            backend?.Dispose();
            backend = null;
            relay?.Dispose();
            relay = null;
        }
    }
}
