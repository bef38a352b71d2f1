/*
 * Exercises the menu popups and in-game exit handling through the host's click and key commands.
 * Page reports which rules panel is open by probing the four panels in order, and Tab reads a tab
 * label's colour; together they show that the rules popup reopens on Classic. Other tests check
 * that offline players get the go-online popup instead of settings, video or friends. They also
 * check that the free-video button pulses and its coin turns when the Menu opens, and that a
 * multiplayer game shows its win prize popup for two seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>The settings and rules popups, Escape's exit popup in a game, the win prize popup and the small animations.</summary>
    public class SettingsRulesExitTests : MenuTest
    {
        static string Page()
        {
            // Returns the first panel found, or null when none is open.
            foreach (string page in new[] { "PanelClassic", "PanelMaster", "PanelQuick", "PanelTeamUp" })
                if (Find("PopupRules(Clone)/" + page) != null) return page;
            return null;
        }

        static Color Tab(string tab) { return Find("PopupRules(Clone)/" + tab + "/Text").GetComponent<Text>().color; }

        [Fact]
        public void SettingsRulesTabsAndEscapesExitPopupInAGame()
        {
            SignIn();
            Do("click ButtonSettings");
            Assert.NotNull(Find("ImageSettingsPopup"));
            Assert.NotNull(Find("ImagePopupBg"));
            Do("click ButtonRules");
            Assert.Equal("PanelClassic", Page());
            Do("click PopupRules(Clone)/ButtonMaster");
            Assert.Equal("PanelMaster", Page());
            // The chosen tab's label turns black and the others grey.
            Assert.Equal((Color.black, Color.grey), (Tab("ButtonMaster"), Tab("ButtonClassic")));
            Do("click PopupRules(Clone)/ButtonClose");
            Host.Frame();
            Assert.Null(Find("PopupRules(Clone)"));
            Do("click ButtonRules");
            // Reopening after a close starts on Classic again, not on the last tab chosen.
            Assert.Equal("PanelClassic", Page());
            Do("click PopupRules(Clone)/ButtonClose");
            Do("click ImageSettingsPopup/ButtonClosePopup");
            Assert.Null(Find("ImageSettingsPopup"));
            Assert.Null(Find("ImagePopupBg"));

            Do("click ButtonPlayOffline");
            Do("click ButtonPlay");
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "GamePlay", 5));
            Host.RunFor(0.2f);
            // An offline game has no win prize button; the last test shows it in multiplayer.
            Assert.Null(Find("ButtonWinPrize"));
            Do("key escape");
            Assert.Equal("Do you want to leave the game?", TextOf("ExitPopup/TextMessage"));
            Do("click ButtonNo");
            Assert.Null(Find("ExitPopup"));
            Do("key escape");
            Do("click ButtonYes");
            Host.Frame();
            Assert.Equal("Menu", Engine.ActiveScene);
            Assert.Empty(Engine.Errors);
        }

        [Theory]
        [InlineData("ButtonSettings")]
        [InlineData("ButtonWatchFreeVideo")]
        [InlineData("ButtonFriendsActive")]
        public void OfflinePlayersGetTheGoOnlinePopupInstead(string button)
        {
            // GAME_OFFLINE is set before sign-in so the Menu opens offline.
            Set("GAME_OFFLINE", "1");
            SignIn();
            Do("click " + button);
            Host.RunFor(0.5f);
            Assert.NotNull(Find("GoOnlinePopup/GoOnlineButton"));
            // Neither the normal popup background nor a loader may open alongside the go-online
            // popup.
            Assert.Null(Find("ImagePopupBg"));
            Assert.Null(Find("LoaderPanel"));
        }

        [Fact]
        public void TheFreeGoldButtonPunchesWhenTheMenuOpensAndItsCoinTurns()
        {
            Host.Boot("Menu");
            Transform button = Find("ButtonWatchFreeVideo").transform, coin = Find("ButtonWatchFreeVideo/Coin").transform;
            float widest = 1;
            // Scale starts at 1 and is sampled every frame for 30 frames; its peak must fall
            // between 1.05 and 1.1.
            for (int i = 0; i < 30; i++) { Host.Frame(); widest = System.Math.Max(widest, button.localScale.x); }
            Assert.InRange(widest, 1.05f, 1.1f);
            Assert.InRange(coin.localEulerAngles.y, 290f, 310f);
            Host.RunFor(0.2f);
            // Two tenths of a second later, the punch has fully settled back to scale one.
            Assert.Equal(Vector3.one, button.localScale);
        }

        [Fact]
        public void AnOnlineGameShowsTheWinPrizeForTwoSecondsAndItsButtonTogglesIt()
        {
            // GamePlay is static and shared, so the finally sets it back to local play for later
            // tests.
            Constants.GamePlay = Constants.GamePlay_MultiPlayer;
            try
            {
                Host.Boot("GamePlay");
                Host.Frame();
                Assert.NotNull(Find("ButtonWinPrizePopup"));
                // 2.1 seconds is just past the two-second display.
                Host.RunFor(2.1f);
                Assert.Null(Find("ButtonWinPrizePopup"));
                Do("click ButtonWinPrize");
                Assert.NotNull(Find("ButtonWinPrizePopup"));
                Do("click ButtonWinPrize");
                Assert.Null(Find("ButtonWinPrizePopup"));
            }
            finally { Constants.GamePlay = Constants.GamePlay_Local; }
        }
    }
}
