/*
 * Runs the private-table popup: setting a gold bet, choosing a game mode, and creating or joining
 * a Photon room by a numeric room code. The bet steps by Constants.IncrementBetAmount, bounded
 * below by the minimum bet and above by the gold stored in PlayerPrefs "CURRENT_GOLD". Creating a
 * table generates a random seven-digit code, creates a four-player room in the "private_table"
 * lobby, and can also send a friend challenge carrying that code. Joining stores the entered code
 * and joins the same lobby; the room itself is joined through Join. Static fields carry the code,
 * the bet text and the create/join flag to other classes.
 */
using UnityEngine;
using UnityEngine.UI;
using Facebook.Unity;
using static ModelJson;
using System;
using AssemblyCSharp;

public class PopupVariationPrivateTable : MonoBehaviour
{

    public Button ButtonClosePopup;
    public GameObject PopupPrivateTable;

    [Header("ChooseGameMode Components")]
    public Button ClassicMode;
    public Button ClassicQuick;
    public Button ClassicMaster;
    public Button CreateTable;
    public Button JoinTable;
    /// <summary>
    /// Set to true when this player creates the table and false when they join one.
    /// </summary>
    public static bool RoomCodeCreated;
    public Text InputFieldRoomCode; 
    /// <summary>
    /// Holds the code from the most recent create or join; Join and CreatePrivateTable both read
    /// it.
    /// </summary>
    public static string RoomCode;

   
    // NEW CODE PANEL ADD FOR GOLD AMOUNT //

    public Button AddGoldAmount;
    public Button MinusGoldAmount;

    public Text TextGoldAmount;
    public Text BetAmount;
    /// <summary>
    /// Bet text kept as a string for the room creation call and for other code that reads it.
    /// </summary>
    public static string string_betamount;


    public static PopupVariationPrivateTable Instance = null;
    [Header("Profile Scripts Use")]

    public RestClient RClient;
    public Dropdown BetDropDownList;
    // Use this for initialization
    void Start()
    {
        Instance = this;


        // The shown bet starts at the minimum each time Start runs, but Constants.UserBetAmount is
        // only updated by the +/- buttons.
        TextGoldAmount.text = Constants.MinimumBetAmount.ToString();

        AddGoldAmount.onClick.AddListener(() => {

            // int.Parse throws if the label or the stored gold is not an integer. For example,
            // with an increment of 50 and 120 gold, 100 becomes 150 and is rejected, leaving 100.
            int CurrentBetAmount = int.Parse(TextGoldAmount.text) + Constants.IncrementBetAmount;

            if (CurrentBetAmount <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD"))) {
                TextGoldAmount.text = CurrentBetAmount.ToString();
                Constants.UserBetAmount = CurrentBetAmount;
            }

        });
        MinusGoldAmount.onClick.AddListener(() => {

            // Stepping down stops at the minimum; a step that would go below it is ignored, not
            // clamped.
            int CurrentBetAmount = int.Parse(TextGoldAmount.text) - Constants.IncrementBetAmount;
            if (CurrentBetAmount >= Constants.MinimumBetAmount)
            {
                TextGoldAmount.text = CurrentBetAmount.ToString();
                Constants.UserBetAmount = CurrentBetAmount;
            }

        });

        ButtonClosePopup.onClick.AddListener(() =>
        {
            PopupPrivateTable.SetActive(false);
        });


        CreateTable.onClick.AddListener(() =>
        {
           // The gold check uses the BetAmount label, not TextGoldAmount, so the two labels need
           // to show the same value.
           if (int.Parse(BetAmount.text) <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))

            {
                OnClickedCreateTable();
            }
            else {
                Menu.Instance.ShowMessagePopup("Please Buy Gold");
            }
           

        });


        JoinTable.onClick.AddListener(() =>
        {
            // An empty code is ignored without any message or loader.
            if (!string.IsNullOrEmpty(InputFieldRoomCode.text))
            {
                Menu.Instance.LoaderPanel.SetActive(true);
                RoomCodeCreated = false;
                RoomCode = InputFieldRoomCode.text;
                JoinPrivateTable();
            }

        });


        ClassicMode.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Classic");

            ClassicMode.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicQuick.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMaster.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");


        });
        ClassicQuick.onClick.AddListener(() =>
        {

            Menu.Instance.GameMode("Quick");

            ClassicQuick.GetComponent<Image>().sprite =
             Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMaster.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");


        });
        ClassicMaster.onClick.AddListener(() =>
        {

            Menu.Instance.GameMode("Master");

            ClassicMaster.GetComponent<Image>().sprite =
             Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicQuick.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");


        });

    }

    /// <summary>
    /// The room is created only after two checks pass: a basic connectivity check and then an
    /// asynchronous speed check. If Photon is not connected and ready, the player is told.
    /// </summary>
    void CreatePrivateTable()
    {
        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
            {

                // Runs only after the speed check succeeds; the connection is then checked again
                // through Photon's ready state.
                if (PhotonNetwork.connectedAndReady)
                {
                    

                    Utility.SetProfieToPhotonPlayer();
                    string_betamount = BetAmount.text;
                

                    Constants.UserBetAmount = int.Parse(BetAmount.text);
                    // Room creation uses lobby "private_table" (the one JoinPrivateTable enters),
                    // the generated RoomCode, a four-player limit, the current mode and the bet
                    // text.
                    PhotonManager.Instance.CreateRoomPrivateTable(
                        "private_table",
                        RoomCode,
                     4,
                     Constants.GameMode,string_betamount
                    );


                }
                else
                {
                    Menu.Instance.ShowMessagePopup("No Internet Connection");
                }


            }, (string Responce) =>
            {
                Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
            }));

            return;

        }
        else
        {
            Menu.Instance.ShowMessagePopup("Internet not Connected");

            return;
        }

    }

    void JoinPrivateTable()
    {

        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
            {

                if (PhotonNetwork.connectedAndReady)
                {

                    // An SQL-type lobby named "private_table", matching the lobby name used when
                    // the room is created.
                    TypedLobby customLobby = new TypedLobby("private_table",  LobbyType.SqlLobby);

                    PhotonNetwork.JoinLobby(customLobby);


                }
                else
                {
                    Menu.Instance.ShowMessagePopup("No Internet Connection");
                }


            }, (string Responce) =>
            {
                Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
            }));

            return;

        }
        else
        {
            Menu.Instance.ShowMessagePopup("Internet not Connected");

            return;
        }


    }
    /// <summary>
    /// Joins the room named by the stored RoomCode after attaching the profile to the Photon
    /// player.
    /// </summary>
    public void Join()
    {
        Utility.SetProfieToPhotonPlayer();
        PhotonManager.Instance.JoinRoomPrivateTable(RoomCode);

    }


    #region CreatePrivatetableRandom
    public void CreateRandomRoomCode() {
        RoomCode = null;


        // Builds seven digits by string concatenation, each from Random.Range(0, 10), which gives
        // 0 to 9. Leading zeros are kept, for example "0372915".
        for (int i = 0; i<7; i++) {
            int digit =  UnityEngine.Random.Range(0, 10);
            RoomCode = RoomCode + digit.ToString();
        }
        
    }
    #endregion CreatePrivatetableRandom


    #region TableCreationWithGold
    public void OnClickedCreateTable() {
        Menu.Instance.LoaderPanel.SetActive(true);


        // The flag is set before the code and room exist, so other code reading it sees the
        // creator role immediately.
        RoomCodeCreated = true;
        

        // The code must be generated first, because the room creation callback and the challenge
        // request both read RoomCode.
        CreateRandomRoomCode();
        CreatePrivateTable();

     // The challenge is sent right away, without waiting for the asynchronous room creation to
     // finish.
     if (FreinddataFields.FbFreindChallengeActive) {

            RClient.SendChallengeFreindData(

             (string JsonResponce) =>
         {

             ChallengeFreind challengeFreindJson = JsonUtility.FromJson<ChallengeFreind>(JsonResponce);
             if (challengeFreindJson.success)
             {

               
             }


         }, (string JsonResponce) =>
         {

             // On failure the response text is shown to the player as the popup message.
             Menu.Instance.ShowMessagePopup(JsonResponce);

         }, RoomCode, BetAmount.text,FreinddataFields.IdOfFreindToWhomChallenged, PlayerPrefs.GetString("USER_ID"));
        }
   

    }
    #endregion TableCreationWithGold



}
