using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Online play: this test's game, signed in as a guest, and other devices as Host processes.</summary>
    public abstract class OnlineTest : GameTest, IDisposable
    {
        /// <summary>Real seconds that one step of another device may take on a busy machine.</summary>
        protected const float Wait = 40;
        const string London = "51.5,-0.12";
        readonly List<HostProcess> devices = new List<HostProcess>();

        protected void SignInAsGuest()
        {
            Environment.SetEnvironmentVariable("GAME_LOCATION", London);
            Host.Boot("Login");
            Host.Frame();
            Do("click ButtonGuest");
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "Menu", 120), Host.Show());
            Host.RunFor(0.1f);
        }

        /// <summary>Other devices, started together, each signed in as a guest and on its Menu.</summary>
        protected HostProcess[] Devices(int count)
        {
            HostProcess[] started = Enumerable.Range(0, count).Select(i => new HostProcess("GAME_LOCATION=" + London)).ToArray();
            devices.AddRange(started);
            foreach (HostProcess device in started)
            {
                device.WaitFor("^-- scene Login", Wait);
                device.Send("click ButtonGuest");
                device.WaitFor("^-- scene Menu", Wait);
            }
            return started;
        }

        /// <summary>Runs this game in real time, while other devices act, until the condition holds.</summary>
        protected void Until(Func<bool> condition, string what)
        {
            Assert.True(HostProcess.RunInRealTime(Host, condition, Wait), what + "\n" + Host.Show());
        }

        /// <summary>Opens a Menu button's popup once Photon is connected and the bet list is in, and picks a bet.</summary>
        protected void Open(string menuButton, string popup, int betOption)
        {
            Do("click " + menuButton);
            Assert.True(Host.RunUntil(() => (Find(popup + "/BetDropDownList")?.GetComponent<Dropdown>().options.Count ?? 0) > 0, 120), Host.Show());
            Do("pick " + popup + "/BetDropDownList " + betOption);
        }

        /// <summary>This game, then the other devices, play a Menu button's popup with this bet option and mode; all the others reach the board.</summary>
        protected void PlayTogether(HostProcess[] others, string menuButton, string popup, int betOption, string mode)
        {
            SignInAsGuest();
            Open(menuButton, popup, betOption);
            Do("click " + mode);
            Do("click ButtonPlay");
            Assert.True(Host.RunUntil(() => Message() == "Searching Player... Please wait!", 120), Host.Show());
            foreach (HostProcess other in others) Play(other, menuButton, betOption, mode);
            foreach (HostProcess other in others) other.WaitFor("^-- scene GamePlay", Wait, Host);
        }

        /// <summary>Another device plays a Menu button's popup (1 on 1 or 4 Players) with this bet option and mode.</summary>
        protected void Play(HostProcess device, string menuButton, int betOption, string mode)
        {
            device.Send("click " + menuButton);
            device.WaitForScreen("BetDropDownList: dropdown .*" + betOption + " [0-9]", Wait, Host);
            device.Send("pick BetDropDownList " + betOption, "click " + mode, "click ButtonPlay");
        }

        /// <summary>Creates a team-up table here, with a bet of 200; returns its share code.</summary>
        protected string CreateTeamUpTable()
        {
            Open("ButtonTeamUp", "ImagePopupVariationTeamUp", 1);
            Do("click CreateTable");
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "PrivateTableCreated_TeamUp", 120), Host.Show());
            Host.RunFor(0.1f);
            return Find("RoomCodeText").GetComponent<Text>().text;
        }

        /// <summary>Another device creates a table (Private Table or Team Up) with this bet option; returns its code.</summary>
        protected string CreateTable(HostProcess device, string menuButton, int betOption, string scene)
        {
            device.Send("click " + menuButton);
            device.WaitForScreen("BetDropDownList: dropdown .*" + betOption + " [0-9]", Wait, Host);
            device.Send("pick BetDropDownList " + betOption, "click CreateTable");
            device.WaitFor("^-- scene " + scene + "$", Wait, Host);
            return Regex.Match(device.WaitForScreen("RoomCodeText: \"[0-9]+\"", Wait, Host), "[0-9]+").Value;
        }

        protected void JoinTeamUpTable(HostProcess device, string code)
        {
            device.Send("click ButtonTeamUp");
            device.WaitForScreen("<ImagePopupVariationTeamUp>", Wait, Host);
            device.Send("type InputFieldRoomCode " + code, "click JoinTable");
            device.WaitFor("^-- scene PrivateTableCreated_TeamUp", Wait, Host);
        }

        public new void Dispose()
        {
            foreach (HostProcess device in devices) device.Dispose();
            base.Dispose();
        }
    }
}
