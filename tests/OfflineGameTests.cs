/*
 * Drives offline games on the GamePlay scene through the test host. Each test sets the static game
 * settings, boots the scene and plays it. A roll comes either from a real tap on the dice, with
 * Unity's generator seeded so the first draw gives the wanted face, or from writing the face
 * straight into the dice. Pins move by taps. Results are read from the Host.Show() board text,
 * from static fields such as GameBoardSetup.PlayerTurnIndex and NumberOfMovablePins, and from
 * scene components. Start must run before any helper that looks up board objects.
 */
using System.Collections.Generic;
using System.Threading;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The offline game on the GamePlay scene, as the Menu's offline popup leaves it set up.</summary>
    public class OfflineGameTests : GameTest
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so the colour and name lists left in
        /// Utility's static state by an earlier test are emptied here before each one.
        /// </summary>
        public OfflineGameTests()
        {
            Constants.GamePlay = Constants.GamePlay_Local;
            Utility.SetPlayerSeletedColorList(new List<KeyValuePair<int, int>>());
            Utility.SetPlayerNameList(new List<KeyValuePair<int, string>>());
        }

        /// <summary>
        /// The settings are written before Host.Boot, and a second call re-boots the scene with new
        /// ones (the Master-mode test does this). The 0.2 s run lets the scene's first frames pass
        /// before the test acts.
        /// </summary>
        void Start(int players, string mode = "Classic", bool team = false)
        {
            Utility.NumberOfPlayersPlaying = players;
            Constants.GameMode = mode;
            Constants.IsTeamUpEnabled = team;
            Host.Boot("GamePlay");
            Host.RunFor(0.2f);
        }

        /// <summary>
        /// Looked up again on every use, so it still finds the dice after Start re-boots the scene.
        /// </summary>
        static DiceController Dice { get { return Find("Dice").GetComponent<DiceController>(); } }

        static PinHandeller Pin(string name) { return Find(name).GetComponent<PinHandeller>(); }

        /// <summary>
        /// Seat 0 is Red in these tests, so Container(0) is Red's container.
        /// </summary>
        static PinContainerHandller Container(int seat) { return GameBoardSetup.instance.GameObject_PinContainer[seat].GetComponent<PinContainerHandller>(); }

        /// <summary>
        /// Any child under the pin's transform counts as the mark that it may move; the board text
        /// shows the same pins with a trailing "*".
        /// </summary>
        static bool Marked(string pin) { return Find(pin).transform.childCount > 0; }

        /// <summary>A tap on the dice, the engine's generator seeded so that the roll comes up `face`.</summary>
        void TapRoll(int face)
        {
            // Tries seeds 1, 2, 3… until the first Range(1, 7) draw after seeding equals face (the
            // upper bound is exclusive, so draws run 1 to 6). A face outside 1 to 6 would never
            // end the loop.
            int seed = 0;
            do { Random.InitState(++seed); } while (Random.Range(1, 7) != face);
            // Re-seeding with the found seed resets the generator, so the roll started by the tap
            // draws the same value. The game can still override it, as the forced-six test shows
            // with a tap seeded for 2 that comes up 6.
            Random.InitState(seed);
            Do("tap Dice");
            // The 5 ms sleeps let real time pass between frames while the dice is rolling. The
            // extra second after that gives the game time to mark pins or pass the turn.
            while (DiceController.IsRolling) { Host.Frame(); Thread.Sleep(5); }
            Host.RunFor(1f);
        }

        /// <summary>The dice shows `face` by its own code path (as a roll that came over the network).</summary>
        void Roll(int face)
        {
            // This skips the tap and the generator. ValidToRoll is cleared, then the face is set
            // both in DiceNumber and through SetDiceNumber, and the game acts on it during the
            // following second.
            DiceController.ValidToRoll = false;
            Dice.DiceNumber = face;
            Dice.SetDiceNumber(face);
            Host.RunFor(1f);
        }

        void Move(string pin)
        {
            Do("tap " + pin);
            // Two seconds covers the pin's walk and the turn decision that follows it.
            Host.RunFor(2f);
        }

        /// <summary>Puts a pin on square `index` of its path (test set-up).</summary>
        static void Place(string name, int index)
        {
            // Index and square name are set together, and the square is taken from the path of the
            // container the pin hangs under, so the pin's data and its position agree. The index
            // must lie inside PinPath. These tests use 57 as the finished box and 55 as two
            // squares short of it.
            PinHandeller pin = Pin(name);
            pin.CurrentBoardIndex = index;
            pin.CurrentBoardName = pin.transform.parent.GetComponent<PinContainerHandller>().PinPath[index];
            pin.transform.position = pin.CurrentBoardName.transform.position;
        }

        [Fact]
        public void TwoPlayersRollMoveAndCaptureByTaps()
        {
            Start(2);
            Assert.Contains("Red (Player 1): Red_Pin_1 home, Red_Pin_2 home", Host.Show());
            Assert.Contains("Turn: Red (Player 1)   Next: tap Dice", Host.Show());

            // Red's 3 with every pin home moves nothing, so the turn passes to Yellow at seat 1.
            // Yellow's 6 brings Yellow_Pin_1 out to Square_13, and the six keeps the turn with
            // Yellow.
            TapRoll(3);
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            TapRoll(6);
            Assert.Contains("Yellow_Pin_1 home *", Host.Show());
            Move("Yellow_Pin_1");
            Assert.Contains("Yellow_Pin_1 square 0 [Square_13 safe]", Host.Show());
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            TapRoll(2);
            Move("Yellow_Pin_1");

            // Red goes 0, then 6, then 11 (6, 6, 5), and the turn passes to Yellow after the 5.
            // Yellow's 1 takes its pin from square 2 to square 3, on Square_16.
            TapRoll(6);
            Move("Red_Pin_1");
            TapRoll(6);
            Move("Red_Pin_1");
            TapRoll(5);
            Move("Red_Pin_1");
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            TapRoll(1);
            Move("Yellow_Pin_1");
            Assert.Contains("Yellow_Pin_1 square 3 [Square_16]", Host.Show());

            // Red goes 11 + 5 = 16 and lands on Square_16, which sends Yellow_Pin_1 home; the
            // capture keeps the turn with Red. There were eight rolls in all (3, 6, 2, 6, 6, 5, 1,
            // 5), and three of them were sixes.
            TapRoll(5);
            Move("Red_Pin_1");
            string board = Host.Show();
            Assert.Contains("Red_Pin_1 square 16 [Square_16]", board);
            Assert.Contains("Yellow_Pin_1 home", board);
            Assert.Contains("Dice: 5   Turn: Red (Player 1)   Next: tap Dice", board);
            GameSoundManger sounds = Find("GameSoundManger").GetComponent<GameSoundManger>();
            Assert.Equal(8, sounds.DiceRoll.PlayCount);
            Assert.Equal(3, sounds.Got6OnDice.PlayCount);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APinLeavesHomeOnASixAndASixRollsAgain()
        {
            Start(2);
            // A 5 with all pins home leaves nothing to move, so the turn goes to Yellow. Yellow's
            // 6 makes all four home pins movable.
            Roll(5);
            Assert.Equal(0, GameBoardSetup.NumberOfMovablePins);
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            Roll(6);
            Assert.Equal(4, GameBoardSetup.NumberOfMovablePins);
            Move("Yellow_Pin_2");
            Assert.Equal(0, Pin("Yellow_Pin_2").CurrentBoardIndex);
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            // On a 4 only the pin already out is marked, because home pins leave only on a six.
            // After 0 + 4 = 4 the turn returns to Red.
            Roll(4);
            Assert.True(Marked("Yellow_Pin_2"));
            Assert.False(Marked("Yellow_Pin_1"));
            Move("Yellow_Pin_2");
            Assert.Equal(4, Pin("Yellow_Pin_2").CurrentBoardIndex);
            Assert.Equal(0, GameBoardSetup.PlayerTurnIndex);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FourNonSixesWithAllPinsHomeForceASix()
        {
            Start(2);
            // Each of Red's four taps must show its seeded face, and Yellow's 3 each time hands
            // the turn back. The fifth tap, seeded for 2, then shows 6 with all four pins movable.
            foreach (int face in new[] { 1, 2, 3, 4 })
            {
                TapRoll(face);
                Assert.Equal(face, Dice.DiceNumber);
                Roll(3);
            }
            TapRoll(2);
            Assert.Equal(6, Dice.DiceNumber);
            Assert.Equal(4, GameBoardSetup.NumberOfMovablePins);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void TheThirdSixInARowLosesTheTurn()
        {
            Start(2);
            // Red's six count is 2 after the first two sixes; the third 6 leaves no movable pin
            // and hands the turn over. The pin stays at 6 and the count goes back to 0.
            Roll(6);
            Move("Red_Pin_1");
            Roll(6);
            Move("Red_Pin_1");
            Roll(6);
            Assert.Equal(0, GameBoardSetup.NumberOfMovablePins);
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            Assert.Equal(6, Pin("Red_Pin_1").CurrentBoardIndex);
            Assert.Equal(0, Container(0).GetPlayerSixCount);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ACaptureSendsThePinHomeAndRollsAgainExceptOnASafeSquare()
        {
            Start(2);
            // Red 10 + 4 = 14. Yellow's path starts at Square_13, so its index 1 sits on Square_14
            // and that pin is sent home; the capture keeps the turn with Red.
            Place("Red_Pin_1", 10);
            Place("Yellow_Pin_1", 1);
            Roll(4);
            Move("Red_Pin_1");
            Assert.Equal(-1, Pin("Yellow_Pin_1").CurrentBoardIndex);
            Assert.True(Container(0).OpponentPinBite);
            Assert.Equal(0, GameBoardSetup.PlayerTurnIndex);

            // Red 17 + 4 = 21 meets Yellow_Pin_2 on a square tagged StopPoint. Neither pin is
            // taken, and the turn passes to Yellow.
            Place("Red_Pin_1", 17);
            Place("Yellow_Pin_2", 8);
            Roll(4);
            Move("Red_Pin_1");
            Assert.Equal("StopPoint", Pin("Red_Pin_1").CurrentBoardName.tag);
            Assert.Equal(8, Pin("Yellow_Pin_2").CurrentBoardIndex);
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void OutsideClassicTheHomeColumnOpensOnlyAfterACapture()
        {
            Start(2);
            // In Classic, 48 + 4 reaches into the home column, so the pin is marked and the column
            // keeps its open RedCell material.
            Place("Red_Pin_1", 48);
            Roll(4);
            Assert.True(Marked("Red_Pin_1"));
            Assert.Equal("RedCell (Instance)", Find("Red_HomeColumn_1").GetComponent<MeshRenderer>().material.name);

            // Master mode shows the column as blocked, and tapping it opens the popup about a
            // kill. The same 48 + 4 move is refused, and Yellow's 2 with every pin home passes the
            // turn back to Red.
            Start(2, "Master");
            Assert.Equal("Red_Block (Instance)", Find("Red_HomeColumn_1").GetComponent<MeshRenderer>().material.name);
            Do("tap Red_HomeColumn_1");
            Assert.NotNull(Find("PopupKill1ToEnter"));
            Place("Red_Pin_1", 48);
            Roll(4);
            Assert.Equal(0, GameBoardSetup.NumberOfMovablePins);
            Assert.Equal(1, GameBoardSetup.PlayerTurnIndex);
            Roll(2);

            // Yellow's path starts 13 squares on, so index 36 is the square Red reaches with 48 +
            // 1 = 49. Capturing there opens Red's column, and the capture's extra roll of 4 takes
            // the pin from 49 to 53, which the board shows as home column 3.
            Place("Yellow_Pin_1", 49 - 13);
            Roll(1);
            Move("Red_Pin_1");
            Assert.True(Container(0).OpponentPinBite);
            Assert.Equal("RedCell (Instance)", Find("Red_HomeColumn_1").GetComponent<MeshRenderer>().material.name);
            Roll(4);
            Move("Red_Pin_1");
            Assert.Contains("Red_Pin_1 home column 3", Host.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void PlayersTakeRanksAsTheyFinishAndTheWinPopupGoesBackToTheLobby()
        {
            // The pairs map seat to colour and seat to name; the board then shows seat 0 as Green
            // (Ann).
            Utility.SetPlayerSeletedColorList(new List<KeyValuePair<int, int>> { new(0, 2), new(1, 3), new(2, 0), new(3, 1) });
            Utility.SetPlayerNameList(new List<KeyValuePair<int, string>> { new(0, "Ann"), new(1, "Bob"), new(2, "Cid"), new(3, "Player 4") });
            Start(3);
            Assert.Contains("Green (Ann)", Host.Show());
            foreach (string colour in new[] { "Green", "Blue" })
            {
                // Three pins finished and the fourth at 55, so a roll of 2 finishes the player.
                // After Green and Blue finish, only Red remains, which ends the game with Red
                // ranked 3.
                for (int i = 1; i <= 3; i++) Place(colour + "_Pin_" + i, 57);
                Place(colour + "_Pin_4", 55);
                Roll(2);
                Move(colour + "_Pin_4");
            }
            Assert.Equal("1", Find("PlayerPanel_Green/Rank/TextRank").GetComponent<Text>().text);
            Assert.Equal("2", Find("PlayerPanel_Blue/Rank/TextRank").GetComponent<Text>().text);
            Assert.Equal("3", Find("PlayerPanel_Red/Rank/TextRank").GetComponent<Text>().text);
            Assert.True(GameBoardSetup.instance.GameFinished);
            // With three players the win popup has rows Rank_1 to Rank_3 only, named in finishing
            // order.
            for (int rank = 1; rank <= 3; rank++)
                Assert.Equal(new[] { "Ann", "Bob", "Cid" }[rank - 1], Find("WinPopup/Rank_" + rank + "/TextPlace_" + rank).GetComponent<Text>().text);
            Assert.Null(Find("WinPopup/Rank_4"));
            Assert.Equal(1, Find("GameSoundManger").GetComponent<GameSoundManger>().WinnerScreen.PlayCount);
            Assert.Empty(Engine.Errors);

            // The lobby button loads Menu through Engine.SceneBuilders. If no builder is
            // registered, a no-op one is added for this click and removed in finally, so later
            // tests find the registry unchanged.
            bool placeholder = !Engine.SceneBuilders.ContainsKey("Menu");
            if (placeholder) Engine.SceneBuilders["Menu"] = () => { };
            try
            {
                Do("click WinPopup/ButtonLobby");
                Host.Frame();
                Assert.Equal("Menu", Engine.ActiveScene);
            }
            finally { if (placeholder) Engine.SceneBuilders.Remove("Menu"); }
        }

        [Fact]
        public void InTeamPlayAFinishedPlayerMovesThePartnersPinsAndTheTeamWins()
        {
            // Team play with four seats. Red, with three pins finished, moves Red_Pin_1 from 10 to
            // 14, and its partner's pin Green_Pin_1 at 40 is left in place.
            Start(4, "Classic", true);
            for (int i = 2; i <= 4; i++) Place("Red_Pin_" + i, 57);
            Place("Red_Pin_1", 10);
            Place("Green_Pin_1", 40);
            Roll(4);
            Move("Red_Pin_1");
            Assert.Equal(40, Pin("Green_Pin_1").CurrentBoardIndex);

            Place("Green_Pin_1", 57);
            Place("Red_Pin_1", 56);
            // Three rolls that move nothing take the turn round to Red, and Red's 1 moves its last
            // pin from 56 to 57, so Red's container counts as won.
            foreach (int face in new[] { 2, 3, 3, 1 }) Roll(face);
            Move("Red_Pin_1");
            Assert.True(Container(0).IsContaineralreadyWins);
            // Three more idle rolls bring the turn back to seat 0. Red, already finished, then
            // rolls a 6; the turn shows Green's seat 2 and Green_Pin_4 is marked. Moving it 51 + 6
            // = 57 finishes the team.
            foreach (int face in new[] { 2, 3, 3 }) Roll(face);
            Assert.Equal(0, GameBoardSetup.PlayerTurnIndex);
            Place("Green_Pin_2", 57);
            Place("Green_Pin_3", 57);
            Place("Green_Pin_4", 51);
            Roll(6);
            Assert.Equal(2, GameBoardSetup.PlayerTurnIndex);
            Assert.True(Marked("Green_Pin_4"));
            Move("Green_Pin_4");
            Assert.Equal("TEAM A", Find("TeamUpWinPopup/TextWinnerTeam").GetComponent<Text>().text);
            Assert.Equal("Player 3", Find("TextWinner_2").GetComponent<Text>().text);
            Assert.Equal("Player 4", Find("TextLooser_2").GetComponent<Text>().text);
            Assert.Empty(Engine.Errors);
        }
    }
}
