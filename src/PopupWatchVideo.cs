/*
 * Shows a watch-video offer whose bonus gold comes from the server, and starts a video ad from the
 * popup's inner button. Opening goes through offline mode, then connectivity, then connection
 * speed, then the bonus request. Only a successful reply fills the text and shows both popup
 * objects; every other outcome ends in a message, the go-online popup or a log line. Closing only
 * hides the two objects.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupWatchVideo : MonoBehaviour
{

    #region CommonMain_WatchVideoPopup Components
    [Header("CommonMain_WatchVideoPopup Components")]
    public Button ButtonWatchFreeVideo;
    public Button ButtonClosePopup;
    public Button ButtonWatchAddVideo;
    public GameObject ImagePopupBg;
    public GameObject ImageWatchFreeVideoPopup;
    public Text BonusGoldAmount;
    #endregion


    // Use this for initialization
    void Start()
    {
        ButtonWatchFreeVideo.onClick.AddListener(delegate
        {
            OpenWatchVideoPopup();
        });
        ButtonClosePopup.onClick.AddListener(delegate
        {
            CloseWatchVideoPopup();
        });
        ButtonWatchAddVideo.onClick.AddListener(delegate
        {
            // The loader turns on here, and this class never turns it off after the ad call.
            Menu.Instance.LoaderPanel.SetActive(true);
            AddMobScript.instance.StartVideoAdd();
        });
    }

    // Update is called once per frame
    void Update()
    {

    }
    void OpenWatchVideoPopup()
    {
        // Offline mode skips all network work and opens the go-online popup instead.
        if (!Constants.Offline)
        {
            Menu.Instance.LoaderPanel.SetActive(true);
            if (InternetChecker.CheckInternet())
            {
                StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
                {
                    PopupProfile.Instance.RClient.GetVideoBonusGold((JsonResponce) =>
                    {
                        ModelJson.VideoBonusGold modelSuccess = JsonUtility.FromJson<ModelJson.VideoBonusGold>(JsonResponce);
                        if (modelSuccess.success == "true")
                        {
                            ModelJson.VideoBonusGoldData bonusGoldData = modelSuccess.data;
                            // Example: a bonusGold of 50 gives the text "1 Video + 50 Gold".
                            BonusGoldAmount.text = "1 Video + " + bonusGoldData.bonusGold.ToString() + " Gold";
                            ImagePopupBg.SetActive(true);
                            ImageWatchFreeVideoPopup.SetActive(true);
                            // On the other branches the message (ShowMessagePopup) hides the loader.
                            Menu.Instance.LoaderPanel.SetActive(false);
                        }
                        else
                        {
                            Menu.Instance.ShowMessagePopup(modelSuccess.message);
                        }
                    }, (JsonResponce) =>
                    {
                        // A failed request hands on the error text, not JSON; a null one means no
                        // server reply, and the loader goes either way.
                        if (JsonResponce != null)
                        {
                            Menu.Instance.ShowMessagePopup(JsonResponce);
                        }
                        else
                        {
                            Debug.Log("Server Not Responding!");
                            Menu.Instance.LoaderPanel.SetActive(false);
                        }
                    });

                }, (Responce) =>
                {
                    Debug.Log("Internet speed is too slow.......");
                    Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
                }));
            }
            else
            {
                Debug.Log("Internet not Connected.......");
                Menu.Instance.ShowMessagePopup("No Internet Connection");
            }
        }
        else
        {
            Menu.Instance.GoOnlinePopup.SetActive(true);
        }
    }

    void CloseWatchVideoPopup()
    {
        ImagePopupBg.SetActive(false);
        ImageWatchFreeVideoPopup.SetActive(false);
    }
}
