using System;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>A player signed in from Login and on the Menu.</summary>
    public abstract class MenuTest : GameTest
    {
        /// <summary>Game seconds to wait for the back end: frames run fast while a request is on its way.</summary>
        protected const float Wait = 120;

        protected static void Set(string setting, string value) { Environment.SetEnvironmentVariable(setting, value); }

        /// <summary>Signs in with Facebook when fbUser is set, else as a guest, and lets the Menu's scripts start.</summary>
        protected void SignIn(string fbUser = null, string fbFriends = null)
        {
            Set("GAME_LOCATION", "51.5,-0.12");
            Set("GAME_FB_USER", fbUser);
            Set("GAME_FB_FRIENDS", fbFriends);
            Host.Boot("Login");
            Host.Frame();
            Do("click " + (fbUser != null ? "ButtonFb" : "ButtonGuest"));
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "Menu", Wait), Host.Show());
            Host.RunFor(1.5f);
        }

        /// <summary>Clicks, then runs the game until what the click waits for is there, and one frame more for new objects to start.</summary>
        protected void ClickUntil(string button, Func<bool> shown)
        {
            Do("click " + button);
            Assert.True(Host.RunUntil(shown, Wait), Host.Show());
            Host.Frame();
        }

        protected static string TextOf(string name) { return Find(name)?.GetComponent<Text>().text; }

        protected static string Gold() { return TextOf("ButtonPurchaseGold/Text"); }
    }
}
