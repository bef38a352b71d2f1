/*
 * Checks the rules that online joining follows, with extra device processes as the other players.
 * A random four-player join enters only an open room of the same kind and bet. A private table is
 * joined only with at least its bet in gold. Team-up players go on the team of the share code they
 * join, whatever order they come in.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The rules that online matchmaking rests on: random join by kind, mode and bet; the private table list's bet check; team assignment by share code.</summary>
    public class MatchmakingRulesTests : OnlineTest
    {
        [Fact]
        public void ARandomJoinTakesOnlyAnOpenRoomOfItsKindWithTheSameBet()
        {
            HostProcess[] others = Devices(3);
            SignInAsGuest();
            string table = CreateTable(others[0], "ButtonPrivateTable", 0, "PrivateTableCreated");
            Open("Button4Players", "ImagePopupVariation4Players", 0);
            Do("click ButtonPlay");
            Until(() => Message() == "Searching Player... Please wait!", "a room of its own");
            // The other device's private table has the same bet choice 0, yet this search must
            // open its own room instead of taking that table.
            Assert.NotEqual(table, PhotonNetwork.room.Name);

            // A player with bet choice 1 keeps searching elsewhere, while one with bet choice 0
            // joins. A second of real time with a never-true condition then shows that no further
            // player came in.
            Play(others[1], "Button4Players", 1, "ClassicMode");
            others[1].WaitForScreen("Searching Player", Wait, Host);
            Play(others[2], "Button4Players", 0, "ClassicMode");
            Until(() => PhotonNetwork.room.PlayerCount == 2, "the player with the same bet");
            HostProcess.RunInRealTime(Host, () => false, 1);
            Assert.Equal(2, PhotonNetwork.room.PlayerCount);
        }

        [Fact]
        public void APrivateTableIsJoinedOnlyWithAtLeastItsBetInGold()
        {
            HostProcess creator = Devices(1)[0];
            SignInAsGuest();
            string table = CreateTable(creator, "ButtonPrivateTable", 1, "PrivateTableCreated");
            // Bet choice 1 is a 200 bet, as the stored bet after joining shows: 100 gold is
            // refused with the buy-gold message, and 200 is enough.
            PlayerPrefs.SetString("CURRENT_GOLD", "100");
            Do("click ButtonPrivateTable");
            Until(() => Find("ImagePopupVariationPrivateTable") != null, "the private table popup");
            Do("type InputFieldRoomCode " + table);
            Do("click JoinTable");
            Until(() => Message() == "Please Buy Gold", "the gold message");
            Assert.False(PhotonNetwork.inRoom);

            Do("click ButtonOk");
            PlayerPrefs.SetString("CURRENT_GOLD", "200");
            Do("click JoinTable");
            Until(() => Engine.ActiveScene == "PrivateTableCreated", "the table");
            Assert.Equal(200, Constants.UserBetAmount);
        }

        static string[] Teams(string code)
        {
            // Team names of the players whose room_name property equals the share code; a player
            // without that property is left out.
            return PhotonNetwork.playerList.Where(p => (string)p.customProperties["room_name"] == code).Select(p => (string)p.customProperties["team_name"]).ToArray();
        }

        [Fact]
        public void TeamUpPlayersJoinTheTeamOfTheirShareCodeInWhateverOrderTheyCome()
        {
            HostProcess[] others = Devices(3);
            SignInAsGuest();
            string code = CreateTeamUpTable();
            Assert.Equal(new[] { "Team_1" }, Teams(code));
            string otherCode = CreateTable(others[0], "ButtonTeamUp", 1, "PrivateTableCreated_TeamUp");
            Until(() => Teams(otherCode).SequenceEqual(new[] { "Team_2" }), "the second creator's own team");
            JoinTeamUpTable(others[1], code);
            Until(() => Teams(code).SequenceEqual(new[] { "Team_1", "Team_1" }), "the first code's partner in its team");
            JoinTeamUpTable(others[2], otherCode);
            Until(() => Teams(otherCode).SequenceEqual(new[] { "Team_2", "Team_2" }), "the second code's partner in its team");
            Assert.Equal(new[] { "Team_1", "Team_1" }, Teams(code));
        }
    }
}
