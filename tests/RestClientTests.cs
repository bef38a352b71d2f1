/*
 * Calls every RestClient endpoint against the running back end and checks that each reply's
 * message reaches the success callback. Further tests cover the failure path and the purchase-page
 * redirect. Open boots the Menu and takes the RestClient component from the scene. Reply joins the
 * callback pair into one string and runs frames until either callback fires. Each theory case
 * registers two fresh Facebook users under a new GUID, the second listing the first as a friend.
 * It then stores the second as the current profile and sets the shared values several calls read.
 */
using System;
using AssemblyCSharp;
using UnityEngine;
using Xunit;

namespace Tests
{
    /// <summary>Each RestClient call reaches its endpoint and hands the reply, or the error text, to its callback.</summary>
    public class RestClientTests : GameTest
    {
        RestClient rest;

        void Open()
        {
            Host.Boot("Menu");
            Host.Frame();
            rest = Find("RestClient").GetComponent<RestClient>();
        }

        string Reply(Action<OnApiSuccess, OnApiFailure> call)
        {
            string reply = null;
            // Both callbacks write the same variable, so the wait ends on whichever arrives. The
            // failure prefix keeps an error from passing for a reply.
            call(r => reply = r, e => reply = "failure: " + e);
            // A call that never answers fails here after 120 game seconds instead of hanging the
            // test.
            Assert.True(Host.RunUntil(() => reply != null, 120));
            return reply;
        }

        ModelSocialProfile.FbUserProfile Register(string facebookId, string friends)
        {
            // User_Type is set to Facebook before registering and stays so for the rest of the
            // test.
            Constants.User_Type = "Facebook";
            ModelSocialProfile.FbUserProfile profile = new ModelSocialProfile.FbUserProfile { facebookid = facebookId, fbFriends = friends };
            // The reply is parsed as ModelSuccesFailure; the first entry of data is the saved
            // profile, carrying the userId and refferCode used by later cases.
            return JsonUtility.FromJson<ModelSocialProfile.ModelSuccesFailure>(Reply((s, f) => rest.RegisterOrUpdateUser(profile, s, f))).data[0];
        }

        [Theory]
        [InlineData("RegisterOrUpdateUser", "User updated")]
        [InlineData("GetCountryList", "Countries")]
        [InlineData("GetProfilePicList", "Avatars")]
        [InlineData("GetVideoBonusGold", "Video bonus")]
        [InlineData("ReedemVideoBonus", "Video bonus redeemed")]
        [InlineData("GetFacebookFreindList", "1 friends playing")]
        [InlineData("BuddyFreindList", "0 buddies")]
        [InlineData("SendGoldWithdrawRequest", "Withdrawal request of 100 gold received")]
        [InlineData("SendTeamUpPlayRequest", "Share code ")]
        [InlineData("SendTeamUpJoinRequest", "Invalid code 0")]
        [InlineData("SendGoldPurcahseData", "Payment not verified: the receipt is not valid")]
        [InlineData("SendClaimRequest", "Refer code redeemed: 500 gold added")]
        [InlineData("UpadteCountryData", "Country updated")]
        [InlineData("UpdateProfilePicNameData", "Profile updated")]
        [InlineData("SendUserBetData", "Bet of 100 gold placed")]
        [InlineData("CheckUserStatus", "Presence")]
        [InlineData("SendGameWinnerUserData", "Winning amount of 200 gold added")]
        [InlineData("GetLeaguePlayersList", "League players")]
        [InlineData("GetInAppGoldPurchaseList", "Gold plans")]
        [InlineData("GetBetList", "Bet amounts")]
        [InlineData("SendChallengeFreindData", "Challenge sent to Player")]
        [InlineData("SendBuddyRequestCheckerData", "Player details")]
        [InlineData("SendBuddyRequestAcceptedData", " added as buddy")]
        [InlineData("SendBuddyRequestRemoveBuddy", " is not your buddy")]
        public void EachCallReachesItsEndpointAndHandsTheReplyToItsCallback(string call, string message)
        {
            Open();
            // A new id per case keeps these users and room names apart from any made before.
            string id = Guid.NewGuid().ToString("N");
            ModelSocialProfile.FbUserProfile friend = Register("fb-friend-" + id, "");
            // This user lists the first one's facebookid as a friend, which is why
            // GetFacebookFreindList expects 1 friend playing.
            ModelSocialProfile.FbUserProfile me = Register("fb-me-" + id, "fb-friend-" + id);
            new Preferences().SetUserProfile(me);
            // These values are set ahead of the call because several cases pass no bet, country or
            // name themselves, yet their replies are checked.
            Constants.UserBetAmount = 100;
            PopupProfile.Instance.SelectedCountryID = "1";
            PopupProfile.Instance.UserNameEditProfile.text = "Neo";
            string reply = Reply((s, f) =>
            {
                switch (call)
                {
                    case "RegisterOrUpdateUser": rest.RegisterOrUpdateUser(me, s, f); break;
                    case "GetCountryList": rest.GetCountryList(s, f); break;
                    case "GetProfilePicList": rest.GetProfilePicList(s, f); break;
                    case "GetVideoBonusGold": rest.GetVideoBonusGold(s, f); break;
                    case "ReedemVideoBonus": rest.ReedemVideoBonus(s, f); break;
                    case "GetFacebookFreindList": rest.GetFacebookFreindList(s, f); break;
                    case "BuddyFreindList": rest.BuddyFreindList(s, f); break;
                    case "SendGoldWithdrawRequest": rest.SendGoldWithdrawRequest("100", "thanks", "PayPal", s, f); break;
                    case "SendTeamUpPlayRequest": rest.SendTeamUpPlayRequest("team_up", "Classic", "100", "play", s, f); break;
                    // Code 0 matches no table, so the expected reply is the invalid-code message.
                    case "SendTeamUpJoinRequest": rest.SendTeamUpJoinRequest("join", "0", s, f); break;
                    case "SendGoldPurcahseData": rest.SendGoldPurcahseData("1", "unpaid", s, f); break;
                    // Redeems the friend's own refer code, which the expected reply credits with
                    // 500 gold.
                    case "SendClaimRequest": rest.SendClaimRequest(friend.refferCode, s, f); break;
                    case "UpadteCountryData": rest.UpadteCountryData(s, f); break;
                    case "UpdateProfilePicNameData": rest.UpdateProfilePicNameData(s, f); break;
                    case "SendUserBetData": rest.SendUserBetData(s, f, "one_on_one", "room-" + id); break;
                    case "CheckUserStatus": rest.CheckUserStatus(s, f, "room-" + id); break;
                    case "SendGameWinnerUserData": rest.SendGameWinnerUserData(s, f, me.userId, "200", "one_on_one", "room-" + id); break;
                    case "GetLeaguePlayersList": rest.GetLeaguePlayersList(s, f); break;
                    case "GetInAppGoldPurchaseList": rest.GetInAppGoldPurchaseList(s, f); break;
                    case "GetBetList": rest.GetBetList(s, f); break;
                    case "SendChallengeFreindData": rest.SendChallengeFreindData(s, f, "1234567", "100", friend.userId, me.userId); break;
                    case "SendBuddyRequestCheckerData": rest.SendBuddyRequestCheckerData(s, f, "table", me.userId, friend.userId); break;
                    case "SendBuddyRequestAcceptedData": rest.SendBuddyRequestAcceptedData(s, f, me.userId, friend.userId, "table"); break;
                    case "SendBuddyRequestRemoveBuddy": rest.SendBuddyRequestRemoveBuddy(s, f, me.userId, friend.userId, "table"); break;
                }
            });
            // Contains rather than Equal, because some messages go on past the checked text; for
            // example, Share code is followed by the new code.
            Assert.Contains(message, System.Text.Json.JsonDocument.Parse(reply).RootElement.GetProperty("message").GetString());
        }

        [Fact]
        public void WhenTheServerCannotBeReachedTheErrorTextGoesToTheFailureCallback()
        {
            Open();
            // SetBackendRunning is static, so the finally turns the back end on again for later
            // tests even when the assertion fails.
            GameHost.GameHost.SetBackendRunning(false);
            try { Assert.Equal("failure: Cannot connect to destination host", Reply((s, f) => rest.GetBetList(s, f))); }
            finally { GameHost.GameHost.SetBackendRunning(true); }
        }

        [Fact]
        public void GoldPurchaseRequestOpensThePaymentPageForThePlanAndPlayer()
        {
            // GoldPurchaseRequest switches to a scene named Sample. If no builder exists, an empty
            // one is added for this test and removed afterwards; an existing builder is left as it
            // was.
            bool blankPage = !Engine.SceneBuilders.ContainsKey("Sample");
            if (blankPage) Engine.SceneBuilders["Sample"] = () => { };
            try
            {
                Open();
                PlayerPrefs.SetString("USER_ID", "42");
                PlayerPrefs.SetString("DEVICE_TYPE", "Android");
                // Null callbacks: the result is read from the scene change and the Url pref
                // instead of a reply.
                rest.SendGoldPurchaseRequest("2", null, null);
                Host.Frame();
                Assert.Equal("Sample", Engine.ActiveScene);
                // Only the start of the URL is checked: plan 2, user 42 and Android, in that
                // order.
                Assert.StartsWith(Constants.SEND_REQUEST_FOR_GOLD_PURCHASE + "planid=2&userid=42&devicetype=Android", PlayerPrefs.GetString("Url"));
            }
            finally { if (blankPage) Engine.SceneBuilders.Remove("Sample"); }
        }
    }
}
