/*
 * Runs the waiting screen of a team-up private table in a Photon room. It shows the room code,
 * polls the server every 8 seconds for the room's user status, and starts the match once the room
 * holds four players. Starting closes the room and sends the bet request; on success it stops the
 * polling, saves the returned stats to PlayerPrefs and loads the GamePlay scene. Photon events
 * received through GotResponse can also trigger starting and leaving; GotResponse is attached in
 * Start and detached in OnDestroy.
 */
using AssemblyCSharp;
using Photon;
using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using static ModelJson;

public class PrivateTableCreated_TeamUp : MonoBehaviour
{

    [Header("Profile Scripts Use")]
    public Text RoomCodeText;
    public Button StartGame;
    public Button BackGame;
    public GameObject Popup_Msg;
    public GameObject responsebackpopup;
    public RestClient RClient;
    Coroutine CheckUserAvaliabiltiy;

    public bool checkUser;
    public bool GameStart;

    // Use this for initialization
    void Start()
    {
        // Detaching before attaching keeps GotResponse registered only once, even if it was
        // already attached.
        PhotonManager.Instance.DeAttachEvent(GotResponse);
        RegisterEvent();
        RoomCodeText.text = PopupVariationTeamUp.RoomCode;
        BackGame.onClick.AddListener(() =>
        {
            BackGameTeamUp_Event();
        });

        RClient = GameObject.Find("RestClient").GetComponent<AssemblyCSharp.RestClient>();

        //if player count is 4 that means no friend has joined  
        if (PhotonNetwork.room.PlayerCount == 4 && !(Menu.Instance.TeamupGameStart))
        {
            responsebackpopup.gameObject.SetActive(true);
        }

        // The handle is kept so that OnClickStartGame can stop the polling; the parameter never
        // changes inside the loop, so stopping the coroutine is what ends it.
        CheckUserAvaliabiltiy = StartCoroutine(CheckUserStatus(true));

    }


    public IEnumerator CheckUserStatus(bool checkUser)
    {
        while (checkUser)
        {
            // The wait comes first, so the first status request goes out 8 seconds after Start.
            yield return new WaitForSeconds(8f);
            RClient.CheckUserStatus((JsonResponces) =>
            {
                var response = JsonUtility.FromJson<CheckUserStatus>(JsonResponces);

                if (response.success == "true")
                {
                    var statusData = response.data;

                    // Status "0" brings up the back popup; any other status leaves the popup
                    // unchanged.
                    if (statusData.status == "0")
                    {
                        responsebackpopup.gameObject.SetActive(true);
                    }
                }
                else
                {
                    Menu.Instance.ShowMessagePopup(response.message);
                }


            }, (JsonResponces) =>
            {
                Menu.Instance.ShowMessagePopup(JsonResponces);

            }, PhotonNetwork.room.name);

        }
    }

    // Update is called once per frame
    void Update()
    {
        //Logic For Starting Game .....
        if (!GameStart && PhotonNetwork.room.PlayerCount == 4)
        {
            // GameStart is set before the call, so this branch fires only once even though the
            // count stays at four on later frames.
            GameStart = true;
            OnClickStartGame();
        }
    }

    void OnClickStartGame()
    {
        //Logic for starting game

        Utility.NumberOfPlayersPlaying = 4;

        Constants.GamePlay = "GamePlay_MultiPlayer";
        Constants.IsTeamUpEnabled = true;
        PhotonNetwork.room.IsOpen = false; //To not Allowed the Room To Join again Specially For Buddy

        RClient.SendUserBetData((JsonResponces) =>
        {
            var response = JsonUtility.FromJson<GetUserTotalGold>(JsonResponces);
            if (response.success == "true")
            {
                checkUser = false;
                // Polling stops only once the bet request succeeds, just before the scene change.
                StopCoroutine(CheckUserAvaliabiltiy);
                var goldData = response.data;

                PlayerPrefs.SetString("CURRENT_GOLD", goldData.totalGold);
                PlayerPrefs.SetString("LEVEL", goldData.level);
                PlayerPrefs.SetString("TOTAL_EARNINGS", goldData.totalEarning);
                PlayerPrefs.SetString("LEAGUE", goldData.league);
                PlayerPrefs.SetString("GAME_SWON", goldData.gamesWon);
                PlayerPrefs.SetString("GAME_PLAYED", goldData.gamePlayed);
                PlayerPrefs.SetString("WIN_RATE", goldData.winRate);
                PlayerPrefs.SetString("PLAYER_2WIN", goldData.player2Win);
                PlayerPrefs.SetString("PLAYER_4WIN", goldData.player4Win);


                SceneManager.LoadScene("GamePlay"); //Loading GamePlay Scene
                
            }

            else
            {
            }

        }, (JsonResponces) =>
        {

        }, Constants.GameType, PhotonNetwork.room.name);

    }

    public void OnClickBackGame()
    {
        PhotonNetwork.LeaveRoom(true);
        SceneManager.LoadScene("Menu");
    }

    public void RegisterEvent()
    {
        PhotonManager.Instance.AttachEvent(GotResponse);
    }

    void OnDestroy()
    {
        // Detaching here stops Photon events from reaching this object after it is destroyed.
        PhotonManager.Instance.DeAttachEvent(GotResponse);
    }

    public void BackGameTeamUp_Event()
    {
        // BackGameTeamUp_Event goes to every receiver including this client, so the sender also leaves
        // through GotResponse.
        RaiseEvents(Constants.BackGameTeamUp_Event, null);
    }

    public void RaiseEvents(byte eventCode, object content)
    {
        RaiseEventOptions eventOption = new RaiseEventOptions();
        // ReceiverGroup.All includes the sender, and the true argument asks for reliable delivery.
        eventOption.Receivers = ReceiverGroup.All;
        PhotonNetwork.RaiseEvent(eventCode, content, true, eventOption);
    }

    public void GotResponse(byte eventCode, object content, int senderId)
    {
        // Only the start and back event codes are handled; any other code is ignored.
        switch (eventCode)
        {
            case Constants.StartGameTeamUp_Event:
                OnClickStartGame();
                break;
            case Constants.BackGameTeamUp_Event:
                OnClickBackGame();
                break;
        }

    }

}
