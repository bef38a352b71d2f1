/*
 * Opens the league popup in each test's constructor and waits up to 120 seconds for the Bronze
 * League row. The tests then check the row's fields, its start button and the join. The row's
 * table code becomes the room name, its wait time carries over to the private table, and the game
 * starts only when that wait is over.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The back end's league tables as StartLeagueGame rows; Start joins the table as a private table.</summary>
    public class LeagueTests : GuestOnMenuTest
    {
        public LeagueTests()
        {
            Do("click ButtonLeague");
            Assert.True(Host.RunUntil(() => Find("Bronze League") != null, 120), Host.Show());
        }

        [Fact]
        public void TwoPlayersJoinALeagueTableAndItsMasterStartsTheGameAfterTheWait()
        {
            HostProcess other = Devices(1)[0];
            StartLeagueGame bronze = Find("Bronze League").GetComponent<StartLeagueGame>();
            Do("click Bronze League/StartBtnLeague");
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "PrivateTableCreated", 120), Host.Show());
            Host.RunFor(0.1f);
            Assert.Equal(bronze.WaitMinutes, PopupProfile.Instance.WaitMinutes);
            Assert.Equal("7000001", PhotonNetwork.room.name);
            Assert.Contains("TextWait: \"Waiting for the league's players...\"", Host.Show());
            Assert.Null(Find("BackButton"));

            other.Send("click ButtonLeague");
            other.WaitForScreen("League: \"Bronze League\"", Wait, Host);
            other.Send("click Bronze League/StartBtnLeague");
            other.WaitFor("^-- scene PrivateTableCreated$", Wait, Host);
            Until(() => PhotonNetwork.room.PlayerCount == 2, "the other player in the league room");
            // With a WaitMinutes of 3, the scene must still be PrivateTableCreated after 178
            // seconds of host time and turn to GamePlay after the last 2.
            Host.RunFor(bronze.WaitMinutes * 60 - 2);
            Assert.Equal("PrivateTableCreated", Engine.ActiveScene);
            Host.RunFor(2);
            Until(() => Engine.ActiveScene == "GamePlay", "the board");
            other.WaitFor("^-- scene GamePlay", Wait, Host);
            // The gold stays at the starting 1000, so joining the league table took no bet.
            Assert.Equal("1000", PlayerPrefs.GetString("CURRENT_GOLD"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ARowShownAgainStartsItsJoinOncePerClick()
        {
            GameObject popup = Find("ImageLeaguePopup");
            // Turning the popup off and on shows its rows again, and the count must still be one,
            // so a row shown again still starts one join per click.
            popup.SetActive(false);
            popup.SetActive(true);
            int clicks = 0;
            // Counts the click's log line; the finally below clears the sink, so later tests don't
            // count into this closure even when the click fails.
            Debug.Sink = line => { if (line == "StartBtnLeague Clicked") clicks++; };
            try { Do("click Bronze League/StartBtnLeague"); }
            finally { Debug.Sink = null; }
            Assert.Equal(1, clicks);
        }

        [Fact]
        public void ARowsStartButtonHidesAfterItsWait()
        {
            StartLeagueGame bronze = Find("Bronze League").GetComponent<StartLeagueGame>();
            Assert.Equal("7000001", bronze.TableCode);
            Assert.Equal("500", bronze.WinGoldAmt);
            Assert.InRange(bronze.WaitMinutes, 1, 5);
            Assert.Contains("Starts in " + bronze.WaitMinutes + " min", Host.Show());
            // The start button's Image stays on until one second before the wait ends and is off
            // 0.2 seconds after it ends. A click then answers that the button is hidden instead of
            // giving the empty success reply.
            Host.RunFor(bronze.WaitMinutes * 60 - 1);
            Assert.True(bronze.StartBtnLeague.GetComponent<Image>().enabled);
            Host.RunFor(1.2f);
            Assert.False(bronze.StartBtnLeague.GetComponent<Image>().enabled);
            Assert.Equal("Bronze League/StartBtnLeague is hidden", Host.Execute("click Bronze League/StartBtnLeague"));
        }
    }
}
