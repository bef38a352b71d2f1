/*
 * Shows and hides the settings popup, a background image and a panel that are always toggled
 * together. When Constants.Offline is set, the settings button opens the menu's go-online popup
 * instead.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PopupSettings : MonoBehaviour
{
    public Button ButtonSettings;
    public Button ButtonClosePopup;

    public GameObject ImagePopupBg;
    public GameObject ImageSettingsPopup;

    private void Start()
    {
        ButtonSettings.onClick.AddListener(() =>
        {
            // Settings open only when online. Offline, Menu's GoOnlinePopup is activated instead.
            if (!Constants.Offline)
            {
                OpenSettingsPopup();
            }

            else
            {
                Menu.Instance.GoOnlinePopup.SetActive(true);
            }
            
        });

        ButtonClosePopup.onClick.AddListener(() =>
        {
            CloseSettingsPopup();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }

    void OpenSettingsPopup()
    {
        ImagePopupBg.SetActive(true);
        ImageSettingsPopup.SetActive(true);
    }

    void CloseSettingsPopup()
    {
        ImagePopupBg.SetActive(false);
        ImageSettingsPopup.SetActive(false);
    }
}
