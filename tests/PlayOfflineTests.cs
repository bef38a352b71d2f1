/*
 * Opens the Menu's Play Offline popup before each test, then sets players, names, colours and
 * modes through its buttons and inputs. Play confirms that GamePlay loads with those settings.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The Menu's Play Offline popup sets the game up and opens GamePlay on this device.</summary>
    public class PlayOfflineTests : GameTest
    {
        public PlayOfflineTests()
        {
            Host.Boot("Menu");
            Host.RunFor(0.2f);
            Do("click ButtonPlayOffline");
        }

        void Play()
        {
            Do("click ButtonPlay");
            // If GamePlay has not loaded within five seconds, the current screen text becomes the
            // failure message.
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "GamePlay", 5), Host.Show());
            Host.RunFor(0.2f);
        }

        [Fact]
        public void ThreeNamedPlayersInMasterModeOpenTheBoard()
        {
            Do("click ButtonPlayerUntick1");
            Do("type InputFieldPlayerNames0 Ann");
            Do("type InputFieldPlayerNames1 Bob");
            Do("type InputFieldPlayerNames2 Cy");
            Do("click ButtonMasterMode");
            Play();
            Assert.Equal(3, Utility.NumberOfPlayersPlaying);
            Assert.Equal("Master", Constants.GameMode);
            Assert.Equal(new[] { "Ann", "Bob", "Cy" }, new[] { 0, 1, 2 }.Select(i => GameBoardSetup.instance.Text_PlayerName[i].text));
            Assert.Contains("Master mode", Host.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ANameOverFifteenCharactersIsRefused()
        {
            // Sixteen characters, one over the limit: the scene stays on Menu and the popup shows
            // the refusal message.
            Do("type InputFieldPlayerNames0 Abcdefghijklmnop");
            Do("click ButtonPlay");
            Host.RunFor(0.5f);
            Assert.Equal("Menu", Engine.ActiveScene);
            Assert.Contains("\"Invalid name, maximum 15 characters are allowed\"", Host.Show());
        }

        [Fact]
        public void TheColourPickedForOneSeatColoursTheOthersInTurn()
        {
            // After Blue is picked for seat 0, seat 1 turns out Red.
            Do("click ButtonPinPlayers0");
            Do("click PanelColorsToSelect0/ButtonBlueColor");
            Do("type InputFieldPlayerNames0 Ann");
            Play();
            Assert.Equal((int)Utility.ColorIndex.Blue, GameBoardSetup.GetPlayerColorIndex(0));
            Assert.Equal((int)Utility.ColorIndex.Red, GameBoardSetup.GetPlayerColorIndex(1));
            Assert.Contains("Blue (Ann)", Host.Show());
        }

        [Fact]
        public void TeamPlayWithFourPlayersPairsOppositeSeats()
        {
            Do("click ButtonPlayerUntick2");
            Do("click ButtonTeamUpModeDisable");
            Play();
            Assert.True(Constants.IsTeamUpEnabled);
            Assert.Equal(4, Utility.NumberOfPlayersPlaying);
            // Seat 0 is paired with seat 2, the seat across from it.
            Assert.Contains("team play (Red (Player 1) with Green (Player 3)", Host.Show());
        }
    }
}
