/*
 * Starts a four-player online game across this host and three other device processes that all pick
 * the same mode and bet choice 2. This host must reach GamePlay with 500 gold, and once the Blue
 * guest shows, its board must name Master mode and the Red, Yellow and Green guests.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>4 players online, from the Menu button to the board on all four devices.</summary>
    public class FourPlayersTests : OnlineTest
    {
        [Fact]
        public void FourGuestsWithTheSameModeAndBetFillARoomPayTheBetAndAllLoadTheBoard()
        {
            HostProcess[] others = Devices(3);
            PlayTogether(others, "Button4Players", "ImagePopupVariation4Players", 2, "ClassicMaster");
            Until(() => Engine.ActiveScene == "GamePlay", "the board");

            Assert.Equal("500", PlayerPrefs.GetString("CURRENT_GOLD"));
            Until(() => Host.Show().Contains("Blue (Guest"), "the last player on the board");
            string board = Host.Show();
            Assert.Contains("Board: Master mode", board);
            foreach (string seat in new[] { "Red (Guest", "Yellow (Guest", "Green (Guest" }) Assert.Contains(seat, board);
        }
    }
}
