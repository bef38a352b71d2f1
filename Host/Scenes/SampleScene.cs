using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The "Sample" scene, a stand-in for the web payment page (a payment service, not rebuilt):
    /// it shows the page's address that RestClient.SendGoldPurchaseRequest left in PlayerPrefs
    /// "Url", answers unpaid, and its back button returns to the Menu.
    /// </summary>
    public static class SampleScene
    {
        public static void Build()
        {
            Transform page = Ui.Obj("PaymentPage").transform;
            Ui.Text(page, "Url", PlayerPrefs.GetString("Url"));
            Ui.Text(page, "TextMessage", "Payment not completed: no gold was added");
            Ui.Button(page, "ButtonBack", "Back to Menu").onClick.AddListener(() => SceneManager.LoadScene("Menu"));
        }
    }
}
