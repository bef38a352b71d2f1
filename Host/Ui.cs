using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>Makes the objects a scene holds, as the Unity editor would have laid them out.</summary>
    public static class Ui
    {
        public static GameObject Obj(string name, Transform parent = null, bool active = true)
        {
            GameObject go = new GameObject(name);
            if (parent != null) go.transform.SetParent(parent, false);
            go.SetActive(active);
            return go;
        }

        public static Text Text(Transform parent, string name, string text = "")
        {
            Text t = Obj(name, parent).AddComponent<Text>();
            t.text = text;
            return t;
        }

        public static Image Image(Transform parent, string name)
        {
            return Obj(name, parent).AddComponent<Image>();
        }

        /// <summary>A button with its label as child 0, as the UI's default button has.</summary>
        public static Button Button(Transform parent, string name, string label = null)
        {
            GameObject go = Obj(name, parent);
            go.AddComponent<Image>();
            Button b = go.AddComponent<Button>();
            Text(go.transform, "Text", label ?? name);
            return b;
        }

        public static InputField Input(Transform parent, string name)
        {
            GameObject go = Obj(name, parent);
            InputField f = go.AddComponent<InputField>();
            Text(go.transform, "Placeholder", "");
            Text(go.transform, "Text", "");
            return f;
        }

        /// <summary>A message popup: a text and an OK button that closes it (the inspector's wiring).</summary>
        public static GameObject ResponsePopup(Transform parent, out Text message)
        {
            GameObject popup = Obj("ResponsePopup", parent, false);
            ResponsePopupHandeller handler = popup.AddComponent<ResponsePopupHandeller>();
            message = Text(popup.transform, "TextMessage");
            handler.TextMsg = message;
            handler.ok = Button(popup.transform, "ButtonOk", "OK");
            handler.ok.onClick.AddPersistentListener(popup, "SetActive", false);
            return popup;
        }

        /// <summary>The loader panel with its spinning image as child 0.</summary>
        public static GameObject LoaderPanel(Transform parent, out GameObject loaderImage)
        {
            GameObject panel = Obj("LoaderPanel", parent, false);
            loaderImage = Image(panel.transform, "LoaderImage").gameObject;
            return panel;
        }

        public static AssemblyCSharp.RestClient RestClient()
        {
            return Obj("RestClient").AddComponent<AssemblyCSharp.RestClient>();
        }
    }
}
