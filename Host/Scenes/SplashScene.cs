using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>The Splash scene: the Splash script, its loader and message popup, the RestClient.</summary>
    public static class SplashScene
    {
        public static void Build()
        {
            Transform canvas = Ui.Obj("Canvas").transform;
            Splash splash = Ui.Obj("Splash", canvas).AddComponent<Splash>();
            splash.ResponsePopup = Ui.ResponsePopup(canvas, out Text message);
            splash.TextMessage = message;
            splash.LoaderPanel = Ui.LoaderPanel(canvas, out GameObject loaderImage);
            splash.LoaderImage = loaderImage;
            Ui.RestClient();
        }
    }
}
