/*
 * Exercises the rewarded-video bonus flow end to end: each test signs in, opens the watch-video
 * popup by clicking until it appears, plays the ad, then checks the message shown and the gold
 * balance, which starts at 1000 and grows by 50 only when the back end accepts the redeem.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The watch-video popup, the rewarded video and the back end's bonus.</summary>
    public class VideoBonusTests : MenuTest
    {
        [Fact]
        public void EachWatchedVideoRedeemsTheBonusOnceOnTheBackEndAndShowsTheNewGold()
        {
            SignIn();
            Host.Boot("Menu");
            Host.RunFor(1.5f);
            ClickUntil("ButtonWatchFreeVideo", () => Find("ImageWatchFreeVideoPopup") != null);
            Assert.Equal("1 Video + 50 Gold", TextOf("BonusGoldAmount"));
            // Each pass adds 50, so 1000 becomes 1050 and then 1100; the second pass proves that a
            // repeat redeem is credited again.
            foreach (string gold in new[] { "1050", "1100" })
            {
                ClickUntil("ButtonWatchAddVideo", () => Message() != null);
                Assert.Equal("Congratulations! You have been Rewarded by 50 Gold", Message());
                // The value Gold() returns, the profile label and the stored preference must all
                // agree after each redeem.
                Assert.Equal(gold, Gold());
                Assert.Equal(gold, PopupProfile.Instance.CurrentGold.text);
                Assert.Equal(gold, PlayerPrefs.GetString(Constants.CURRENT_GOLD));
                Do("click ButtonOk");
            }
            Assert.Null(Find("LoaderPanel"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void ARefusedRedeemShowsTheServersMessageAndKeepsTheGold()
        {
            SignIn();
            // With the stored user id replaced, the redeem is refused and the message must contain
            // that id.
            PlayerPrefs.SetString("USER_ID", "999999");
            ClickUntil("ButtonWatchFreeVideo", () => Find("ImageWatchFreeVideoPopup") != null);
            ClickUntil("ButtonWatchAddVideo", () => Message() != null);
            Assert.Contains("999999", Message());
            Assert.Equal("1000", Gold());
            Assert.Equal("1000", PlayerPrefs.GetString(Constants.CURRENT_GOLD));
        }

        [Fact]
        public void AVideoWatchedWhileTheServerCannotBeReachedShowsTheErrorAndKeepsTheGold()
        {
            SignIn();
            GameHost.GameHost.SetBackendRunning(false);
            // The finally block restores the back end even when the wait fails, so later tests
            // still have a running server.
            try
            {
                GoogleMobileAds.Api.RewardBasedVideoAd.Instance.Show();
                Assert.True(Host.RunUntil(() => Message() != null, Wait), Host.Show());
            }
            finally { GameHost.GameHost.SetBackendRunning(true); }
            Assert.Equal("Cannot connect to destination host", Message());
            Assert.Equal("1000", Gold());
            Assert.Empty(Engine.Errors);
        }
    }
}
