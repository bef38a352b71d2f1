/*
 * Runs the four-player match popup in the same way as the two-player one. Start registers the
 * static Instance, seeds the stepper with Constants.MinimumBetAmount and wires the stepper, close,
 * play and mode buttons. Each mode button sets its name on Menu and swaps sprites inline. GameJoin
 * checks the BetAmount text against stored gold, tests the connection and its speed, then asks
 * PhotonManager for a four-player room.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Photon;
using System.Collections;
using Random = UnityEngine.Random;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

public class PopupVariation4Players : MonoBehaviour
{
    /// <summary>
    /// Assigned in Start, so it is null until a popup has started, and the last one started
    /// replaces any earlier one.
    /// </summary>
    public static PopupVariation4Players Instance;

    public Button ButtonClosePopup;
    public Button ButtonPlay;
    public GameObject Popup4Players;

    [Header("ChooseGameMode Components")]
    public Button ClassicMode;
    public Button ClassicQuick;
    public Button ClassicMaster;


    public Button AddGoldAmount;
    public Button MinusGoldAmount;
    public Text TextGoldAmount;

    public Text BetAmount;
    public Dropdown BetDropDownList;

    void Start()
    {
        Instance = this;

        TextGoldAmount.text = Constants.MinimumBetAmount.ToString();

        AddGoldAmount.onClick.AddListener(() =>
        {
            // The bet rises by Constants.IncrementBetAmount only while it stays within the gold
            // parsed from the CURRENT_GOLD preference. With gold of 120, a text of 100 and an
            // increment of 50, the 150 is refused.
            int BetAmount = int.Parse(TextGoldAmount.text) + Constants.IncrementBetAmount;

            if (BetAmount <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
            {
                TextGoldAmount.text = BetAmount.ToString();

                Constants.UserBetAmount = BetAmount;
            }
        });

        MinusGoldAmount.onClick.AddListener(() =>
        {
            // The floor is Constants.MinimumBetAmount. A step that would go below it is ignored,
            // so the text and UserBetAmount keep their values.
            int BetAmount = int.Parse(TextGoldAmount.text) - Constants.IncrementBetAmount;

            if (BetAmount >= Constants.MinimumBetAmount)
            {
                TextGoldAmount.text = BetAmount.ToString();

                Constants.UserBetAmount = BetAmount;
            }
        });

        ButtonClosePopup.onClick.AddListener(() =>
        {
            // Only hides the popup object. The listeners and the stepper value stay for the next
            // time it is shown.
            Popup4Players.SetActive(false);
        });

        ButtonPlay.onClick.AddListener(() =>
        {
            GameJoin();
        });

        ClassicMode.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Classic");
            // The clicked mode gets the dark sprite and the other two get the light one, which is
            // the same pattern in all three listeners.
            ClassicMode.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicQuick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMaster.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
        });

        ClassicQuick.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Quick");
            ClassicQuick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicMode.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMaster.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
        });

        ClassicMaster.onClick.AddListener(() =>
        {
            Menu.Instance.GameMode("Master");
            ClassicMaster.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_darkgreen");
            ClassicQuick.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
            ClassicMode.GetComponent<Image>().sprite = Resources.Load<Sprite>("Common/btn_lightgreen");
        });
    }

    void GameJoin()
    {
        // The loader appears before the checks. The failure branches only show a message and leave
        // it active.
        Menu.Instance.LoaderPanel.SetActive(true);

        // Set before the checks, so it reads 4 even when the join does not go ahead.
        Utility.NumberOfPlayersPlaying = 4;

        if (int.Parse(BetAmount.text) <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
        {
            if (InternetChecker.CheckInternet())
            {
                // The first callback is the join path. The second only reports a slow connection.
                // Both depend on this component's coroutine still running.
                StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
                {
                    if (PhotonNetwork.connectedAndReady)
                    {
                        // Any room and then any lobby are left before the random-room request that
                        // follows in the same callback.
                        if (PhotonNetwork.inRoom)
                        {
                            PhotonNetwork.LeaveRoom();
                        }
                        if (PhotonNetwork.insideLobby)
                        {
                            PhotonNetwork.LeaveLobby();
                        }

                        Utility.SetProfieToPhotonPlayer();

                        // UserBetAmount is overwritten from the BetAmount text at join time,
                        // whatever the stepper last stored.
                        Constants.UserBetAmount = int.Parse(BetAmount.text);

                        // Unlike the two-player popup, no static copy of the bet is kept. The text
                        // goes straight to PhotonManager with "four_player", a limit of 4 and the
                        // current Constants.GameMode.
                        PhotonManager.Instance.JoinRandomRoom("four_player", null, 4, Constants.GameMode, BetAmount.text.ToString());
                    }
                },
                (Responce) =>
                {
                    Debug.Log("Internet speed is too slow.......");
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
