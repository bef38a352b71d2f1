/*
 * Builds the Login scene in code: a canvas holding a Login component, its Facebook and Guest
 * buttons, message popup and loader, plus LatLongUnity, SocialLogin and a RestClient.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>The Login scene: the Facebook and Guest buttons, location and Facebook sign-in, the RestClient.</summary>
    public static class LoginScene
    {
        public static void Build()
        {
            Transform canvas = Ui.Obj("Canvas").transform;
            Login login = Ui.Obj("Login", canvas).AddComponent<Login>();
            login.ButtonFb = Ui.Button(canvas, "ButtonFb", "Login with Facebook");
            login.ButtonGuest = Ui.Button(canvas, "ButtonGuest", "Play as Guest");
            // ResponsePopup and LoaderPanel return the panel and hand back the inner Text or image
            // through out, so Login gets both the panel and the part it changes.
            login.ResponsePopup = Ui.ResponsePopup(canvas, out Text message);
            login.TextMessage = message;
            login.LoaderPanel = Ui.LoaderPanel(canvas, out GameObject loaderImage);
            login.LoaderImage = loaderImage;
            Ui.Obj("LatLongUnity").AddComponent<LatLongUnity>();
            Ui.Obj("SocialLogin").AddComponent<SocialLogin>();
            Ui.RestClient();
        }
    }
}
