/*
 * Drives the team-up popup. The player picks a game mode, moves a bet up or down in fixed steps
 * between the minimum and their stored gold, then creates a table or joins one by share code.
 * Start wires every button. The create and join handlers each check connectivity, then connection
 * speed, then that Photon is connected and ready, before sending a request through the profile
 * popup's client. A successful create reply stores the share code and room name in statics; a
 * successful join reply stores the room name, game variation and bet. A private method then fixes
 * four players and asks the Photon manager to join or create the room with those values.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupVariationTeamUp : MonoBehaviour
{

    #region ChooseGameMode Components
    [Header("ChooseGameMode Components")]
    public Button ButtonClosePopup;
    public GameObject PopupTeamUp;
    public Button ClassicMode;
    public Button ClassicQuick;
    public Button ClassicMaster;
    public Button AddGoldAmount;
    public Button MinusGoldAmount;
    public Text TextGoldAmount;
    public Text BetAmount;
    /// <summary>
    /// Bet as text, taken from the BetAmount label on create or from the server's bet on join; it
    /// goes to the room call unchanged.
    /// </summary>
    public static string string_betamount;
    /// <summary>
    /// True after a create click, false after a join click, and set before any network check, so it
    /// reflects the last click even when the request then fails.
    /// </summary>
    public static bool RoomCodeCreated = false;
    public static PopupVariationTeamUp Instance = null;
    public Text InputFieldRoomCode;
    /// <summary>
    /// On create it is the share code the server returns; on join it is the typed code, stored
    /// before the empty check.
    /// </summary>
    public static string RoomCode;
    public Button CreateTable;
    public Button JoinTable;
    public Dropdown BetDropDownList;
    public static string RoomName;
    /// <summary>
    /// Set to true only by CreateTeamUpTable and never reset here.
    /// </summary>
    public bool Creat;
    #endregion
    // Use this for initialization
    void Start()
    {
        // Instance is assigned in Start, so it stays null until this component's Start has run.
        Instance = this;
        // The label starts at the minimum bet, but Constants.UserBetAmount is left untouched until
        // a step button succeeds.
        TextGoldAmount.text = Constants.MinimumBetAmount.ToString();
        AddGoldAmount.onClick.AddListener(delegate
        {
            // The stored gold is a string parsed on every click. Example with a step of 50, a
            // minimum of 100 and stored gold of "220": clicks go 100→150→200, then 250 exceeds 220
            // and the label stays at 200.
            int gold = int.Parse( TextGoldAmount.text) + Constants.IncrementBetAmount;
            if (gold <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
            {
                TextGoldAmount.text = gold.ToString();
                Constants.UserBetAmount = gold;
            }
        });
        MinusGoldAmount.onClick.AddListener(delegate
        {
            int gold = int.Parse(TextGoldAmount.text) - Constants.IncrementBetAmount;
            // The floor is the minimum bet itself, so repeated clicks stop there instead of going
            // lower.
            if (gold >= Constants.MinimumBetAmount)
            {
                TextGoldAmount.text = gold.ToString();
                Constants.UserBetAmount = gold;
            }
        });
        ButtonClosePopup.onClick.AddListener(delegate
        {
            PopupTeamUp.SetActive(false);
        });
        ClassicMode.onClick.AddListener(delegate
        {
            // Each mode button passes its mode name to Menu, then gives itself the dark sprite and
            // the other two the light one, so exactly one looks selected.
            Menu.Instance.GameMode("Classic");
            ClassicMode.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicQuick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMaster.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
        });
        ClassicQuick.onClick.AddListener(delegate
        {
            Menu.Instance.GameMode("Quick");
            ClassicQuick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicMode.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMaster.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
        });
        ClassicMaster.onClick.AddListener(delegate
        {
            Menu.Instance.GameMode("Master");
            ClassicMaster.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicQuick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMode.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
        });
        CreateTable.onClick.AddListener(delegate
        {
            // Create reads the bet from BetAmount, a different label from the stepper's
            // TextGoldAmount, and checks it against the stored gold before anything else.
            if(int.Parse(BetAmount.text) <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
            {
                Menu.Instance.LoaderPanel.SetActive(true);
                RoomCodeCreated = true;
                string_betamount = BetAmount.text.ToString();
                Constants.UserBetAmount = int.Parse(BetAmount.text);
                if (InternetChecker.CheckInternet())
                {
                    // The speed check runs as a coroutine on this component; its first callback
                    // carries on and its second reports slow speed.
                    StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
                    {
                        // If Photon is not connected and ready, this callback does nothing
                        // further.
                        if (PhotonNetwork.connectedAndReady)
                        {
                            // The request sends the current game mode and the bet text; the
                            // reply's success field is compared as the string "true".
                            PopupProfile.Instance.RClient.SendTeamUpPlayRequest("team_up", Constants.GameMode, string_betamount, "play", (JsonResponce) =>
                            {
                                ModelJson.TeamUp modelSuccess = JsonUtility.FromJson<ModelJson.TeamUp>(JsonResponce);
                                if (modelSuccess.success == "true")
                                {
                                    ModelJson.TeamUpData teamUpData = modelSuccess.data;
                                    RoomCode = teamUpData.shareCode;
                                    RoomName = teamUpData.roomName;
                                    // The code and name must be stored first, because
                                    // CreateTeamUpTable reads them from the statics.
                                    CreateTeamUpTable();
                                }
                                else
                                {
                                    Menu.Instance.ShowMessagePopup(modelSuccess.message);
                                }
                            }, (JsonResponce) =>
                            {
                                Menu.Instance.ShowMessagePopup(JsonResponce);
                            });
                        }
                    }, (Responce) =>
                    {
                        Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
                    }));
                }
                else
                {
                    Menu.Instance.ShowMessagePopup("Internet not Connected");
                }
            }
            else
            {
                Menu.Instance.ShowMessagePopup("Please Buy Gold");
            }
        });
        JoinTable.onClick.AddListener(delegate
        {
            // The loader turns on and the typed code is stored before the empty check, so an empty
            // code still lands in RoomCode.
            Menu.Instance.LoaderPanel.SetActive(true);
            RoomCodeCreated = false;
            RoomCode = InputFieldRoomCode.text.ToString();
            if (!string.IsNullOrEmpty(InputFieldRoomCode.text))
            {
                if (InternetChecker.CheckInternet())
                {
                    StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
                    {
                        if (PhotonNetwork.connectedAndReady)
                        {
                            // Join sends only the code; the mode and bet come back from the server
                            // rather than from the local selection.
                            PopupProfile.Instance.RClient.SendTeamUpJoinRequest("join", RoomCode, (JsonResponce) =>
                            {
                                ModelJson.TeamUp modelSuccess = JsonUtility.FromJson<ModelJson.TeamUp>(JsonResponce);
                                if (modelSuccess.success == "true")
                                {
                                    ModelJson.TeamUpData teamUpData = modelSuccess.data;
                                    RoomName = teamUpData.roomName;
                                    // These server values overwrite the local mode and bet, so the
                                    // joiner uses the creator's settings.
                                    Constants.GameMode = teamUpData.gameVariation;
                                    string_betamount = teamUpData.bet;
                                    JoinTeamUpTable();
                                }
                                else
                                {
                                    Menu.Instance.ShowMessagePopup(modelSuccess.message);
                                }
                            }, (JsonResponce) =>
                            {
                                Menu.Instance.ShowMessagePopup(JsonResponce);
                            });
                        }
                    }, (Responce) =>
                    {
                        Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
                    }));
                }
                else
                {
                    Menu.Instance.ShowMessagePopup("Internet not Connected");
                }
            }
            else
            {
                Menu.Instance.ShowMessagePopup("Enter Code");
            }
            
        });
    }
   
   
    /// <summary>
    /// Creator path: it marks the table as created, fixes four players, copies the profile to the
    /// Photon player and makes the shared room call with creator flag "0".
    /// </summary>
    void CreateTeamUpTable()
    {
        Creat = true;
        Utility.NumberOfPlayersPlaying = 4;
        Utility.SetProfieToPhotonPlayer();
        PhotonManager.Instance.creator = "0";
        PhotonManager.Instance.JoinOrCreateRoomTeamUp("team_up", RoomCode, 4, Constants.GameMode, string_betamount);
    }
    /// <summary>
    /// Joiner path: the same room call with flag "1". The server's bet text is first parsed into
    /// the user bet, and int.Parse throws if it is not an integer.
    /// </summary>
    void JoinTeamUpTable()
    {
        Utility.NumberOfPlayersPlaying = 4;
        Utility.SetProfieToPhotonPlayer();
        Constants.UserBetAmount = int.Parse(string_betamount);
        PhotonManager.Instance.creator = "1";
        PhotonManager.Instance.JoinOrCreateRoomTeamUp("team_up", RoomCode, 4, Constants.GameMode, string_betamount);
    }
}
