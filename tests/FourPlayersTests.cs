using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Job 7: 4 players online, from the Menu button to the board on all four devices.</summary>
    public class FourPlayersTests : OnlineTest
    {
        [Fact]
        public void Job7_FourGuestsWithTheSameModeAndBetFillARoomPayTheBetAndAllLoadTheBoard()
        {
            HostProcess[] others = Devices(3);
            SignInAsGuest();
            Open("Button4Players", "ImagePopupVariation4Players", 2);
            Do("click ClassicMaster");
            Do("click ButtonPlay");
            Assert.True(Host.RunUntil(() => Message() == "Searching Player... Please wait!", 120), Host.Show());

            foreach (HostProcess other in others) Play(other, "Button4Players", 2, "ClassicMaster");
            foreach (HostProcess other in others) other.WaitFor("^-- scene GamePlay", Wait, Host);
            Until(() => Engine.ActiveScene == "GamePlay", "the board");

            Assert.Equal("500", PlayerPrefs.GetString("CURRENT_GOLD"));
            Until(() => Host.Show().Contains("Blue (Guest"), "the last player on the board");
            string board = Host.Show();
            Assert.Contains("Board: Master mode", board);
            foreach (string seat in new[] { "Red (Guest", "Yellow (Guest", "Green (Guest" }) Assert.Contains(seat, board);
        }
    }
}
