/*
 * Plays online games across several devices. OneOnOneGameTest sets up a 1-on-1 room that this game
 * made, so this device takes the first turn. The tests roll and move on this device, drive the
 * other devices by sending them commands, and wait on their printed screens. Boards are compared
 * by player and pin squares instead of colours, because each device shows its own player as Red.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A 1-on-1 game between this test's game (the room's maker, so the first turn) and another device.</summary>
    public abstract class OneOnOneGameTest : OnlineTest
    {
        /// <summary>
        /// Set by PlayOneOnOne; it is null until that method runs.
        /// </summary>
        protected HostProcess Other;

        protected void PlayOneOnOne()
        {
            Other = Devices(1)[0];
            PlayTogether(new[] { Other }, "Button1On1", "ImagePopupVariation1On1", 0, "ClassicMode");
            // The first turn counts as this device's once PlayerUpdatedSenderId equals this
            // player's actor ID.
            Until(() => Engine.ActiveScene == "GamePlay" && MultiplayerGameController.Instance.PlayerUpdatedSenderId == PhotonNetwork.player.ID, "the first turn, on this device");
        }

        /// <summary>
        /// In a 1-on-1 game the opponent sits at seat 2 and this player at seat 0.
        /// </summary>
        protected static string OtherName { get { return GameBoardSetup.instance.Text_PlayerName[2].text; } }

        protected static string MyName { get { return GameBoardSetup.instance.Text_PlayerName[0].text; } }
    }

    /// <summary>The online game across two devices.</summary>
    public class OnlineGameTests : OneOnOneGameTest
    {
        /// <summary>A tap on the dice, this game's generator seeded so that the roll comes up `face`, which can move a pin.</summary>
        void TapRoll(int face)
        {
            // The seeding works as in the offline tests. The wait ends only when the board shows
            // that face and asks for a pin, so the face must be one that can move a pin.
            int seed = 0;
            do { Random.InitState(++seed); } while (Random.Range(1, 7) != face);
            Random.InitState(seed);
            Do("tap Dice");
            Until(() => Host.Show().Contains("Dice: " + face + " ") && Host.Show().Contains("Next: tap a pin marked *"), "the roll of " + face);
        }

        /// <summary>Each player's pins (by name, as path squares) and whose turn it is: alike on every device whatever its colours.</summary>
        static Dictionary<string, string> Pins(string board)
        {
            // Keys each two-space-indented "Colour (GuestN): …" line by its guest name and strips
            // colour-prefixed pin names, bracketed square names, marks and carriage returns. For
            // example, "Red_Pin_1 square 4 [Square_4] *, Red_Pin_2 home" becomes "1 square 4, 2
            // home". A repeated guest name would make ToDictionary throw.
            Dictionary<string, string> pins = Regex.Matches(board, @"^  \w+ \((Guest\d+)\): (.*)$", RegexOptions.Multiline)
                .ToDictionary(m => m.Groups[1].Value, m => Regex.Replace(m.Groups[2].Value, @"\w+_Pin_| \[[^\]]*\]| \*|\r", ""));
            // The "turn" entry is the guest whose turn it is, so turns compare equal across
            // devices too.
            pins["turn"] = Regex.Match(board, @"Turn: \w+ \((Guest\d+)\)").Groups[1].Value;
            return pins;
        }

        /// <summary>The other device's board as it shows it now.</summary>
        string OthersBoard()
        {
            // Counting the earlier "Board: " headers first means only a board printed after this
            // "show" is accepted.
            int before = Regex.Matches(Other.Output, "Board: ").Count;
            Other.Send("show");
            string board = null;
            Until(() =>
            {
                string output = Other.Output;
                if (Regex.Matches(output, "Board: ").Count == before) return false;
                board = output.Substring(output.LastIndexOf("Board: "));
                // The output can arrive in pieces, so the wait keeps going until the new board's
                // dice line has come through.
                return board.Contains("\n  Dice: ");
            }, "the other's board");
            return board;
        }

        void AssertSameBoard()
        {
            // Retried until both devices agree, because moves may still be on their way.
            Until(() => Pins(Host.Show()).OrderBy(p => p.Key).SequenceEqual(Pins(OthersBoard()).OrderBy(p => p.Key)), "the same board on both devices");
        }

        [Fact]
        public void RollsAndMovesReachTheOtherATimedOutTurnPlaysItselfAndALeaverLosesWithTheWinOnTheBackEnd()
        {
            PlayOneOnOne();
            Assert.Contains("Next: tap Dice", Host.Show());
            TapRoll(6);
            Until(() => Host.Show().Contains("Red_Pin_1 home *"), "the pins a six can move");
            Do("tap Red_Pin_1");
            Until(() => Host.Show().Contains("Red_Pin_1 square 0 [Square_0 safe]") && Host.Show().Contains("Next: tap Dice"), "the move and the six's second roll");
            TapRoll(4);
            Do("tap Red_Pin_1");
            // The other device shows this player as Green; square 4 of this player's path is
            // Square_30 there.
            Other.WaitForScreen("Green_Pin_1 square 4 \\[Square_30\\]", Wait, Host);
            Other.WaitForScreen("Turn: Red \\(Guest.*Next: tap Dice", Wait, Host);

            // The other player does not roll: its turn times out, autoplay rolls (and picks) for it, and this game sees it.
            Other.WaitForScreen("ToggleAutoPlay: toggle on", Wait + 30, Host);
            // After the autoplay roll, the other device passes the turn to this player, who is
            // Green on its screen.
            string dice = Other.WaitForScreen("Dice: \\d   Turn: Green \\(Guest", Wait, Host);
            // The seven characters from "Dice: " hold the face, such as "Dice: 3". This device
            // must show the same face, with the turn on its own colour Red.
            Until(() => Host.Show().Contains(dice.Substring(dice.IndexOf("Dice: "), 7) + "   Turn: Red ("), "the other's roll");
            AssertSameBoard();

            // The other player leaves through escape and the confirm button, which gives this
            // player the win, both on the popup and in the GAMES_WON value stored on the back end.
            Other.Send("key escape", "click ButtonYes");
            Other.WaitFor("^-- scene Menu", Wait, Host);
            Until(() => Find("WinPopup") != null, "the win popup");
            Assert.Equal(MyName, Find("WinPopup/Rank_1/TextPlace_1").GetComponent<Text>().text);
            Until(() => PlayerPrefs.GetString(Constants.GAMES_WON) == "1", "the win on the back end");
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void FourPlayersTakeTheirTurnsRoundTheTableAndOneWhoLeftIsSkipped()
        {
            HostProcess[] others = Devices(3);
            PlayTogether(others, "Button4Players", "ImagePopupVariation4Players", 0, "ClassicMode");
            Until(() => Engine.ActiveScene == "GamePlay" && MultiplayerGameController.Instance.PlayerUpdatedSenderId == PhotonNetwork.player.ID, "the first turn, on this device");

            // Whoever's turn it is rolls (and moves its first pin on a six); the turns as this board shows them.
            List<string> turns = new List<string>();
            // Records each change of turn as this board colours it. This device taps when the turn
            // is Red, its own colour. Every other device also sees itself as Red, so each is sent
            // a dice tap and a tap on its own first pin. A RunInRealTime condition that never
            // holds just waits half a second.
            void PlayRound(int count)
            {
                while (turns.Count < count)
                {
                    string turn = Regex.Match(Host.Show(), @"Turn: (\w+)").Groups[1].Value;
                    if (turns.Count == 0 || turns[turns.Count - 1] != turn) turns.Add(turn);
                    if (turn == "Red" && DiceController.ValidToRoll) Do("tap Dice");
                    if (Host.Show().Contains("Next: tap a pin marked *")) Do("tap Red_Pin_1");
                    foreach (HostProcess other in others) other.Send("tap Dice", "tap Red_Pin_1");
                    HostProcess.RunInRealTime(Host, () => false, 0.5f);
                }
            }
            PlayRound(5);
            Assert.Equal(new[] { "Red", "Yellow", "Green", "Blue", "Red" }, turns);

            // The guest this board shows as Green is found among the others by reading each
            // device's own Red line. Single throws unless exactly one device matches.
            string green = Regex.Match(Host.Show(), @"Green \((Guest\d+)\)").Groups[1].Value;
            HostProcess leaver = others.Single(other => other.WaitForScreen(@"^  Red \(Guest", Wait, Host).Contains("(" + green + ")"));
            leaver.Send("key escape", "click ButtonYes");
            Until(() => Find("PlayerPanel_Green/LeftPlayerPanel") != null, "the player gone from the board");
            // The list carries on to eight entries; from index 4 on it starts with the Red already
            // recorded, and Green's seat is no longer in the order.
            PlayRound(8);
            Assert.Equal(new[] { "Red", "Yellow", "Blue", "Red" }, turns.Skip(4));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void AnOnlineWinGoesToTheBackEndAndItsDataToEveryBoard()
        {
            SignInAsGuest();
            PhotonManager.Instance.ConnectToPhoton();
            Assert.True(Host.RunUntil(() => PhotonNetwork.connectedAndReady, 30));
            Utility.SetProfieToPhotonPlayer();
            // The room is made by hand with two places, and seat 2 is given actor 99. No other
            // device is started in this test.
            PhotonNetwork.CreateRoom("win", new RoomOptions { MaxPlayers = 2 }, null);
            Assert.True(Host.RunUntil(() => PhotonNetwork.inRoom, 30));
            Constants.GamePlay = Constants.GamePlay_MultiPlayer;
            Constants.GameType = Constants.GAMETYPE_1_ON_1;
            Constants.IsTeamUpEnabled = false;
            Utility.NumberOfPlayersPlaying = 2;
            Engine.LoadSceneNow("GamePlay");
            MultiplayerGameController.Instance.PlayerList[2] = 99;
            Until(() => MultiplayerGameController.Instance.PlayerUpdatedSenderId == PhotonNetwork.player.ID, "the first turn");

            // Three pins in the win box, the fourth two squares short of it.
            PinContainerHandller mine = GameBoardSetup.instance.GameObject_PinContainer[0].GetComponent<PinContainerHandller>();
            // Pins 1 to 3 go to 57, the finished box, and pin 4 to 55, so a 2 finishes the player.
            for (int i = 0; i < 4; i++)
            {
                PinHandeller pin = mine.Pins[i].GetComponent<PinHandeller>();
                pin.CurrentBoardIndex = i < 3 ? 57 : 55;
                pin.CurrentBoardName = mine.PinPath[pin.CurrentBoardIndex];
            }
            TapRoll(2);
            Do("tap Red_Pin_4");
            Until(() => Find("WinPopup") != null, "the win popup, from the win data");
            // Only this player's game properties have been updated.
            List<int> players = MultiplayerGameController.Instance.PlayerGamePropertiesUpdatedList.Select(p => p.PlayerID).ToList();
            Assert.Equal(new[] { PhotonNetwork.player.ID }, players);
            Assert.Equal(MyName, Find("WinPopup/Rank_1/TextPlace_1").GetComponent<Text>().text);
            Assert.Null(Find("LoaderPanel"));
            Assert.Equal("1", PlayerPrefs.GetString(Constants.GAMES_WON));
            Assert.Contains("Next: game over", Host.Show());
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APausedPlayerMissesItsTurnToTheNewMasterClientAndGetsTheBoardBackOnResume()
        {
            PlayOneOnOne();
            Assert.True(PhotonNetwork.isMasterClient);
            // While this device is paused, the other device takes the turn and rolls, which checks
            // that the game goes on without this player.
            Do("pause");
            Other.WaitForScreen("Turn: Red \\(Guest.*Next: tap Dice", Wait, Host);
            Other.Send("tap Dice");
            Other.WaitForScreen("Dice: \\d   Turn: .*Next: (wait|tap a pin)", Wait, Host);
            Do("resume");
            Until(() => GameBoardSetup.instance.ResponsePopup.activeSelf && GameBoardSetup.instance.ResponsePopup.GetComponent<ResponsePopupHandeller>().TextMsg.text == "Player Connected", "the board sent back");
            // One turn timer counts down: the one running before the board came back stopped.
            float left = MultiplayerGameController.Instance.TimeDuration;
            Host.RunFor(1);
            // With one turn timer, one second takes about one second off. Two timers would take
            // off about two, which is past the 1.5 s limit.
            Assert.True(left - MultiplayerGameController.Instance.TimeDuration < 1.5f, "the turn's seconds went down twice as fast");
            Assert.False(PhotonNetwork.isMasterClient);
            AssertSameBoard();
            // The player who paused comes back with autoplay on.
            Assert.True(Find("ToggleAutoPlay").GetComponent<Toggle>().isOn);
            Assert.Empty(Engine.Errors);
        }
    }
}
