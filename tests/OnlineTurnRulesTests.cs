/*
 * Checks the online turn rules on a single device. The other player, actor 99 at seat 2, exists
 * only as events passed straight to MultiplayerGameController.GotResponse. Start maps seats to
 * actors before the tests feed in turn, dice and pin-move events and check who may roll or pick
 * and which pin autoplay chooses.
 */
using System.Collections.Generic;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>
    /// The rules the online turns rest on, on one device's GamePlay board: the other player (actor 99,
    /// seat 2) is heard only through the events MultiplayerGameController receives.
    /// </summary>
    public class OnlineTurnRulesTests : GameTest
    {
        const int Other = 99;

        MultiplayerGameController Controller { get { return MultiplayerGameController.Instance; } }

        int Me { get { return PhotonNetwork.player.ID; } }

        void Start()
        {
            Constants.GamePlay = Constants.GamePlay_MultiPlayer;
            Constants.GameMode = Constants.GameMode_Classic;
            Constants.IsTeamUpEnabled = false;
            Utility.NumberOfPlayersPlaying = 2;
            // A PhotonManager object is created before the boot so that one exists when the board
            // starts.
            new GameObject("PhotonManager").AddComponent<PhotonManager>();
            Host.Boot("GamePlay");
            // Seats 0 and 2 are tied to this player and actor 99 both in the controller and on the
            // board.
            Controller.PlayerList[2] = Other;
            GameBoardSetup.instance.PhotonPlayerID[0] = Me;
            GameBoardSetup.instance.PhotonPlayerID[2] = Other;
            Host.RunFor(0.2f);
        }

        /// <summary>An event as the relay hands it on.</summary>
        void Receive(byte code, object content, int sender)
        {
            Controller.GotResponse(code, content, sender);
            Host.RunFor(1f);
        }

        void Roll(int sender, int face)
        {
            // The payload is a string-to-int dictionary holding the sender and the face.
            Receive(Constants.SendDiceNo_Event, new Dictionary<string, int> { { Constants.KEY_SENDERID, sender }, { Constants.KEY_DICENUMBER, face } }, sender);
        }

        static void Place(string name, int index)
        {
            PinHandeller pin = Find(name).GetComponent<PinHandeller>();
            pin.CurrentBoardIndex = index;
            pin.CurrentBoardName = pin.transform.parent.GetComponent<PinContainerHandller>().PinPath[index];
            pin.transform.position = pin.CurrentBoardName.transform.position;
        }

        [Fact]
        public void TheTurnGoesToTheSeatOfTheSenderIdAndOnlyThatPlayerMayRollOrPickEachTurn()
        {
            Start();
            Assert.Equal(new[] { 0, 2 }, Controller.PlayerList.Keys);

            Receive(Constants.AssignNextTurn_Event, Other, Other);
            Assert.Equal(2, GameBoardSetup.PlayerTurnIndex);
            Assert.Equal(Other, Controller.PlayerUpdatedSenderId);
            Assert.Contains("Turn: Green", Host.Show());
            Assert.Contains("Next: wait", Host.Show());
            // On another player's turn, neither a tapped dice nor a direct OnDiceClick sets
            // DiceRoll.
            Do("tap Dice");
            Find("Dice").GetComponent<DiceController>().OnDiceClick();
            Assert.False(Controller.DiceRoll);

            Roll(Other, 6);
            Assert.Equal(6, Find("Dice").GetComponent<DiceController>().DiceNumber);
            Assert.Contains("Green_Pin_1 home *", Host.Show());
            // The other player's pin is marked, but its collider is off, so this device cannot tap
            // it.
            Assert.False(Find("Green_Pin_1").GetComponent<BoxCollider>().enabled);

            // Pin index 0 is Green_Pin_1, and it comes out to Green's start square, Square_26.
            Receive(Constants.AssignPlayerPinMove_Event, new Dictionary<string, int> { { Constants.KEY_SENDERID, Other }, { Constants.KEY_SELECTEDPININDEX, 0 } }, Other);
            Assert.Contains("Green_Pin_1 square 0 [Square_26 safe]", Host.Show());

            Receive(Constants.AssignNextTurn_Event, Me, Me);
            Assert.Equal(0, GameBoardSetup.PlayerTurnIndex);
            Assert.Contains("Turn: Red", Host.Show());
            Assert.Contains("Next: tap Dice", Host.Show());
            Do("tap Dice");
            Assert.True(Controller.DiceRoll);

            // Each turn of this player takes a tap on one of its marked pins.
            Roll(Me, 6);
            Do("tap Red_Pin_1");
            Assert.Equal("Red_Pin_1", PinMovement.Instance.SelectedPin.name);
            Receive(Constants.AssignNextTurn_Event, Me, Me);
            Roll(Me, 6);
            Do("tap Red_Pin_2");
            Assert.Equal("Red_Pin_2", PinMovement.Instance.SelectedPin.name);
        }

        /// <summary>My turn on autoplay: a roll of `face`; the bot's pick, which then moves (the pin-move event).</summary>
        string BotPick(int face)
        {
            Receive(Constants.AssignNextTurn_Event, Me, Me);
            // Clearing the old pick ensures the pin read after the roll is the one the bot chose
            // for this roll.
            PinMovement.Instance.SelectedPin = null;
            Roll(Me, face);
            GameObject pin = PinMovement.Instance.SelectedPin;
            // The last character of the name minus '1' gives the zero-based index; "Red_Pin_3"
            // gives 2.
            Receive(Constants.AssignPlayerPinMove_Event, new Dictionary<string, int> { { Constants.KEY_SENDERID, Me }, { Constants.KEY_SELECTEDPININDEX, pin.name[pin.name.Length - 1] - '1' } }, Me);
            return pin.name;
        }

        [Fact]
        public void TheBotCapturesThenBringsAPinOutThenRunsTheFurthestPinOrTheOneAnOpponentIsBehind()
        {
            Start();
            Controller.PlayerAutoPlay.isOn = true;
            Controller.AutoPlay = true;
            // On a 3, Red_Pin_2 goes from 11 to 14 and captures Green_Pin_1. On a 6, a home pin
            // comes out; on a 2, the furthest pin goes from 30 to 32. With Green_Pin_1 moved to
            // 36, a 2 goes to Red_Pin_2 instead, taking it from 14 to 16.
            Place("Red_Pin_1", 30);
            Place("Red_Pin_2", 11);
            Place("Green_Pin_1", 40);
            Assert.Equal("Red_Pin_2", BotPick(3));
            Assert.Contains("Green_Pin_1 home", Host.Show());

            Assert.Equal("Red_Pin_3", BotPick(6));
            Assert.Equal("Red_Pin_1", BotPick(2));

            Place("Green_Pin_1", 36);
            Assert.Equal("Red_Pin_2", BotPick(2));
            Assert.Contains("Red_Pin_1 square 32 [Square_32], Red_Pin_2 square 16 [Square_16], Red_Pin_3 square 0 [Square_0 safe]", Host.Show());
            Assert.Empty(Engine.Errors);
        }
    }
}
