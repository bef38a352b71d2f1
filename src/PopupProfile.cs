using System;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The player's profile popup: profile texts, gold, name, picture and country editing.
/// </summary>
public class PopupProfile : MonoBehaviour
{
    public static PopupProfile Instance;
    public short WaitMinutes;

    public RestClient RClient;
    public Text Level;
    public Text TotalEarning;
    public Text CurrentGold;
    public Text League;
    public Text GamesWon;
    public Text WinRate;
    public Text Player2Win;
    public Text Player4Win;
    public Button ButtonPurchaseGold;
    public InputField UserNameEditProfile;
    public string SelectedProfilePicUrl;
    public GameObject SelectedProfileTickMark;
    public string SelectedCountryID;
    public GameObject SelectedCountryTickMark;
    public Button EditConfirmButton;
    public string StoreKey;
    public GameObject SelectOptionPopup;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Shows the saved profile and gold when the Menu opens, as Menu.JoinedRoom does after a bet.</summary>
    void Start()
    {
        Level.text = PlayerPrefs.GetString("LEVEL");
        TotalEarning.text = PlayerPrefs.GetString("TOTAL_EARNINGS");
        CurrentGold.text = PlayerPrefs.GetString("CURRENT_GOLD");
        ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
        League.text = PlayerPrefs.GetString("LEAGUE");
        GamesWon.text = PlayerPrefs.GetString("GAME_SWON") + " of " + PlayerPrefs.GetString("GAME_PLAYED");
        WinRate.text = PlayerPrefs.GetString("WIN_RATE");
        Player2Win.text = PlayerPrefs.GetString("PLAYER_2WIN");
        Player4Win.text = PlayerPrefs.GetString("PLAYER_4WIN");
    }

    /// <summary>Fills a popup's bet dropdown with the back end's bet amounts; the shown option is the popup's bet.</summary>
    public void GetBetData(Dropdown BetDropDownList)
    {
        RClient.GetBetList((string JsonResponce) =>
        {
            ModelJson.Bet betList = JsonUtility.FromJson<ModelJson.Bet>(JsonResponce);
            if (betList.success == "true")
            {
                BetDropDownList.options.Clear();
                foreach (ModelJson.BetData bet in betList.data)
                {
                    BetDropDownList.options.Add(new Dropdown.OptionData(bet.betAmt));
                }
                BetDropDownList.RefreshShownValue();
            }
            else
            {
                Menu.Instance.ShowMessagePopup(betList.message);
            }
        }, (string JsonResponce) =>
        {
            Menu.Instance.ShowMessagePopup(JsonResponce);
        });
    }
}
