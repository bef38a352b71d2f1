/*
 * Plays 1-on-1 online from the Menu, with this game and other devices each run as a host process.
 * Two guests who pick the same mode and bet pay the bet and both reach a two-seat board that shows
 * the other player. A bet above the player's gold only shows a message and joins no room.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>1 on 1 online, from the Menu button to the board on both devices.</summary>
    public class OneOnOneTests : OnlineTest
    {
        [Fact]
        public void TwoGuestsWithTheSameModeAndBetMeetPayTheBetAndBothLoadTheBoard()
        {
            HostProcess other = Devices(1)[0];
            PlayTogether(new[] { other }, "Button1On1", "ImagePopupVariation1On1", 1, "ClassicQuick");
            Until(() => Engine.ActiveScene == "GamePlay", "the board");

            // A guest starts with 1000 gold, as the second test shows, so the bet picked here
            // costs 200.
            Assert.Equal("800", PlayerPrefs.GetString("CURRENT_GOLD"));
            Until(() => Host.Show().Contains("Green (Guest"), "the other player on the board");
            string board = Host.Show();
            Assert.Contains("Board: Quick mode", board);
            Assert.Contains("Red (Guest", board);
            // A two-player board seats Red and Green only.
            Assert.DoesNotContain("Yellow (", board);
            other.WaitForScreen("Green \\(Guest", Wait, Host);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ABetAboveThePlayersGoldShowsItsMessageAndJoinsNoRoom()
        {
            SignInAsGuest();
            Open("Button1On1", "ImagePopupVariation1On1", 5);
            Do("click ButtonPlay");
            Host.RunFor(1);
            Assert.Equal("Please Buy Gold", Message());
            Assert.False(PhotonNetwork.inRoom);
            Assert.Equal("1000", PlayerPrefs.GetString("CURRENT_GOLD"));
        }
    }
}
