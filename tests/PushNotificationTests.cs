/*
 * Feeds push payloads through the host's push command and checks how each kind is handled: the
 * device token at sign-in, the challenge popup, and gold updates. Gold under the key gold is
 * ignored. Gold under data, datareferral or datawithdrawalreject sets both the shown gold and
 * CURRENT_GOLD. The JoinNow tests cover the guards before joining a challenge: a bet above the
 * player's gold asks to buy gold, and an empty table code does nothing.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>The device token, and the pushes that the host delivers as the push service would.</summary>
    public class PushNotificationTests : MenuTest
    {
        /// <summary>
        /// Other tests derive variants by string replacement, so the quoted 200 and the table code
        /// must each appear only once.
        /// </summary>
        const string Challenge = "push {\"challengefriend\":{\"TableCode\":\"1234567\",\"BetAmt\":\"200\",\"UserName\":\"Bob\",\"Pic\":\"\"}}";

        [Fact]
        public void TheTokenIsStoredAChallengeOpensItsPopupAndAGoldPushSetsTheGold()
        {
            SignIn();
            Assert.Equal("push-" + SystemInfo.deviceUniqueIdentifier, Preferences.GetDeviceToken());

            Do(Challenge);
            // One frame lets the popup appear before its text is read.
            Host.Frame();
            Assert.Equal("Bob Challenged you for a match.(Bet: 200)", TextOf("ChallengePopup(Clone)/mSG"));
            Do("click LaterJoin");
            Host.Frame();
            Assert.Null(Find("ChallengePopup(Clone)"));

            Do("push {\"gold\":{\"Gold\":\"4321\"}}");
            // The gold key leaves the gold at 1000; the data key below changes it.
            Assert.Equal("1000", Gold());
            Do("push {\"data\":{\"Gold\":\"4321\"}}");
            Assert.Equal("4321", Gold());
            Assert.Equal("4321", PlayerPrefs.GetString("CURRENT_GOLD"));
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData("datareferral")]
        [InlineData("datawithdrawalreject")]
        public void ReferralAndWithdrawalRejectPushesSetTheGoldFromTheirLowerCaseField(string key)
        {
            SignIn();
            Do("push {\"" + key + "\":{\"gold\":\"2500\",\"UserName\":\"Ann\"}}");
            Assert.Equal("2500", Gold());
            Assert.Equal("2500", PlayerPrefs.GetString("CURRENT_GOLD"));
        }

        [Fact]
        public void JoinNowForABetAboveTheGoldAsksToBuyGold()
        {
            SignIn();
            Do(Challenge.Replace("\"200\"", "\"5000\""));
            Host.Frame();
            Do("click JoinNow");
            Assert.True(Host.RunUntil(() => Message() != null, Wait), Host.Show());
            Assert.Equal("Please Buy Gold", Message());
            // Refused before any Photon room was joined.
            Assert.False(PhotonNetwork.inRoom);
        }

        [Fact]
        public void JoinNowWithoutATableCodeDoesNothing()
        {
            SignIn();
            Do(Challenge.Replace("1234567", ""));
            Host.Frame();
            Do("click JoinNow");
            Host.RunFor(0.5f);
            // Neither the challenge flag nor a loader is set, and the popup stays open.
            Assert.False(PushNotificationDataFields.ChallengeGame);
            Assert.Null(Find("LoaderPanel"));
            Assert.NotNull(Find("ChallengePopup(Clone)"));
        }
    }
}
