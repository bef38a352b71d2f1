/*
 * Drives a challenge invitation popup. Join Now stores TableCode as the private room code and
 * opens the private table flow. Update then waits for Photon to report connected and ready, and
 * checks the player's gold against the bet once. If the gold is enough, GameAutoJoin tests the
 * connection speed and joins or creates a two-player room named by TableCode; otherwise a message
 * asks the player to buy gold. Later destroys the popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushNotificationDataFields : MonoBehaviour
{
    public string Username;
    public string BetAmount;
    public string TableCode;
    public Image picture;
    public Text mSG;
    public GameObject JoinNow;
    public GameObject LaterJoin;

    /// <summary>
    /// Pending-join flag: Join Now sets it and Update clears it after one gold check, so each click
    /// leads to at most one join attempt.
    /// </summary>
    public bool once;
    /// <summary>
    /// Static, so it is shared by every popup; Start resets it to false and Join Now sets it to
    /// true.
    /// </summary>
    public static bool ChallengeGame;

    void Start()
    {
        ChallengeGame = false;
        once = false;
        JoinNow.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("JoinNow Clicked");
            // With an empty TableCode the click only logs.
            if (!string.IsNullOrEmpty(TableCode))
            {
                once = true;
                ChallengeGame = true;
                Menu.Instance.LoaderPanel.SetActive(true);
                PopupVariationPrivateTable.RoomCodeCreated = false;
                PopupVariationPrivateTable.RoomCode = TableCode;
                CreateORJoinTableChallenege();
            }
        });
        LaterJoin.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("LaterJoin Clicked");
            Destroy(this.gameObject);
        });
    }
    void Update()
    {
        // The message is rebuilt every frame, so later changes to Username or BetAmount show at
        // once.
        mSG.text = Username + " Challenged you for a match.(Bet: " + BetAmount + ")";

        if (PhotonNetwork.connectedAndReady)
        {
            if (once)
            {
                // Both strings go through int.Parse, so non-numeric values throw. Example: gold
                // "500" and bet "200" joins; gold "500" and bet "600" shows the buy-gold popup.
                if (int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")) >= int.Parse(BetAmount))
                {
                    once = false;
                    GameAutoJoin();
                }
                else
                {
                    once = false;
                    Menu.Instance.ShowMessagePopup("Please Buy Gold");
                }
            }
        }
    }
    private void CreateORJoinTableChallenege()
    {
        Menu.Instance.OnPrivateTableBtnClicked();
    }
    public void GameAutoJoin()
    {
        Debug.Log("GameJoin...............");
        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((Responce) =>
            {
                // The speed test runs as a coroutine, so the connection is checked again in its
                // callback; if it has dropped by then, nothing happens.
                if (PhotonNetwork.connectedAndReady)
                {
                    Debug.Log("Internet speed is good.......");
                    Utility.SetProfieToPhotonPlayer();
                    // The room is keyed by TableCode, limited to 2 players, and carries the game
                    // mode and bet.
                    PhotonManager.Instance.JoinOrCreateRoom("private_table", TableCode, 2, Constants.GameMode, BetAmount);
                }
            }, (Responce) =>
            {
                Debug.Log("Internet speed is too slow.......");
                Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
            }));
        }
        else
        {
            Debug.Log("Internet not Connected.......");
            Menu.Instance.ShowMessagePopup("Internet not Connected");
        }
    }
}
