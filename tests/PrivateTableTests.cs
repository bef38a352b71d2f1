/*
 * Runs a private table end to end on two devices. This process signs in as a guest, creates a
 * table and reads its seven-digit code. A second device first enters a wrong code and sees the
 * refusal, then joins with the real code. The creator starts the game, both devices must reach
 * GamePlay, and the back end must log two bet deductions. A first table is created and left for
 * the Menu before the real one, so that its waiting room cannot also react to the next start. A
 * second test checks that creating a table while Photon is disconnected reports no connection and
 * leaves no loader up.
 */
using System.IO;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A private table, created with its code, joined by that code, started into the board.</summary>
    public class PrivateTableTests : OnlineTest
    {
        [Fact]
        public void ATableJoinedByItsCodeIsStartedByItsCreatorIntoTheBoardAndAWrongCodeShowsItsMessage()
        {
            HostProcess other = Devices(1)[0];
            SignInAsGuest();
            // A table left for the Menu first: its waiting room must not take the next table's start too.
            CreateTable();
            Do("click BackButton");
            Do("click Yes");
            Until(() => Engine.ActiveScene == "Menu", "the Menu after the leave event");
            Host.RunFor(0.1f);
            CreateTable();
            string code = Find("RoomCodeText").GetComponent<Text>().text;
            Assert.Matches("^[0-9]{7}$", code);
            Assert.Null(Find("StartGame"));

            other.Send("click ButtonPrivateTable");
            other.WaitForScreen("<ImagePopupVariationPrivateTable>", Wait, Host);
            // The code 1234567 does not match the created table.
            other.Send("type InputFieldRoomCode 1234", "click JoinTable");
            other.WaitForScreen("TextMessage: \"Invalid code\"", Wait, Host);
            other.Send("click ButtonOk", "type InputFieldRoomCode " + code, "click JoinTable");
            other.WaitFor("^-- scene PrivateTableCreated$", Wait, Host);
            Until(() => Find("StartGame") != null, "the start button");
            StringWriter backend = new StringWriter();
            // The back end's log is redirected only while the game starts, so the deductions
            // counted below come from this start alone. The finally clears it even if a wait times
            // out.
            GameHost.GameHost.Backend.Log = backend;
            try
            {
                Do("click StartGame");
                Until(() => Engine.ActiveScene == "GamePlay", "the board");
                other.WaitFor("^-- scene GamePlay", Wait, Host);
                HostProcess.RunInRealTime(Host, () => false, 1);
            }
            finally { GameHost.GameHost.Backend.Log = null; }
            // Exactly two deduction entries are expected from starting this two-player table.
            Assert.Equal(2, Regex.Matches(backend.ToString(), "game-bet-deduct").Count);

            Assert.Equal("800", PlayerPrefs.GetString("CURRENT_GOLD"));
            Until(() => Host.Show().Contains("Green (Guest"), "the other player on the board");
            Assert.DoesNotContain("Yellow (", Host.Show());
            other.WaitForScreen("Red \\(Guest", Wait, Host);
        }

        void CreateTable()
        {
            Open("ButtonPrivateTable", "ImagePopupVariationPrivateTable", 1);
            Do("click CreateTable");
            // If the scene never comes within 120 game seconds, the assertion message is the
            // current screen dump.
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "PrivateTableCreated", 120), Host.Show());
            Host.RunFor(0.1f);
        }

        [Fact]
        public void CreatingATableWhilePhotonIsDisconnectedTellsThePlayer()
        {
            SignInAsGuest();
            Open("ButtonPrivateTable", "ImagePopupVariationPrivateTable", 1);
            PhotonNetwork.Disconnect();
            Do("click CreateTable");
            Assert.True(Host.RunUntil(() => Message() != null, 120), Host.Show());
            Assert.Equal("No Internet Connection", Message());
            Assert.Null(Find("LoaderPanel"));
        }
    }
}
