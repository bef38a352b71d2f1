/*
 * Runs the waiting screen of a private or league Photon room, starting the match once enough
 * players are present or a league wait runs out, or sending everyone back to the menu. Start and
 * Update decide when to start, and both starting and leaving are raised as Photon events to every
 * client, sender included. GotResponse dispatches those events, so all clients act together.
 * Starting records the player count, asks the RestClient for bet data, stores the returned gold
 * and stats in PlayerPrefs and loads the GamePlay scene. The event handler is attached in Start
 * and detached in OnDestroy.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using AssemblyCSharp;
using Pathfinding.Serialization.JsonFx;
using MiniJSON;
using ExitGames.Client.Photon;
using UnityEngine.SceneManagement;
using DG.Tweening;
using static ModelJson;

public class PrivateTableCreated : MonoBehaviour
{
    [Header("Profile Scripts Use")]
    public Text RoomCodeText;
    public Button StartGame;
    public GameObject Popup_Msg;
    public GameObject Sharecode;
    public GameObject TextWait;
    public Button Yes;
    public Button BackButton;
    public RestClient RClient;
    static OnApiSuccess onApiSuccess;
    static OnApiFailure onApiFailure;

    void Start()
    {
        // In a league game the room code is not shared and the back button is hidden; a wait
        // message shows until the timed start.
        if (StartLeagueGame.LeagueGame)
        {
            TextWait.SetActive(true);
            Sharecode.SetActive(false);
            BackButton.gameObject.SetActive(false);
           
        }
        else
        {
            TextWait.SetActive(false);
            Sharecode.SetActive(true);
            BackButton.gameObject.SetActive(true);

        }

        // Detaching before attaching keeps GotResponse from being registered twice with
        // PhotonManager.
        PhotonManager.Instance.DeAttachEvent(GotResponse);
        RegisterEvent();

        RoomCodeText.text = PopupVariationPrivateTable.RoomCode;
        // Requires a scene object named "RestClient" that has a RestClient component; if Find
        // returns null, the GetComponent call throws.
        RClient = GameObject.Find("RestClient").GetComponent<RestClient>();
        if (!StartLeagueGame.LeagueGame)
        {
            StartGame.onClick.AddListener(() =>
            {
                StartGamePrivateTable_Events();
            });
        }
        else
        {
            StartCoroutine(WaitforPlayertoJoinLeague());
        }
        // Yes confirms the leave popup opened by BackButton and raises the leave event, so every
        // client in the room leaves together.
        Yes.onClick.AddListener(() =>
        {
            BackGameTeamUp_Event();
        });
        BackButton.onClick.AddListener(() =>
        {
               Popup_Msg.SetActive(true);
        });
    }

    public void BackGameTeamUp_Event()
    {
        RaiseEvents(Constants.BackGameTeamUp_Event, null);

    }

    void Update()
    {
        if (!StartLeagueGame.LeagueGame)
        {
            // Private tables allow 2 to 4 players. With 2 or 3 present, the start button appears
            // for a manual start, and reaching 4 closes the room and starts automatically after
            // two seconds. Below 2, the button is hidden.
            if (PhotonNetwork.room.PlayerCount >= 2 && PhotonNetwork.room.PlayerCount <= 4)
            {
                if (PopupVariationPrivateTable.RoomCodeCreated && PhotonNetwork.room.IsOpen)
                {
                    if (PhotonNetwork.room.PlayerCount == 4)
                    {
                        // Closing the room also stops this branch from running again next frame,
                        // because it requires IsOpen, so WaitToStartGame is started only once.
                        PhotonNetwork.room.IsOpen = false;
                        StartCoroutine(WaitToStartGame());

                    }
                    else
                        StartGame.gameObject.SetActive(true);
                }
            }
            else
            {
                StartGame.gameObject.SetActive(false);
            }
        }
    }

    public IEnumerator WaitToStartGame()
    {
        yield return new WaitForSeconds(2);
        StartGamePrivateTable_Events();
    }

    /// <summary>
    /// Runs on every client when the start event arrives. The room's player count is copied into
    /// Utility.NumberOfPlayersPlaying, so 3 players in the room gives 3, and counts outside 2 to 4
    /// leave it unchanged.
    /// </summary>
    void OnClickStartGame()
    {
        PhotonNetwork.room.IsOpen = false;
        if (PhotonNetwork.room.PlayerCount == 2)
        {
            Utility.NumberOfPlayersPlaying = 2;
        }

        if (PhotonNetwork.room.PlayerCount == 3)
        {
            Utility.NumberOfPlayersPlaying = 3;
        }

        if (PhotonNetwork.room.PlayerCount == 4)
        {
            Utility.NumberOfPlayersPlaying = 4;
        }

        Constants.GamePlay = "GamePlay_MultiPlayer";

        // The scene changes only when the server reply's success field is the string "true"; any
        // other reply or a failed request leaves the player on this screen.
        RClient.SendUserBetData((string JsonResponce) =>
        {
            GetUserTotalGold betModelJson = JsonUtility.FromJson<GetUserTotalGold>(JsonResponce);
            if (betModelJson.success == "true")
            {
                GetUserTotalGoldData data = betModelJson.data;
                PlayerPrefs.SetString("CURRENT_GOLD", data.totalGold);
                PlayerPrefs.SetString("LEVEL", data.level);
                PlayerPrefs.SetString("TOTAL_EARNINGS", data.totalEarning);
                
                PlayerPrefs.SetString("LEAGUE", data.league);
                PlayerPrefs.SetString("GAME_SWON", data.gamesWon);
                PlayerPrefs.SetString("GAME_PLAYED", data.gamePlayed);
                PlayerPrefs.SetString("WIN_RATE", data.winRate);
                PlayerPrefs.SetString("PLAYER_2WIN", data.player2Win);
                PlayerPrefs.SetString("PLAYER_4WIN", data.player4Win);
                SceneManager.LoadScene("GamePlay");
            }

            else
            {
            }
        },
         (string JsonResponce) =>
         {

         }, Constants.GameType, PhotonNetwork.room.name);

    }

    public void RegisterEvent()
    {
        PhotonManager.Instance.AttachEvent(GotResponse);
    }

    void OnDestroy()
    {
        PhotonManager.Instance.DeAttachEvent(GotResponse);
    }

    public void StartGamePrivateTable_Events()
    {
        RaiseEvents(Constants.StartGamePrivateTable_Event, null);
    }

    public void RaiseEvents(byte eventCode, object content)
    {
        RaiseEventOptions options = new RaiseEventOptions { Receivers = ReceiverGroup.All }; //Raising event to all players including the master Client who invoked the one 
        // The true argument sends the event reliably, so it is resent until delivered rather than
        // dropped.
        PhotonNetwork.RaiseEvent(eventCode, content, true, options);
    }

    public void GotResponse(byte eventCode, object content, int senderId)
    {
        switch (eventCode)
        {
            // Both cases act on every client, including the one that raised the event, because
            // events go to ReceiverGroup.All.
            case Constants.StartGamePrivateTable_Event: OnClickStartGame(); break;
            case Constants.BackGameTeamUp_Event: OnClickBackGame(); break;

        }
    }

    public void OnClickBackGame()
    {
        PhotonNetwork.LeaveRoom(true);
        SceneManager.LoadScene("Menu");
    }

    public IEnumerator WaitforPlayertoJoinLeague()
    {
        // WaitMinutes is converted to seconds, so a value of 2 gives 120 seconds. Only the master
        // client then raises the start event, so it is sent once.
        float seconds = PopupProfile.Instance.WaitMinutes * 60;
        yield return new WaitForSeconds(seconds);
        if (PhotonNetwork.isMasterClient)
        {
            StartGamePrivateTable_Events();
        }
    }
}
