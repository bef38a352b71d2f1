/*
 * Four devices form two team-up tables: this process and one device share a code, and the other
 * two share a second code. All four must reach GamePlay. As in the private-table test, a first
 * table is created and left before the real one. The teams are then read from each Photon player's
 * team_name and room_name properties, and the board line must name this player's partner.
 */
using System.Linq;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Team-up, two teams of two by their share codes, from the Menu button to the board on all four devices.</summary>
    public class TeamUpTests : OnlineTest
    {
        [Fact]
        public void TwoTeamsOfTwoMeetByTheirShareCodesAndAllLoadTheBoardWithTheirTeams()
        {
            HostProcess[] others = Devices(3);
            SignInAsGuest();
            CreateTeamUpTable();
            Do("click BackGame");
            Until(() => Engine.ActiveScene == "Menu", "the Menu after the leave event");
            Host.RunFor(0.1f);

            string code = CreateTeamUpTable();
            Assert.Matches("^[0-9]+$", code);
            JoinTeamUpTable(others[0], code);
            string otherCode = CreateTable(others[1], "ButtonTeamUp", 1, "PrivateTableCreated_TeamUp");
            Assert.NotEqual(code, otherCode);
            JoinTeamUpTable(others[2], otherCode);

            foreach (HostProcess other in others) other.WaitFor("^-- scene GamePlay", Wait, Host);
            Until(() => Engine.ActiveScene == "GamePlay", "the board");
            Assert.Equal("800", PlayerPrefs.GetString("CURRENT_GOLD"));
            // Groups every player by team_name and lists each member's room_name, so each team
            // must hold exactly the two players who used its code.
            var teams = PhotonNetwork.playerList.GroupBy(p => (string)p.customProperties["team_name"]).ToDictionary(t => t.Key, t => t.Select(p => (string)p.customProperties["room_name"]).ToArray());
            Assert.Equal(new[] { code, code }, teams["Team_1"]);
            Assert.Equal(new[] { otherCode, otherCode }, teams["Team_2"]);

            // The one other Team_1 player is this player's partner, whose name the board line must
            // show.
            string partner = Utility.GetUserName(PhotonNetwork.otherPlayers.Single(p => (string)p.customProperties["team_name"] == "Team_1"));
            Until(() => Host.Show().Contains("team play (Red (" + PlayerPrefs.GetString(Constants.USER_NAME) + ") with Green (" + partner + "), Yellow (Guest"), "the teams on the board");
        }
    }
}
