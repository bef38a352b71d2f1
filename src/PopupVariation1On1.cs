/*
 * Runs the two-player match popup: a bet stepper, a choice of game mode, and a Play button. Start
 * registers the static Instance, seeds the stepper text with Constants.MinimumBetAmount and wires
 * every button. The stepper keeps Constants.UserBetAmount in step with its text. Mode buttons pass
 * a mode name to Menu and restyle themselves. GameJoin reads the separate BetAmount text, checks
 * the stored gold and the connection, then asks PhotonManager for a random two-player room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Photon;
using System.Collections;
using Random = UnityEngine.Random;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

public class PopupVariation1On1 : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it stays null until a popup has started. The most recently started
    /// popup wins.
    /// </summary>
    public static PopupVariation1On1 Instance;

    public Button ButtonClosePopup;
    public Button ButtonPlay;
    public GameObject Popup1On1;

    [Header("ChooseGameMode Components")]
    public Button ClassicMode;
    public Button ClassicQuick;
    public Button ClassicMaster;

    public Button AddGoldAmount;
    public Button MinusGoldAmount;
    public Text TextGoldAmount;

    public Text BetAmount;
    /// <summary>
    /// Set to the bet text just before matchmaking, so other classes can read the bet without this
    /// instance.
    /// </summary>
    public static string string_BetAmount;
    public Dropdown BetDropDownList;

    void Start()
    {
        Instance = this;

        TextGoldAmount.text = Constants.MinimumBetAmount.ToString();

        AddGoldAmount.onClick.AddListener(() =>
        {
            // With a text of 100 and an increment of 50, the new bet of 150 is kept only if the
            // CURRENT_GOLD preference parses to at least 150. Otherwise the text stays unchanged.
            // int.Parse throws if either string is not an integer.
            int BetAmount = int.Parse(TextGoldAmount.text) + Constants.IncrementBetAmount;

            if (BetAmount <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
            {
                TextGoldAmount.text = BetAmount.ToString();

                Constants.UserBetAmount = BetAmount;
            }                
        });

        MinusGoldAmount.onClick.AddListener(() =>
        {
            int BetAmount = int.Parse(TextGoldAmount.text) - Constants.IncrementBetAmount;

            // Stepping down stops at the minimum. With a minimum of 100 and an increment of 50,
            // 150 goes to 100, but 100 stays at 100 because 50 fails the check.
            if (BetAmount >= Constants.MinimumBetAmount)
            {
                TextGoldAmount.text = BetAmount.ToString();

                Constants.UserBetAmount = BetAmount;
            }
        });

        ButtonClosePopup.onClick.AddListener(() =>
        {
            Popup1On1.SetActive(false);
        });

        ButtonPlay.onClick.AddListener(() =>
        {
            GameJoin();
        });

        ClassicMode.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Classic");
            SetupGameModeButton(ClassicMode, ClassicQuick, ClassicMaster);
        });

        ClassicQuick.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Quick");
            SetupGameModeButton(ClassicQuick, ClassicMode, ClassicMaster);
        });

        ClassicMaster.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Master");
            SetupGameModeButton(ClassicMaster, ClassicQuick, ClassicMode);
        });
    }

    /// <summary>
    /// The first argument gets the dark sprite and the other two get the light one. The sprites are
    /// loaded from Resources on every click.
    /// </summary>
    public void SetupGameModeButton(Button selectedButton, Button deSeletedButton1, Button deSeletedButton2)
    {
        selectedButton.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");

        deSeletedButton1.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");

        deSeletedButton2.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
    }

    void GameJoin()
    {
        // The loader is shown before any check. The message branches below do not hide it.
        Menu.Instance.LoaderPanel.SetActive(true);

        Utility.NumberOfPlayersPlaying = 2;

        if (int.Parse(BetAmount.text) <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
        {
            if (InternetChecker.CheckInternet())
            {
                // The coroutine runs on this component, so neither callback fires if its
                // GameObject is deactivated before the check ends. The first callback does the
                // join, and the second reports a slow connection.
                StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
                {
                    // If Photon is not connected and ready, this callback does nothing.
                    if (PhotonNetwork.connectedAndReady)
                    {
                        // Any current room, then any lobby, is left before the matchmaking
                        // request.
                        if (PhotonNetwork.inRoom)
                        {
                            PhotonNetwork.LeaveRoom();
                        }
                        if (PhotonNetwork.insideLobby)
                        {
                            PhotonNetwork.LeaveLobby();
                        }

                        Utility.SetProfieToPhotonPlayer();

                        string_BetAmount = BetAmount.text.ToString();

                        Constants.UserBetAmount = int.Parse(BetAmount.text);

                        // Requests a room under "one_on_one" with two players, the current
                        // Constants.GameMode and the bet as a string.
                        PhotonManager.Instance.JoinRandomRoom("one_on_one", null, 2, Constants.GameMode, string_BetAmount);
                    }
                },
                (Responce) =>
                {
                    Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
                }));
            }

            //if internet not conected
            else
            {
                Debug.Log("Internet not Connected.......");

                Menu.Instance.ShowMessagePopup("Internet not Connected");
            }
        }

        //if user balance low
        else
        {
            Debug.Log("Internet not Connected.......");

            Menu.Instance.ShowMessagePopup("Please Buy Gold");
        }
    }
}
