/*
 * Drives the player's profile popup from PlayerPrefs and the back end. Start copies the saved
 * stats into the texts; the other public methods each call a RestClient method with two callbacks,
 * one parsing the reply with JsonUtility and checking success equals "true", one showing the error
 * through Menu.Instance. Lists are rebuilt by ClearRows and then AddRow from the row prefabs, and
 * each row's texts and tick are found by fixed child indexes. Gold purchases first go through
 * WithPlan, which looks up the plan whose storeKey equals StoreKey, then pay either in the store
 * or by web.
 */
using System;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.UI;

/// <summary>
/// The player's profile popup: profile texts, gold, name, picture and country editing, the gold
/// plans' payment choice (in-app store or the web payment page) and the league tables. Its public
/// methods are the inspector's button wiring.
/// </summary>
public class PopupProfile : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so it points to the last PopupProfile that woke; a second instance would
    /// replace it.
    /// </summary>
    public static PopupProfile Instance;
    /// <summary>
    /// A league row's start click writes that league's waitMinute here.
    /// </summary>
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
    /// <summary>
    /// Selection state: the URL and country id are loaded from PlayerPrefs in ShowProfile, and each
    /// tick field holds the tick mark shown for the saved choice.
    /// </summary>
    public string SelectedProfilePicUrl;
    public GameObject SelectedProfileTickMark;
    public string SelectedCountryID;
    public GameObject SelectedCountryTickMark;
    public Button EditConfirmButton;
    /// <summary>
    /// Key of the gold plan to buy; WithPlan matches it against each plan's storeKey.
    /// </summary>
    public string StoreKey;
    public GameObject SelectOptionPopup;
    public GameObject AvatarRow_Prefab;
    public GameObject CountryRow_Prefab;
    public GameObject LeagueRow_Prefab;
    public Transform AvatarList;
    public Transform CountryList;
    public Transform LeagueList;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>Shows the saved profile and gold when the Menu opens, as Menu.JoinedRoom does after a bet.</summary>
    void Start()
    {
        // Each value is a saved string, shown as is.
        Level.text = PlayerPrefs.GetString("LEVEL");
        TotalEarning.text = PlayerPrefs.GetString("TOTAL_EARNINGS");
        CurrentGold.text = PlayerPrefs.GetString("CURRENT_GOLD");
        // The gold button's label is its child 0 Text, the same one PurchaseInApp updates after a
        // purchase.
        ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
        League.text = PlayerPrefs.GetString("LEAGUE");
        // Shown as, for example, 12 of 30, from GAME_SWON and GAME_PLAYED.
        GamesWon.text = PlayerPrefs.GetString("GAME_SWON") + " of " + PlayerPrefs.GetString("GAME_PLAYED");
        WinRate.text = PlayerPrefs.GetString("WIN_RATE");
        Player2Win.text = PlayerPrefs.GetString("PLAYER_2WIN");
        Player4Win.text = PlayerPrefs.GetString("PLAYER_4WIN");
    }

    /// <summary>Opening the popup: the saved name, the avatar and country lists with the saved ones ticked.</summary>
    public void ShowProfile()
    {
        UserNameEditProfile.text = PlayerPrefs.GetString("USER_NAME");
        SelectedProfilePicUrl = PlayerPrefs.GetString("PHOTO");
        SelectedCountryID = PlayerPrefs.GetString("COUNRTY_ID");
        // Confirm starts disabled each time the popup opens; ConfirmCountry disables it again
        // after a successful save.
        EditConfirmButton.interactable = false;
        // The avatar and country requests run independently and either may finish first; each
        // clears and refills only its own list.
        RClient.GetProfilePicList((string JsonResponce) =>
        {
            ModelJson.ProfilePic model = JsonUtility.FromJson<ModelJson.ProfilePic>(JsonResponce);
            if (model.success != "true") { Menu.Instance.ShowMessagePopup(model.message); return; }
            ClearRows(AvatarList);
            for (int i = 0; i < model.data.Length; i++)
            {
                // Avatar rows are named Avatar1, Avatar2 and so on by position; child 1 gets the
                // URL, and child 2, the tick, shows when the URL equals the saved PHOTO.
                GameObject row = AddRow(AvatarRow_Prefab, AvatarList, "Avatar" + (i + 1));
                row.transform.GetChild(1).GetComponent<Text>().text = model.data[i].imageUrl;
                if (model.data[i].imageUrl == SelectedProfilePicUrl) SelectedProfileTickMark = Tick(row.transform.GetChild(2).gameObject);
            }
        }, Menu.Instance.ShowMessagePopup);
        RClient.GetCountryList((string JsonResponce) =>
        {
            ModelJson.Country model = JsonUtility.FromJson<ModelJson.Country>(JsonResponce);
            if (model.success != "true") { Menu.Instance.ShowMessagePopup(model.message); return; }
            ClearRows(CountryList);
            foreach (ModelJson.CountryData country in model.data)
            {
                // Country rows are named after the country; children 0 and 1 get id and name, and
                // child 3, the tick, shows for the saved COUNRTY_ID.
                GameObject row = AddRow(CountryRow_Prefab, CountryList, country.countryName);
                row.transform.GetChild(0).GetComponent<Text>().text = country.countryId;
                row.transform.GetChild(1).GetComponent<Text>().text = country.countryName;
                if (country.countryId == SelectedCountryID) SelectedCountryTickMark = Tick(row.transform.GetChild(3).gameObject);
            }
        }, Menu.Instance.ShowMessagePopup);
    }

    /// <summary>EditConfirmButton: saves the chosen country on the back end and in PlayerPrefs.</summary>
    public void ConfirmCountry()
    {
        // On success the first returned entry's id, name and flag are saved, the id under
        // COUNRTY_ID, the key ShowProfile reads back; the back end's message is shown either way.
        RClient.UpadteCountryData((string JsonResponce) =>
        {
            ModelJson.Country model = JsonUtility.FromJson<ModelJson.Country>(JsonResponce);
            if (model.success == "true")
            {
                PlayerPrefs.SetString("COUNRTY_ID", model.data[0].countryId);
                PlayerPrefs.SetString("COUNTRY_NAME", model.data[0].countryName);
                PlayerPrefs.SetString("COUNTRY_FLAG", model.data[0].countryFlag);
                EditConfirmButton.interactable = false;
            }
            Menu.Instance.ShowMessagePopup(model.message);
        }, Menu.Instance.ShowMessagePopup);
    }

    /// <summary>Saves the typed name and the chosen picture on the back end and in PlayerPrefs.</summary>
    public void SaveProfile()
    {
        // As in ConfirmCountry, only the first data entry is saved and the message always shows.
        RClient.UpdateProfilePicNameData((string JsonResponce) =>
        {
            ModelJson.UpdateProfilePicName model = JsonUtility.FromJson<ModelJson.UpdateProfilePicName>(JsonResponce);
            if (model.success == "true")
            {
                PlayerPrefs.SetString("USER_NAME", model.data[0].userName);
                PlayerPrefs.SetString("PHOTO", model.data[0].photo);
            }
            Menu.Instance.ShowMessagePopup(model.message);
        }, Menu.Instance.ShowMessagePopup);
    }

    /// <summary>The payment choice's in-app store: a paid purchase's receipt is verified by the back end, which adds the gold.</summary>
    public void PurchaseInApp()
    {
        // The choice popup closes at once, whatever the requests that follow return.
        SelectOptionPopup.SetActive(false);
        WithPlan((ModelJson.GoldInAppPurchaseData plan) =>
        {
            // Steps nest: plan lookup, store purchase of StoreKey, then the receipt and plan id go
            // to the back end, whose reply alone sets the new gold in PlayerPrefs, the profile
            // text and the gold button label.
            UnityPurchasing.InitiatePurchase(StoreKey, (string receipt) =>
            {
                RClient.SendGoldPurcahseData(plan.planId, receipt, (string JsonResponce) =>
                {
                    ModelJson.InAppPurchase model = JsonUtility.FromJson<ModelJson.InAppPurchase>(JsonResponce);
                    if (model.success == "true")
                    {
                        PlayerPrefs.SetString("CURRENT_GOLD", model.data.gold);
                        CurrentGold.text = model.data.gold;
                        ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = model.data.gold;
                    }
                    Menu.Instance.ShowMessagePopup(model.message);
                }, Menu.Instance.ShowMessagePopup);
            }, (PurchaseFailureReason reason) =>
            {
                // A store failure names the plan and the reason enum, for example Purchase of a
                // plan failed: UserCancelled.
                Menu.Instance.ShowMessagePopup("Purchase of " + plan.planName + " failed: " + reason);
            });
        });
    }

    /// <summary>The payment choice's web page: the "Sample" scene opens the plan's payment address.</summary>
    public void PurchaseOnWeb()
    {
        SelectOptionPopup.SetActive(false);
        WithPlan((ModelJson.GoldInAppPurchaseData plan) =>
        {
            // Both callbacks are null, so no reply is handled here.
            RClient.SendGoldPurchaseRequest(plan.planId, null, null);
        });
    }

    /// <summary>The back end's gold plan whose storeKey is StoreKey.</summary>
    void WithPlan(Action<ModelJson.GoldInAppPurchaseData> Found)
    {
        RClient.GetInAppGoldPurchaseList((string JsonResponce) =>
        {
            ModelJson.GoldInAppPurchase model = JsonUtility.FromJson<ModelJson.GoldInAppPurchase>(JsonResponce);
            // Array.Find gives null when nothing matches, so a failed list and a missing key both
            // end in a message; a list without StoreKey gold_pouch shows No gold plan gold_pouch.
            ModelJson.GoldInAppPurchaseData plan = model.success == "true" ? Array.Find(model.data, p => p.storeKey == StoreKey) : null;
            if (plan != null) Found(plan); else Menu.Instance.ShowMessagePopup(model.success == "true" ? "No gold plan " + StoreKey : model.message);
        }, Menu.Instance.ShowMessagePopup);
    }

    /// <summary>The league tables as StartLeagueGame rows; a row's start keeps its wait for PrivateTableCreated.</summary>
    public void ShowLeagues()
    {
        RClient.GetLeaguePlayersList((string JsonResponce) =>
        {
            ModelJson.LeaguePlayersList model = JsonUtility.FromJson<ModelJson.LeaguePlayersList>(JsonResponce);
            if (model.success != "true") { Menu.Instance.ShowMessagePopup(model.message); return; }
            ClearRows(LeagueList);
            foreach (ModelJson.LeaguePlayersListData league in model.data)
            {
                // Each row keeps its league's table code, prize and wait, and shows user name,
                // prize and wait in children 1 to 3.
                StartLeagueGame row = AddRow(LeagueRow_Prefab, LeagueList, league.userName).GetComponent<StartLeagueGame>();
                row.TableCode = league.roomName;
                row.WinGoldAmt = league.goldPrize;
                row.WaitMinutes = league.waitMinute;
                row.transform.GetChild(1).GetComponent<Text>().text = league.userName;
                row.transform.GetChild(2).GetComponent<Text>().text = "Prize " + league.goldPrize + " gold";
                row.transform.GetChild(3).GetComponent<Text>().text = "Starts in " + league.waitMinute + " min";
                // The lambda captures the foreach variable, which is fresh for each pass, so each
                // row's click stores its own league's waitMinute.
                row.StartBtnLeague.onClick.AddListener(() => WaitMinutes = league.waitMinute);
            }
        }, Menu.Instance.ShowMessagePopup);
    }

    void ClearRows(Transform list)
    {
        // Destroy takes effect at the end of the frame, so removing children while iterating them
        // is allowed; the old rows still sit beside the new ones until then.
        foreach (Transform child in list) Destroy(child.gameObject);
    }

    GameObject AddRow(GameObject prefab, Transform list, string name)
    {
        // The copy goes straight under the list and gets a readable name from the caller.
        GameObject row = Instantiate(prefab, list);
        row.name = name;
        return row;
    }

    GameObject Tick(GameObject tickMark)
    {
        // Shows the tick and returns it so the caller can keep it as the selected one.
        tickMark.SetActive(true);
        return tickMark;
    }

    /// <summary>Fills a popup's bet dropdown with the back end's bet amounts; the shown option is the popup's bet.</summary>
    public void GetBetData(Dropdown BetDropDownList)
    {
        RClient.GetBetList((string JsonResponce) =>
        {
            ModelJson.Bet betList = JsonUtility.FromJson<ModelJson.Bet>(JsonResponce);
            if (betList.success == "true")
            {
                // Options are replaced, not added to, and RefreshShownValue rewrites the caption,
                // the Text a menu popup reads as its bet.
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
            // Request errors show the raw text; a back end refusal above shows its message field
            // instead.
            Menu.Instance.ShowMessagePopup(JsonResponce);
        });
    }
}
