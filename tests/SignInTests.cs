/*
 * Checks each way into the game through Splash and Login against the real back end. Sign-in inputs
 * come from environment variables: GAME_LOCATION holds a latitude,longitude pair and GAME_FB_USER
 * a pipe-separated Facebook id, first name, last name and email. GAME_FB_FRIENDS holds a friend
 * list and GAME_OFFLINE forces offline mode. SignInWithFacebook leaves a registered player behind,
 * so each Splash test starts from a returning player and then breaks one thing. Guest tests cover
 * online registration, the offline fallback that clears the stored USER_ID, and going online later
 * from the Menu.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Splash, Login with Facebook or as a guest, and the Menu's go-online button.</summary>
    public class SignInTests : GameTest
    {
        /// <summary>Game seconds to wait for the back end: frames run fast while a request is on its way.</summary>
        const float Wait = 120;
        /// <summary>
        /// The Facebook sign-in test shows these coordinates resolve to United Kingdom.
        /// </summary>
        const string London = "51.5,-0.12";
        /// <summary>
        /// A new id per test instance, so each test registers a new Facebook user.
        /// </summary>
        readonly string fbId = "fb-" + Guid.NewGuid().ToString("N");

        /// <summary>
        /// The first and last names come out as USER_NAME joined by a space.
        /// </summary>
        string Ann { get { return fbId + "|Ann|Lee|ann@example.com"; } }

        /// <summary>
        /// Environment variables belong to the whole process, so a value stays set for later steps
        /// until set to null, which removes it.
        /// </summary>
        static void Set(string setting, string value) { Environment.SetEnvironmentVariable(setting, value); }

        void Open(string scene) { Host.Boot(scene); Host.Frame(); }

        void Click(string button, string scene)
        {
            Do("click " + button);
            // On timeout the screen dump is the failure message. The extra tenth of a second then
            // runs frames in the new scene before the test reads it.
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == scene, Wait), Host.Show());
            Host.RunFor(0.1f);
        }

        void SignInWithFacebook()
        {
            Set("GAME_LOCATION", London);
            Set("GAME_FB_USER", Ann);
            Open("Login");
            Click("ButtonFb", "Menu");
        }

        string FromSplash()
        {
            Host.Boot("Splash");
            // Splash moves on by itself; this returns the scene it chose.
            Assert.True(Host.RunUntil(() => Engine.ActiveScene != "Splash", Wait), Host.Show());
            return Engine.ActiveScene;
        }

        [Fact]
        public void ReturningFacebookPlayerIsRegisteredAgainAndLandsOnTheMenu()
        {
            SignInWithFacebook();
            // Clearing the Facebook user shows the returning path needs no new Facebook login;
            // MESSAGE turning Updated shows the back end was called again.
            Set("GAME_FB_USER", null);
            Assert.Equal("Menu", FromSplash());
            Host.RunFor(0.1f);
            Assert.Equal("Updated", PlayerPrefs.GetString("MESSAGE"));
            Assert.Contains("[ButtonPurchaseGold] \"1000\"", Host.Show());
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData("false")]
        [InlineData("True")]
        public void SplashSendsAnyoneButAFacebookPlayerToLoginWithoutRegistering(string facebookLogin)
        {
            SignInWithFacebook();
            // Any value other than exactly true, including True, sends the player to Login, and
            // MESSAGE stays Registered from the first sign-in.
            PlayerPrefs.SetString("FacebookLogin", facebookLogin);
            Assert.Equal("Login", FromSplash());
            Assert.Equal("Registered", PlayerPrefs.GetString("MESSAGE"));
        }

        [Theory]
        [InlineData("refused")]
        [InlineData("unreachable")]
        [InlineData("offline")]
        public void SplashSendsAReturningPlayerToLoginOnAnyFailure(string failure)
        {
            SignInWithFacebook();
            // An empty stored Facebook id is the case the back end refuses.
            if (failure == "refused") PlayerPrefs.SetString("FACEBOOK_ID", "");
            if (failure == "offline") Set("GAME_OFFLINE", "1");
            if (failure == "unreachable") GameHost.GameHost.SetBackendRunning(false);
            try { Assert.Equal("Login", FromSplash()); }
            finally { if (failure == "unreachable") GameHost.GameHost.SetBackendRunning(true); }
        }

        [Fact]
        public void FacebookLoginSavesTheProfileAndOpensTheMenu()
        {
            Set("GAME_FB_FRIENDS", "fb-bob,fb-cy");
            SignInWithFacebook();
            Assert.Equal("true", PlayerPrefs.GetString("FacebookLogin"));
            Assert.Equal(fbId, PlayerPrefs.GetString("FACEBOOK_ID"));
            Assert.Equal("Ann Lee", PlayerPrefs.GetString("USER_NAME"));
            Assert.Equal("United Kingdom", PlayerPrefs.GetString("COUNTRY_NAME"));
            Assert.Contains("[ButtonPurchaseGold] \"1000\"", Host.Show());
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData("ButtonFb", "1", London, "Ann", "No Internet Connection")]
        [InlineData("ButtonFb", null, null, "Ann", "Please Turn On Your Gps Location For Getting Your Country Name")]
        [InlineData("ButtonFb", null, London, null, "Facebook Login Failed")]
        [InlineData("ButtonFb", null, London, "|Ann|Lee|", "Missing field facebookid")]
        [InlineData("ButtonGuest", null, null, null, "Please Turn On Your Gps Location For Getting Your Country Name")]
        public void LoginShowsWhySignInFailed(string button, string offline, string location, string fbUser, string message)
        {
            Set("GAME_OFFLINE", offline);
            Set("GAME_LOCATION", location);
            // Only the word Ann is swapped for the full record; other values, such as one with an
            // empty id, go in as given.
            Set("GAME_FB_USER", fbUser == "Ann" ? Ann : fbUser);
            Open("Login");
            Do("click " + button);
            Assert.True(Host.RunUntil(() => Message() != null, Wait), Host.Show());
            Assert.Equal(message, Message());
            Assert.Null(Find("LoaderPanel"));
            Assert.Equal("Login", Engine.ActiveScene);
            // No failure may leave the FacebookLogin pref behind; Splash reads that pref to choose
            // its path.
            Assert.False(PlayerPrefs.HasKey("FacebookLogin"));
        }

        [Fact]
        public void GuestRegistersAndOpensTheMenu()
        {
            Set("GAME_LOCATION", London);
            Open("Login");
            Click("ButtonGuest", "Menu");
            Host.RunFor(1.5f);
            Assert.False(Constants.Offline);
            Assert.Equal("false", PlayerPrefs.GetString("FacebookLogin"));
            Assert.Equal("Guest", PlayerPrefs.GetString("REGISTER_TYPE"));
            Assert.NotEqual("", PlayerPrefs.GetString("USER_ID"));
            Assert.Contains("[ButtonPurchaseGold] \"1000\"", Host.Show());
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData("offline")]
        [InlineData("unreachable")]
        public void GuestFallsBackToOfflineModeWithClearedPrefsAndStillOpensTheMenu(string failure)
        {
            // A USER_ID set beforehand must be removed by the offline fallback.
            PlayerPrefs.SetString("USER_ID", "7");
            Set("GAME_LOCATION", London);
            if (failure == "offline") Set("GAME_OFFLINE", "1");
            else GameHost.GameHost.SetBackendRunning(false);
            try
            {
                Open("Login");
                Click("ButtonGuest", "Menu");
            }
            finally { if (failure == "unreachable") GameHost.GameHost.SetBackendRunning(true); }
            Assert.True(Constants.Offline);
            Assert.False(PlayerPrefs.HasKey("USER_ID"));
            Assert.Equal("false", PlayerPrefs.GetString("FacebookLogin"));
            Do("click Button1On1");
            // Online play while offline brings up the go-online popup.
            Assert.NotNull(Find("GoOnlinePopup/GoOnlineButton"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GoOnlineRegistersTheOfflineGuestAndReloadsTheMenu()
        {
            Set("GAME_LOCATION", London);
            Set("GAME_OFFLINE", "1");
            Open("Login");
            Click("ButtonGuest", "Menu");
            // Clearing GAME_OFFLINE once the Menu is open lets the go-online button reach the back
            // end.
            Set("GAME_OFFLINE", null);
            Do("click ButtonSettings");
            Do("click GoOnlineButton");
            // Offline turning false is the sign that the guest registered; the Menu is then
            // reloaded without the popup.
            Assert.True(Host.RunUntil(() => !Constants.Offline, Wait));
            Host.RunFor(0.2f);
            Assert.Equal("Guest", PlayerPrefs.GetString("REGISTER_TYPE"));
            string screen = Host.Show();
            Assert.Contains("[ButtonPurchaseGold] \"1000\"", screen);
            Assert.DoesNotContain("GoOnlinePopup", screen);
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void GoOnlineWithoutLocationTellsThePlayerOnTheMenu()
        {
            // GAME_LOCATION is not set here, so going online stops at the location check and the
            // player stays on the Menu.
            Set("GAME_OFFLINE", "1");
            Open("Login");
            Click("ButtonGuest", "Menu");
            Set("GAME_OFFLINE", null);
            Do("click Button1On1");
            Do("click GoOnlineButton");
            Assert.True(Host.RunUntil(() => Message() != null, Wait), Host.Show());
            Assert.Equal("Please Turn On Your Gps Location For Getting Your Country Name", Message());
            Assert.Equal("Menu", Engine.ActiveScene);
        }
    }
}
