using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Job 18: the back end's league tables as StartLeagueGame rows; Start joins the table as a private table.</summary>
    public class LeagueTests : GuestOnMenuTest
    {
        public LeagueTests()
        {
            Do("click ButtonLeague");
            Assert.True(Host.RunUntil(() => Find("Bronze League") != null, 120), Host.Show());
        }

        [Fact]
        public void ARowsStartButtonHidesAfterItsWait()
        {
            StartLeagueGame bronze = Find("Bronze League").GetComponent<StartLeagueGame>();
            Assert.Equal("7000001", bronze.TableCode);
            Assert.Equal("500", bronze.WinGoldAmt);
            Assert.InRange(bronze.WaitMinutes, 1, 5);
            Assert.Contains("Starts in " + bronze.WaitMinutes + " min", Host.Show());
            Host.RunFor(bronze.WaitMinutes * 60 - 1);
            Assert.True(bronze.StartBtnLeague.GetComponent<Image>().enabled);
            Host.RunFor(1.2f);
            Assert.False(bronze.StartBtnLeague.GetComponent<Image>().enabled);
            Assert.Equal("Bronze League/StartBtnLeague is hidden", Host.Execute("click Bronze League/StartBtnLeague"));
        }
    }
}
