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

    public void GetBetData(Dropdown BetDropDownList)
    {
        throw new NotImplementedException("shared/GUIDE.md job 6 (bet dropdown from the back end)");
    }
}
