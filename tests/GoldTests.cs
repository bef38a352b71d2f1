/*
 * Checks the gold purchase panel, which each test's constructor opens, against a store and payment
 * page that decline unless told otherwise. A declined in-app buy and an unfinished web payment
 * both leave the starting 1000 gold. A receipt issued for plan "2" and marked paid for gold_bag
 * adds that plan's gold.
 */
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

namespace Tests
{
    /// <summary>The gold plans' payment choice; the in-app store and the web payment page answer unpaid.</summary>
    public class GoldTests : GuestOnMenuTest
    {
        public GoldTests()
        {
            Do("click ButtonPurchaseGold");
        }

        [Fact]
        public void UnpaidInAppAndWebPurchasesAddNoGold()
        {
            Do("click gold_bag");
            Assert.Equal("gold_bag", PopupProfile.Instance.StoreKey);
            Do("click ButtonInApp");
            Assert.Equal("Purchase of Bag of Gold failed: PaymentDeclined", Reply());
            Do("click ButtonOk");
            Assert.Contains("[ButtonPurchaseGold] \"1000\"", Host.Show());

            Do("click gold_chest");
            Do("click ButtonWebPayment");
            // The web payment opens the Sample scene, whose URL carries plan id 3 for the chest
            // and the user's id; leaving it must return to Menu with the gold unchanged.
            Assert.True(Host.RunUntil(() => Engine.ActiveScene == "Sample", 120), Host.Show());
            Host.Frame();
            Assert.Contains("Url: \"http://127.0.0.1:" + GameHost.GameHost.Backend.Port + "/payment/Payment?planid=3&userid=" + PlayerPrefs.GetString("USER_ID"), Host.Show());
            Assert.Contains("Payment not completed", Host.Show());
            Do("click ButtonBack");
            Host.RunFor(0.1f);
            Assert.Equal("Menu", Engine.ActiveScene);
            Assert.Contains("[ButtonPurchaseGold] \"1000\"", Host.Show());
            Assert.Equal("1000", PlayerPrefs.GetString("CURRENT_GOLD"));
            Assert.Empty(Engine.Errors);
        }

        [Fact]
        public void APurchaseTheStoreAnswersPaidAddsThePlansGold()
        {
            UnityPurchasing.MarkPaid("gold_bag", GameHost.GameHost.Backend.IssueReceipt(PlayerPrefs.GetString("USER_ID"), "2"));
            Do("click gold_bag");
            Do("click ButtonInApp");
            // 6500 gold on top of the starting 1000 gives the 7500 shown on the button and kept in
            // CURRENT_GOLD.
            Assert.Equal("Purchased Bag of Gold: 6500 gold added", Reply());
            Assert.Contains("[ButtonPurchaseGold] \"7500\"", Host.Show());
            Assert.Equal("7500", PlayerPrefs.GetString("CURRENT_GOLD"));
        }
    }
}
