/*
 * Plays a one-on-one online game and sends buddy requests both ways between this host's player and
 * the other device's, whose panel here is PlayerPanel_Green. A rejection must tell this player and
 * take the buddy icon off the other's profile. An acceptance must put the other's name into the
 * buddy list read from the back end.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A buddy request from a player's profile in an online game.</summary>
    public class InGameBuddyRequestTests : OneOnOneGameTest
    {
        static string Text(string name) { return Find(name).GetComponent<Text>().text; }

        [Fact]
        public void ARejectedRequestHidesTheBuddyIconAndAnAcceptedOneMakesBuddiesOnTheBackEnd()
        {
            PlayOneOnOne();
            Do("click PlayerPanel_Green/ProfilePhoto");
            Until(() => Find("PlayerProfilePopup") != null, "the other player's profile");
            Assert.Equal(OtherName, Text("PlayerProfilePopup/username"));
            Assert.Equal("900", Text("PlayerProfilePopup/current_gold"));
            Do("click BuddyIcon");
            // Sending the request closes the profile at once, and the request then appears as a
            // popup on the other device.
            Assert.Null(Find("PlayerProfilePopup"));
            Other.WaitForScreen("mSG: \"" + MyName + " wants to add you as buddy.\"", Wait, Host);
            Other.Send("click Reject");
            Until(() => Find("BuddyRequestDeniedPopup") != null, "the declined notice");
            Assert.Equal(OtherName + " has Declined your buddy request.", Text("BuddyRequestDeniedPopup/mSG"));
            Do("click BuddyRequestDeniedPopup/Close_Btn");
            Do("click PlayerPanel_Green/ProfilePhoto");
            Until(() => Find("PlayerProfilePopup") != null, "the profile again");
            Assert.Null(Find("PlayerProfilePopup/BuddyIcon"));
            Do("click PlayerProfilePopup/Close_Btn");

            Other.Send("click PlayerPanel_Green/ProfilePhoto");
            Other.WaitForScreen("\\[BuddyIcon\\]", Wait, Host);
            Other.Send("click BuddyIcon");
            Until(() => Find("BuddyRequestPopup") != null, "the other's request");
            Assert.Equal(OtherName + " wants to add you as buddy.", Text("BuddyRequestPopup/mSG"));
            Do("click Accept");
            Other.WaitForScreen("mSG: \"" + MyName + " has Accepted your buddy request.\"", Wait, Host);
            string buddies = null;
            // Both callbacks fill buddies, so the wait also ends on an error, and only the name
            // check tells the two apart.
            GameBoardSetup.instance.RClient.BuddyFreindList(json => buddies = json, error => buddies = error);
            Until(() => buddies != null, "the buddy list");
            Assert.Contains(OtherName, buddies);
            Assert.Empty(Engine.Errors);
        }
    }
}
