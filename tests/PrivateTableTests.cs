using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 8: a private table, created with its code, joined by that code, started into the board.</summary>
    public class PrivateTableTests : OnlineTest
    {
        [Fact]
        public void Job8_ATableJoinedByItsCodeIsStartedByItsCreatorIntoTheBoardAndAWrongCodeShowsItsMessage()
        {
            HostProcess other = Devices(1)[0];
            SignInAsGuest();
            Open("ButtonPrivateTable", "ImagePopupVariationPrivateTable", 1);
            Do("click CreateTable");
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "PrivateTableCreated", 120), Host.Show());
            Host.RunFor(0.1f);
            string code = Find("RoomCodeText").GetComponent<Text>().text;
            Assert.Matches("^[0-9]{7}$", code);
            Assert.Null(Find("StartGame"));

            other.Send("click ButtonPrivateTable");
            other.WaitForScreen("<ImagePopupVariationPrivateTable>", Wait, Host);
            other.Send("type InputFieldRoomCode 1234", "click JoinTable");
            other.WaitForScreen("TextMessage: \"Invalid code\"", Wait, Host);
            other.Send("click ButtonOk", "type InputFieldRoomCode " + code, "click JoinTable");
            other.WaitFor("^-- scene PrivateTableCreated$", Wait, Host);
            Until(() => Find("StartGame") != null, "the start button");
            Do("click StartGame");
            Until(() => Engine.ActiveScene == "GamePlay", "the board");
            other.WaitFor("^-- scene GamePlay", Wait, Host);

            Assert.Equal("800", PlayerPrefs.GetString("CURRENT_GOLD"));
            Until(() => Host.Show().Contains("Green (Guest"), "the other player on the board");
            Assert.DoesNotContain("Yellow (", Host.Show());
            other.WaitForScreen("Red \\(Guest", Wait, Host);
        }
    }
}
