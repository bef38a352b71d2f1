/*
 * Drives the friends screens with two Facebook users, Bob and Ann, on one back end. Ann's sign-in
 * names Bob as her Facebook friend, so he shows as a row in her friend list. A buddy acceptance
 * sent straight through the profile's client moves him to her buddy list, where the buddy icon
 * removes him. For the challenge, a second host process plays Ann, and her push is read from the
 * back end's outbox and replayed on Bob's host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text.Json;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The Facebook friends who play, the buddies, a friend's profile and removing a buddy.</summary>
    public class FriendsTests : MenuTest
    {
        /// <summary>
        /// The row's object name as the friend and buddy lists create it; paths built from it reach
        /// the first such row, so the spelling must match the objects exactly.
        /// </summary>
        const string Row = "FreindData_Prefab(Clone)";
        readonly string bobFb = "fb-" + Guid.NewGuid().ToString("N");

        /// <summary>Bob signs in with Facebook on his own phone (PlayerPrefs file), then Ann, his Facebook friend, on this one; Bob's user id.</summary>
        string BobThenAnn()
        {
            // Bob signs in while GAME_PLAYERPREFS points at a separate ".bob" file, so his USER_ID
            // is read from there. That file is deleted before Ann signs in with the test's own
            // file, and the second argument of her sign-in is Bob's Facebook id.
            string annPrefs = PlayerPrefs.FilePath;
            Set("GAME_PLAYERPREFS", annPrefs + ".bob");
            SignIn(bobFb + "|Bob|Ray|bob@example.com");
            string bobId = PlayerPrefs.GetString("USER_ID");
            File.Delete(PlayerPrefs.FilePath);
            Set("GAME_PLAYERPREFS", annPrefs);
            SignIn("fb-" + Guid.NewGuid().ToString("N") + "|Ann|Lee|ann@example.com", bobFb);
            return bobId;
        }

        /// <summary>Ann and Bob become buddies as an accepted buddy request in a game makes them.</summary>
        void AcceptBuddy(string bobId)
        {
            bool replied = false;
            // Both callbacks set replied, so the wait ends on any answer, success or error; only
            // the buddy list checked afterwards shows that the two became buddies.
            PopupProfile.Instance.RClient.SendBuddyRequestAcceptedData(r => replied = true, r => replied = true, PlayerPrefs.GetString("USER_ID"), bobId, "");
            Assert.True(Host.RunUntil(() => replied, Wait));
        }

        /// <summary>
        /// The sprite name tells which tab is open: after clicking Buddy, that tab is "red" and
        /// FbFreind is "Green", and the other way round after clicking FbFreind.
        /// </summary>
        static string Sprite(string tab) { return Find(tab).GetComponent<Image>().sprite.name; }

        [Fact]
        public void FriendsWhoPlayTheirProfileAndRemovingABuddy()
        {
            string bobId = BobThenAnn();
            ClickUntil("ButtonFriendsActive", () => Find("FreindList/" + Row) != null);
            Assert.Equal("Bob Ray", TextOf("FreindList/" + Row + "/Text_UserName"));
            Assert.Equal(bobId, TextOf("FreindList/" + Row + "/User_ID"));
            ClickUntil("FreindList/" + Row + "/Btn_PlayerProfile", () => Find("MyPlayerProfile") != null);
            Assert.Equal("Bob Ray", TextOf("MyPlayerProfile/username"));
            Do("click Close_Btn");

            AcceptBuddy(bobId);
            ClickUntil("Buddy", () => Find("BuddyList/" + Row) != null);
            Assert.Equal(("red", "Green"), (Sprite("Buddy"), Sprite("FbFreind")));
            Assert.Null(Find("FreindList"));
            ClickUntil("BuddyList/" + Row + "/Btn_PlayerProfile", () => Find("MyPlayerProfile") != null);
            // The buddy icon on a buddy's profile closes the profile, and a little over a second
            // later Bob's row is gone from the buddy list.
            ClickUntil("BuddyIcon", () => Find("MyPlayerProfile") == null);
            Host.RunFor(1.1f);
            Assert.Null(Find("BuddyList/" + Row));

            Do("click FbFreind");
            Assert.Equal(("Green", "red"), (Sprite("Buddy"), Sprite("FbFreind")));
            Do("click Buddy");
            Host.RunFor(1f);
            Assert.Null(Find("BuddyList/" + Row));
            Assert.NotNull(Find("BuddyList"));
            Assert.Empty(Engine.Errors);
        }

        /// <summary>The first push that the back end keeps for a user (what the push service would deliver), as the host's push command takes it.</summary>
        static string PushFor(string userId)
        {
            using HttpClient http = new HttpClient();
            // GAME_BASE_URL is joined to "push-outbox" with no separator, so it must end with a
            // slash. The reply's data array must hold at least one entry, and the first entry's
            // raw JSON becomes the argument of the host's push command.
            var form = new FormUrlEncodedContent(new Dictionary<string, string> { ["userId"] = userId });
            string reply = http.PostAsync(Environment.GetEnvironmentVariable("GAME_BASE_URL") + "push-outbox", form).Result.Content.ReadAsStringAsync().Result;
            return "push " + JsonDocument.Parse(reply).RootElement.GetProperty("data")[0].GetRawText();
        }

        [Fact]
        public void AChallengeOpensAPrivateTableAndThePushJoinsTheFriendToIt()
        {
            SignIn(bobFb + "|Bob|Ray|bob@example.com");
            string bobId = PlayerPrefs.GetString("USER_ID");
            using HostProcess ann = new HostProcess("GAME_LOCATION=51.5,-0.12", "GAME_FB_USER=fb-ann-" + Guid.NewGuid().ToString("N") + "|Ann|Lee|ann@example.com", "GAME_FB_FRIENDS=" + bobFb);
            // Ann runs in a separate host process whose settings give her a location and Bob's
            // Facebook id as her friend. She signs in, challenges Bob from her friends and creates
            // a table with bet choice 1, which the dropdown lists as 200.
            ann.WaitFor("^-- scene Login", 40, Host);
            ann.Send("click ButtonFb");
            ann.WaitFor("^-- scene Menu", 40, Host);
            ann.Send("click ButtonFriendsActive");
            ann.WaitForScreen("\\[Btn_Challenge\\]", 40, Host);
            ann.Send("click Btn_Challenge");
            ann.WaitForScreen("BetDropDownList: dropdown .*1 200", 40, Host);
            ann.Send("pick BetDropDownList 1", "click CreateTable");
            ann.WaitFor("^-- scene PrivateTableCreated", 40, Host);
            string code = Regex.Match(ann.WaitForScreen("RoomCodeText: \"[0-9]{7}\"", 40, Host), "[0-9]{7}").Value;

            // Replaying the stored push on Bob's host opens the challenge popup with Ann's name
            // and the 200 bet; JoinNow must then bring him to the table whose code Ann saw.
            Do(PushFor(bobId));
            Host.Frame();
            Assert.Equal("Ann Lee Challenged you for a match.(Bet: 200)", TextOf("ChallengePopup(Clone)/mSG"));
            Do("click JoinNow");
            Assert.True(HostProcess.RunInRealTime(Host, () => Engine.ActiveScene == "PrivateTableCreated", 40), Host.Show());
            Host.Frame();
            Assert.Equal(code, TextOf("RoomCodeText"));
            ann.WaitForScreen("\\[StartGame\\]", 40, Host);
        }

        [Fact]
        public void ABuddyIconOnAFriendWhoIsNoBuddyRemovesNothing()
        {
            BobThenAnn();
            ClickUntil("ButtonFriendsActive", () => Find("FreindList/" + Row) != null);
            ClickUntil("FreindList/" + Row + "/Btn_PlayerProfile", () => Find("MyPlayerProfile") != null);
            // Unlike the removal of a buddy, the buddy icon on the profile of a friend who is no
            // buddy leaves both the profile and the friend's row in place.
            Do("click BuddyIcon");
            Host.RunFor(1.5f);
            Assert.NotNull(Find("MyPlayerProfile"));
            Assert.NotNull(Find("FreindList/" + Row));
        }
    }
}
