/*
 * A new player stays on Splash for at least 1.5 seconds, then reaches Login within five more,
 * shows both sign-in buttons and logs no engine errors.
 */
using UnityEngine;
using Xunit;

namespace Tests
{
    public class SplashTests : GameTest
    {
        [Fact]
        public void NewPlayerGoesFromSplashToLoginWithItsTwoButtons()
        {
            Host.Boot("Splash");
            Host.RunFor(1.5f);
            Assert.Equal("Splash", Engine.ActiveScene);
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "Login", 5));
            Host.RunFor(0.2f);
            string screen = Host.Show();
            Assert.Contains("[ButtonFb]", screen);
            Assert.Contains("[ButtonGuest]", screen);
            Assert.Empty(Engine.Errors);
        }
    }
}
