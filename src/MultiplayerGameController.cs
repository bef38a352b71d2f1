/*
 * Runs the networked side of an online dice-and-pin board game over Photon. It maps every Photon
 * player ID to a local board seat. Each dice roll, pin choice, turn handoff and chat item is sent
 * as a raised event, and GotResponse applies it on every client, the sender included, so all
 * boards move in step. A per-frame connectivity poll and the app-pause handler hand the local seat
 * to autoplay when the link fails, tell the others, and later ask the master client for a full
 * state snapshot. The master client plays turns for absent seats with a rule-based bot, and the
 * seat map built in Awake must exist before any event is handled.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using ExitGames.Client.Photon;
using JsonFx.Serialization;
using JsonFx.Model;
using JsonFx.Json;
using UnityEngine.SceneManagement;
using UnityEngine.Purchasing;
using UnityEngine.Networking;

/// <summary>
/// Single live controller reached through the static Instance. It implements IPhotonCallbacks so
/// that PhotonManager can forward room and activity callbacks once Attach has run in Awake.
/// </summary>
public class MultiplayerGameController: MonoBehaviour, IPhotonCallbacks {
    /// <summary>
    /// Set in Awake. Other scripts and this class's own coroutines and callbacks reach the
    /// controller through it.
    /// </summary>
    public static MultiplayerGameController Instance;
    /// <summary>
    /// Photon ID of the player whose action was last received. Every dice, pin and turn event
    /// overwrites it, and outgoing dice and pin events send it as "senderid".
    /// </summary>
    public int SenderID;
    /// <summary>
    /// Seat map. The key is the local board seat, and 0 is always this client; the value is the
    /// Photon player ID sitting there. Turn, chat, buddy and leave handlers all find seats through
    /// it.
    /// </summary>
    public Dictionary<int, int> PlayerList = new Dictionary<int, int>();
    public GameObject ResponsePopup;
    /// <summary>
    /// Seconds left on the running turn timer. WaitPlayerTimeOut counts it down, and the snapshot
    /// sent to a returning player carries it so their timer resumes at the same point.
    /// </summary>
    public float TimeDuration;
    float TimeDurationTemp;
    public Toggle PlayerAutoPlay;
    public bool AutoPlay;
    /// <summary>
    /// True while this client counts as offline or too slow. While it is set, RaiseEvents sends
    /// nothing and GotResponse ignores every incoming event.
    /// </summary>
    public bool PlayerInternetChecker;
    /// <summary>
    /// Set when a two-player win is reported after the opponent left. SetPlayerWinningAmount then
    /// skips the win popup, because WinningEventCall has already shown it.
    /// </summary>
    public bool OtherPlayerConncetionLost;
    /// <summary>
    /// Photon IDs of players currently known to be away. Lookups use FirstOrDefault, so 0 means not
    /// listed; Photon actor IDs start at 1.
    /// </summary>
    public List<int> OtherPlayerDisconectList = new List<int>();
    /// <summary>
    /// Number of leavers who had not yet been ranked. WinningEventCall compares it with the player
    /// count to decide when results can be shown.
    /// </summary>
    public int PlayerLeftCount;
    public bool PlayerWantToLeft;
    /// <summary>
    /// Seat index of the turn, as last set by AssignNextTurn or a snapshot; 0 means the turn
    /// belongs to this client.
    /// </summary>
    public int PlayerUpdatedTurn;
    /// <summary>
    /// Photon ID that owns the current turn, always set together with PlayerUpdatedTurn.
    /// </summary>
    public int PlayerUpdatedSenderId;
    /// <summary>
    /// Latest game properties per player, at most one entry per PlayerID. SendPlayerGameData events
    /// fill it, and the master uses it to restore an absent seat's container and to build
    /// snapshots.
    /// </summary>
    public List<ModelJson.PlayerGameProperties> PlayerGamePropertiesUpdatedList = new List<ModelJson.PlayerGameProperties>();
    /// <summary>
    /// Loop flag for WaitPlayerTimeOut. StopTurnAnnimation clears it, which ends the running timer
    /// loop after its current frame.
    /// </summary>
    bool IsTimerStart = true;
    public List<int> OtherPlayerLeaveRoomtList = new List<int>();
    /// <summary>
    /// Set when a player returns while the turn is theirs. The snapshot for DisconnectedPlayerId is
    /// then held back and sent on the next PinMoveDone event.
    /// </summary>
    public bool PlayerWantToConnect;
    public int DisconnectedPlayerId;
    /// <summary>
    /// speedSlow records that SpeedChecker went offline because of slowness. speedChecker keeps the
    /// slow-speed message from repeating until a reconnect clears it.
    /// </summary>
    bool speedSlow;
    bool speedChecker;
    public bool DiceRoll;
    public bool Pinmovedone;
    public bool AssignPlayerMove;
    /// <summary>
    /// Set when this client loses its connection or resumes from pause. It blocks dice, pin and
    /// turn events until a snapshot addressed to this client arrives, which is the only place it is
    /// cleared.
    /// </summary>
    bool NotConnected;
    /// <summary>
    /// CheckMaster keeps PlayTurnOnceMaster polling for master status. CheckMasterPlayer holds that
    /// coroutine so that PinMoveDone can stop it.
    /// </summary>
    bool CheckMaster = true;
    public Coroutine CheckMasterPlayer;
    /// <summary>
    /// IsOn keeps RaiseEventSendDisconnect looping while the app is paused; UserIsOn holds that
    /// coroutine so that resume can stop it.
    /// </summary>
    bool IsOn;
    Coroutine UserIsOn;

    void Awake() {
        // Registers with PhotonManager for the connection, room and activity callbacks implemented
        // below.
        PhotonManager.Instance.Attach(this);
        // The response popup's ok button leaves the room and returns to the menu.
        ResponsePopup.GetComponent<ResponsePopupHandeller>().ok.onClick.AddListener(() => PlayerLeftRoom());
        Instance = this;
        // The seat map is built before the event handler is attached, since every handler resolves
        // senders through it.
        GetPlayerListId();
        // Removes any existing registration of GotResponse before RegisterEvent adds it, so the
        // handler is attached once.
        PhotonManager.Instance.DeAttachEvent(GotResponse);
        RegisterEvent();
    }
    // Use this for initialization
    void Start() {
        AutoPlay = false;
        // Seat names, IDs and photos are filled in 2 seconds later, by SetPlayerBoardProperties
        // through Invoke.
        Invoke("SetPlayerBoardProperties", 2f);
        // Starts the per-frame connectivity poll, which runs for the life of this object.
        StartCoroutine(CheckConnection());
        // Starts the loop that sends acknowledgements every 2 seconds.
        StartCoroutine(Check());
    }

    // Update is called once per frame
    void Update() {
        // When the user switches the autoplay toggle off while autoplay is active, manual control
        // returns. The toggle hides and the local dice (GameObject_Dice[0]) becomes clickable
        // again through its collider.
        if (!PlayerAutoPlay.isOn && AutoPlay) {
            AutoPlay = false;
            PlayerAutoPlay.gameObject.SetActive(false);
            GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = true;
        }
    }

    //For Reconnecting if there is connection problem
    public IEnumerator CheckConnection() {
        // Calls ReconnectingToServer once per frame, forever. The outage, slowness and recovery
        // logic there is driven by flags, so repeated calls do nothing until the state changes.
        while (true) {
            ReconnectingToServer();
            yield return null;
        }
    }
    public void ReconnectingToServer() {
        // InternetChecker.CheckInternet chooses between the online path, which starts a speed
        // test, and the offline path.
        if (InternetChecker.CheckInternet()) {
            // A speed test starts on every call. The first callback runs when speed is adequate
            // and the second when it is too slow.
            StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) => {
                // Acts only when recovering from the offline state. It clears the offline and slow
                // flags, shows "Reconnecting...", and starts the rejoin attempt in
                // ReconnectingPopup.
                if (PlayerInternetChecker) {
                    speedChecker = false;
                    PlayerInternetChecker = false;
                    GameBoardSetup.instance.ShowMessagePopup("Reconnecting...");
                    StartCoroutine(ReconnectingPopup());
                }
            }, (string Responce) => {
                // Runs once per slow spell, because speedChecker blocks repeats. It shows the slow
                // message, hands the local seat to autoplay with the dice collider off, hides the
                // resistance button, and gives SpeedChecker 4 seconds before the client is treated
                // as offline.
                if (!PlayerInternetChecker && !speedChecker) {
                    speedChecker = true;
                    GameBoardSetup.instance.ShowMessagePopup("Internet speed is too slow");
                    PlayerAutoPlay.gameObject.SetActive(true);
                    PlayerAutoPlay.isOn = true;
                    AutoPlay = true;
                    GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                    ResponsePopup.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false); //Resistance Button
                    StartCoroutine(SpeedChecker());
                }
            }));
        }
        else {
            // Runs once per outage, because PlayerInternetChecker is set here. It marks the client
            // not connected, stops the turn timer animation, and hands the local seat to autoplay
            // with the dice locked and the resistance button hidden.
            if (!PlayerInternetChecker) {
                NotConnected = true;
                speedChecker = false;
                GameBoardSetup.instance.ShowMessagePopup("No Internet Connection");
                PlayerInternetChecker = true;
                PlayerAutoPlay.gameObject.SetActive(true);
                Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
                PlayerAutoPlay.isOn = true;
                AutoPlay = true;
                GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                ResponsePopup.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false); //Resistance Button
            }
        }
    }
    public IEnumerator SpeedChecker() {
        // After 4 seconds, if the client is still not marked offline, the slow link is treated as
        // offline. speedSlow lets ReconnectingPopup close the popup even if the rejoin does not
        // start.
        yield return new WaitForSeconds(4f);
        if (!PlayerInternetChecker) {
            PlayerInternetChecker = true;
            speedSlow = true;
        }
    }
    public IEnumerator ReconnectingPopup() {
        // The two waits give 4 seconds in total before Photon is asked to reconnect and rejoin the
        // same room.
        yield return new WaitForSeconds(2f);
        yield return new WaitForSeconds(2f);
        if (PhotonNetwork.ReconnectAndRejoin()) {
            // On success only the master client hides the popup here. Other players hide it in
            // ShowConnectedPopup, after the master's snapshot reaches them.
            if (PhotonNetwork.player.IsMasterClient) {
                GameBoardSetup.instance.ResponsePopup.SetActive(false);
            }
        }
        else {
            // If the rejoin is not started but the outage came from slowness, the slow flags are
            // reset and the popup closes, so the next slow spell can be reported again.
            if (speedSlow) {
                speedChecker = false;
                speedSlow = false;
                GameBoardSetup.instance.ResponsePopup.SetActive(false);
            }
        }
    }

    //Assign the playerlist,Which occur when player Connected
    public void GetPlayerListId() {
        // Key is the next seat to fill; the local player always takes seat 0.
        int Key = 0;

        // Two players sit facing each other at seats 0 and 2. Seats 1 and 3 have no entry in
        // PlayerList.
        if (Utility.NumberOfPlayersPlaying == 2) {
            PlayerList.Add(Key, PhotonNetwork.player.ID);
            foreach (PhotonPlayer player in PhotonNetwork.otherPlayers) {
                PlayerList.Add(2, player.ID);
            }
        }
        else {
            if (!Constants.IsTeamUpEnabled) {
                // Rotation order: the local ID first, then the higher IDs ascending, then the
                // lower ones. Example with IDs 1, 2, 3, 4 and local ID 3: seat 0 = 3, seat 1 = 4,
                // seat 2 = 1, seat 3 = 2.
                List<int> playerList = PhotonNetwork.playerList.OrderBy(x => x.ID).Select(x => x.ID).ToList();
                //For Player List Rotaion
                int myId = PhotonNetwork.player.ID;
                List<int> OtherPlayers = playerList.Where(x => x > myId).OrderBy(x => x).ToList();

                PlayerList.Add(Key, myId);
                foreach (int OtherPlayerId in OtherPlayers) {
                    Key++;
                    PlayerList.Add(Key, OtherPlayerId);
                }
                // Lower IDs are whatever the seats so far do not hold, taken in ascending order.
                List<int> OtherPlayersSmallerIds = playerList.Where(a => !PlayerList.Values.Contains(a)).OrderBy(a => a).Select(a => a).ToList();

                // With three players one seat stays empty, because the key skips a step before the
                // lower IDs are seated. With IDs 1, 2, 3 and local ID 2: seat 0 = 2, seat 1 = 3,
                // seat 2 empty, seat 3 = 1. With local ID 1 the skip comes after all players are
                // seated, so seat 3 stays empty.
                if (PhotonNetwork.playerList.Count() == 3) {
                    Key++;
                }
                if (OtherPlayersSmallerIds.Count > 0) {
                    foreach (int SmallerId in OtherPlayersSmallerIds) {
                        Key++;
                        PlayerList.Add(Key, SmallerId);
                    }
                }
            }
            else {
                // Team up puts the teammate opposite at seat 2 and the opponents at seats 1 and 3.
                // Teams are matched on the "team_name" and "team_creator" custom properties.
                int myId = PhotonNetwork.player.ID;
                PlayerList.Add(0, myId);
                bool TeamCreator = false;
                // Teammates are the other players whose "team_name" equals the local one.
                // TeamCreator is set when one of them is the master client.
                List<PhotonPlayer> MyTeamMembers = PhotonNetwork.otherPlayers.Where(x => (string)x.customProperties["team_name"] == (string)PhotonNetwork.player.customProperties["team_name"]).ToList();
                foreach (PhotonPlayer members in MyTeamMembers) {
                    if (members.IsMasterClient) {
                        TeamCreator = true;
                    }
                }
                List<PhotonPlayer> OtherThanMyTeamMembers = PhotonNetwork.otherPlayers.Where(x => (string)x.customProperties["team_name"] != (string)PhotonNetwork.player.customProperties["team_name"]).ToList();

                //Player 2 Id
                if (TeamCreator || PhotonNetwork.player.IsMasterClient) {
                    int TeamId = OtherThanMyTeamMembers.Where(x => (string)x.customProperties["team_creator"] == (string)PhotonNetwork.player.customProperties["team_creator"]).Select(x => x.ID).FirstOrDefault();
                    PlayerList.Add(1, TeamId);
                }
                else {
                    int TeamId = OtherThanMyTeamMembers.Where(x => (string)x.customProperties["team_creator"] != (string)PhotonNetwork.player.customProperties["team_creator"]).Select(x => x.ID).FirstOrDefault();
                    PlayerList.Add(1, TeamId);
                }

                //Player 3 Id
                int OtherId = PhotonNetwork.otherPlayers.Where(x => (string)x.customProperties["team_name"] == (string)PhotonNetwork.player.customProperties["team_name"]).Select(x => x.ID).FirstOrDefault();
                PlayerList.Add(2, OtherId);

                //Player 4 Id
                int left = PhotonNetwork.otherPlayers.Where(a => !PlayerList.Values.Contains(a.ID)).Select(a => a.ID).FirstOrDefault();
                PlayerList.Add(3, left);
            }
        }
    }

    //Register events
    public void RegisterEvent() {
        // From here on, raised events are delivered to GotResponse.
        PhotonManager.Instance.AttachEvent(GotResponse);
    }

    void OnDestroy() {
        // Detaches the handler, so a destroyed controller receives no further events.
        PhotonManager.Instance.DeAttachEvent(GotResponse);
    }

    //Receiving and sending response

    #region SEND EVENT RESPONSE
    public void RaiseEventSendDiceNo(int DiceNumber) {
        // Marks that a roll happened this turn; the flag travels in state snapshots.
        DiceRoll = true;
        Dictionary<string, int> MessageData = new Dictionary<string, int>();
        // The roll goes to every client, this one included. Each client then rolls the dice in
        // GotResponse with the same number, so all of them show the same face.
        MessageData.Add("senderid", SenderID);
        MessageData.Add("dicenumber", DiceNumber);
        RaiseEvents(Constants.SendDiceNo_Event, MessageData);
    }
    public void RaiseEventSendMessage(string Message) {
        Dictionary<string, string> MessageData = new Dictionary<string, string>();
        // The display name comes from the "USER_NAME" preference. Receivers show the text over the
        // sender's seat and add it to the chat list.
        MessageData.Add("username", PlayerPrefs.GetString("USER_NAME"));
        MessageData.Add("message", Message);
        RaiseEvents(Constants.SendMessage_Event, MessageData);
    }
    public IEnumerator RaiseEventSendDisconnect() {
        // While the app is paused, this sends a disconnect notice every frame. The notice carries
        // this player's Photon ID and turn flags as "True"/"False" strings, so the master can take
        // over the turn at the same phase.
        while (IsOn) {
            Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
            Dictionary<string, string> MessageData = new Dictionary<string, string>();
            MessageData.Add("otherplayerid", PhotonNetwork.player.ID.ToString());
            MessageData.Add("validtoroll", DiceController.ValidToRoll.ToString());
            MessageData.Add("pinmove", PinMovement.PinMove.ToString());
            MessageData.Add("pinmovedone", Pinmovedone.ToString());
            RaiseEvents(Constants.SendDisconnectEvent, MessageData);
            yield return null;
        }
    }
    public void RaiseEventSendReConnect() {
        // Announces this player's Photon ID to everyone, so the master can answer with a state
        // snapshot.
        RaiseEvents(Constants.SendConnectEvent, PhotonNetwork.player.ID);
    }

    public void RaiseEventPlayerLeftRoom() {
        // When leaving during its own turn, this client first sends a PinMoveDone so the others
        // advance the turn. The leave notice follows; other clients then run WinningEventCall, and
        // this client leaves the room when its own notice comes back.
        if (SenderID == PhotonNetwork.player.ID) {
            Dictionary<string, int> MessageData = new Dictionary<string, int>();
            MessageData.Add("senderid", SenderID);
            RaiseEvents(Constants.PinMoveDone, MessageData);
        }
        RaiseEvents(Constants.SendPlayerLeftRoom, PhotonNetwork.player.ID);
    }
    public void RaiseEventSendWinnerUserData(string UserId, string Totalgold, string level, string totalEarning, string league, string gamesWon, string gamesPlayed, string winRate, string player2Win, string player4Win) {
        // Sends the winner's updated totals from the server response to every client. Each client
        // stores them only if "USER_ID" matches its own stored ID.
        Dictionary<string, string> AssignUserWinningData = new Dictionary<string, string>();
        AssignUserWinningData.Add("USER_ID", UserId);
        AssignUserWinningData.Add("UserWinningAmount", Totalgold);
        AssignUserWinningData.Add("LEVEL", level);
        AssignUserWinningData.Add("TOTAL_EARNINGS", totalEarning);
        AssignUserWinningData.Add("LEAGUE", league);
        AssignUserWinningData.Add("GAME_SWON", gamesWon);
        AssignUserWinningData.Add("GAME_PLAYED", gamesPlayed);
        AssignUserWinningData.Add("WIN_RATE", winRate);
        AssignUserWinningData.Add("PLAYER_2WIN", player2Win);
        AssignUserWinningData.Add("PLAYER_4WIN", player4Win);

        RaiseEvents(Constants.SendWinUserData_Event, AssignUserWinningData);
    }

    public void RaiseEventSendChatMessage(string Message) {
        RaiseEvents(Constants.SendChatTextMessage_Event, Message);
    }
    public void RaiseEventSendEmojiMessage(string Message) {
        RaiseEvents(Constants.SendEmojiMessage_Event, Message);
    }
    IEnumerator Check() {
        while (true) {
            // Sends only acknowledgements to the Photon peer, every 2 seconds, for as long as this
            // object lives.
            PhotonNetwork.networkingPeer.SendAcksOnly();
            yield return new WaitForSeconds(2);
        }
    }

    public void PinMoveDone() {
        // Ends the current move: the turn timer stops and any pending PlayTurnOnceMaster poll is
        // cancelled. The event is sent only by the turn owner, or by the master when the turn
        // owner's seat is disconnected. It is sent at most once, because Pinmovedone guards it,
        // and never while this client is marked not connected.
        StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
        if (Instance.CheckMasterPlayer != null) {
            Instance.CheckMaster = false;
            StopCoroutine(Instance.CheckMasterPlayer);
        }
        if (PhotonNetwork.player.ID == Instance.PlayerUpdatedSenderId || (!GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsConnected && PhotonNetwork.isMasterClient)) {
            if (!NotConnected) {
                if (!Pinmovedone) {
                    Pinmovedone = true;
                    Dictionary<string, int> MessageData = new Dictionary<string, int>();
                    MessageData.Add("senderid", Instance.PlayerUpdatedSenderId);
                    RaiseEvents(Constants.PinMoveDone, MessageData);
                }
            }
        }
    }
    public void RaiseEventAssignNextTurn(int NextPlayerTurnId) {
        // Sends the Photon ID that owns the next turn. Each receiver converts it to its own seat
        // index, because seat numbers differ per client.
        RaiseEvents(Constants.AssignNextTurn_Event, NextPlayerTurnId);
    }
    public void RaiseEventAssignPlayerPinMove(int SelectedPinIndex) {
        // Marks that a pin was chosen this turn. The flag travels in snapshots, so a returning
        // player does not choose again.
        AssignPlayerMove = true;
        if (Constants.IsTeamUpEnabled) {
            /** When Sending The Left Player Id While Team Up **/
            if (GameBoardSetup.instance.GameObject_PinContainer[Instance.PlayerUpdatedTurn].GetComponent<PinContainerHandller>().IsContaineralreadyWins) {
                SenderID = GameBoardSetup.instance.PhotonPlayerID[GameBoardSetup.PlayerTurnIndex];
            }
        }
        Dictionary<string, int> MessageData = new Dictionary<string, int>();
        MessageData.Add("senderid", SenderID);
        MessageData.Add("selectedpinindex", SelectedPinIndex);
        RaiseEvents(Constants.AssignPlayerPinMove_Event, MessageData);
    }

    public void RaiseEventLeaveTeamup(int LeftPlayerId) {
        RaiseEvents(Constants.LeaveGameTeamUp_Event, LeftPlayerId);
    }

    public void RaiseEventSendBuddyRequest(int PlayerIdToMakeBuddy) {
        RaiseEvents(Constants.SendBuddyRequest, PlayerIdToMakeBuddy);
    }

    public void RaiseEventSendBuddyRequestdDenied(int PlayerIdToSendDenyNotification) {
        RaiseEvents(Constants.SendBuddyRequestResponseDenied, PlayerIdToSendDenyNotification);
    }

    public void RaiseEventSendBuddyRequestdAccepted(int PlayerIdToSendAcceptNotification) {
        RaiseEvents(Constants.SendBuddyRequestResponseAccepted, PlayerIdToSendAcceptNotification);
    }


    ///RaiseEventsSendDataConnectedPlayer
    public void RaiseEventSendDataToConnectedPlayer(List<ModelJson.PlayerGameProperties> PlayerGamePropertiesUpdatedList, string otherPlayerId, List<ModelJson.PlayerPinProperties> playerPinProperties, bool ValidToRoll, bool PinMove, List<ModelJson.PlayerWinProperties> PlayerWinProperties, ModelJson.MovablePins MovablePins) {
        // Packs the board state for one returning player. The lists and the movable flags are
        // written as JSON text with JsonFx, and the other values as strings, so bools arrive as
        // "True" or "False". Every client receives it, but only the one whose ID matches
        // "otherplayerid" applies it.
        JsonWriter jsonWriter = new JsonWriter();
        string jsondata = jsonWriter.Write(playerPinProperties);
        string playergameproperties = jsonWriter.Write(PlayerGamePropertiesUpdatedList);
        string playerwinproperties = jsonWriter.Write(PlayerWinProperties);
        string movablepin = jsonWriter.Write(MovablePins);
        Dictionary<string, string> MessageData = new Dictionary<string, string>();
        MessageData.Add("otherplayerid", otherPlayerId);
        MessageData.Add("jsondata", jsondata);
        MessageData.Add("playergameproperties", playergameproperties);
        MessageData.Add("playerwinproperties", playerwinproperties);
        MessageData.Add("movablepin", movablepin);
        MessageData.Add("timeduration", TimeDuration.ToString());
        MessageData.Add("senderid", PlayerUpdatedSenderId.ToString());
        MessageData.Add("validtoroll", ValidToRoll.ToString());
        MessageData.Add("pinmove", PinMove.ToString());
        MessageData.Add("pinmovedone", Pinmovedone.ToString());
        MessageData.Add("assignplayermove", AssignPlayerMove.ToString());
        MessageData.Add("dicenumber", DiceController.instance.DiceNumber.ToString());
        MessageData.Add("diceroll", DiceRoll.ToString());
        RaiseEvents(Constants.SendDataToConnectedPlayer, MessageData);
    }
    public void RaiseEventGameFinishedSentToConnectedPlayer(int connectedPlayerId) {
        // Tells a player who came back after the game ended to return to the menu.
        RaiseEvents(Constants.SendGameFinishedEvent, connectedPlayerId);
    }

    ///CHECK FOR TEAM UP///
    public void UpdateGameDataOnMasterServer() {
        // Snapshots the container of the seat in turn under SenderID: the capture flag, the
        // already-won flag, each pin's win status, and PinMovement's win count. It is broadcast,
        // and every client keeps it in PlayerGamePropertiesUpdatedList.
        ModelJson.PlayerGameProperties playerGameProperties = new ModelJson.PlayerGameProperties();
        playerGameProperties.PinWinStatus = new List<bool>();
        playerGameProperties.PlayerID = SenderID;
        playerGameProperties.PlayerWinCount = PinMovement.Instance.PlayerWinCount;
        playerGameProperties.OpponentPinBite = GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().OpponentPinBite;
        playerGameProperties.IsContainerAlreadyWins = GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsContaineralreadyWins;
        // One PinWinStatus entry per pin, in pin order, so that receivers can write the entries
        // back by index.
        for (int i = 0; i < GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins.Length; i++) {
            playerGameProperties.PinWinStatus.Add(GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins[i].GetComponent<PinHandeller>().PinWinStatus);
        }

        RaiseEventSendPlayerGameData(playerGameProperties);
    }

    ///RaiseEventSendPlayerGameData
    public void RaiseEventSendPlayerGameData(ModelJson.PlayerGameProperties playergameproperties) {
        JsonWriter jsonWriter = new JsonWriter();
        // Sent as a JSON string. Receivers replace any older entry that has the same PlayerID.
        string jsondata = jsonWriter.Write(playergameproperties);
        RaiseEvents(Constants.SendPlayerGameData, jsondata);
    }

    //Raising events
    public void RaiseEvents(byte eventCode, object content) {
        // All sends go through here, and nothing goes out while the client is marked offline.
        // Events are reliable, are not cached in the room, and go to all players including this
        // one, so the sender handles its own event in GotResponse like everyone else.
        if (!PlayerInternetChecker) {
            RaiseEventOptions raiseEventOptions = new RaiseEventOptions();
            raiseEventOptions.Receivers = ReceiverGroup.All;
            raiseEventOptions.CachingOption = EventCaching.DoNotCache;
            PhotonNetwork.RaiseEvent(eventCode, content, true, raiseEventOptions);
        }
    }
    #endregion
    #region EVENT RECIEVE RESPONSE
    public void GotResponse(byte eventCode, object content, int senderId) {
        // Dispatches on event code. Nothing is handled while the client is marked offline, and
        // dice, pin and turn events are also dropped while NotConnected is set or the game has
        // finished.
        JsonReader jsonReader = new JsonReader();
        //Received DiceNumber when Dice rolled
        if (!PlayerInternetChecker) {
            switch (eventCode) {
                case Constants.SendDiceNo_Event:
                    // Resolves the sender's seat, makes it the turn, and plays the roll with the
                    // received number.
                    if (!NotConnected && !GameBoardSetup.instance.GameFinished) {
                        Dictionary<string, int> Response = (Dictionary<string, int>)content;
                        SenderID = Response["senderid"];
                        GetPlayerTurnIndex_Multiplayer(SenderID);
                        DiceController.instance.DiceNumber = Response["dicenumber"];
                        StartCoroutine(DiceController.instance.RollDice());
                    }
                    break;

                case Constants.AssignPlayerPinMove_Event:
                    // Selects the chosen pin on the sender's seat and removes the highlight
                    // children from all four pins of that container, so none stays clickable. It
                    // then starts the move through OnPinClick.
                    if (!NotConnected && !GameBoardSetup.instance.GameFinished) {
                        Dictionary<string, int> Response = (Dictionary<string, int>)content;
                        SenderID = Response["senderid"];
                        GetPlayerTurnIndex_Multiplayer(SenderID);
                        PinMovement.Instance.SelectedPin = GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins[Response["selectedpinindex"]];
                        for (int i = 0; i < 4; i++) {
                            GameObject pin = PinMovement.Instance.SelectedPin.transform.parent.gameObject.GetComponent<PinContainerHandller>().Pins[i];
                            foreach (Transform child in pin.transform) {
                                GameObject.Destroy(child.gameObject);
                            }
                        }
                        PinMovement.Instance.OnPinClick();
                    }
                    break;

                case Constants.PinMoveDone:
                    if (!GameBoardSetup.instance.GameFinished) {
                        // If a player rejoined during the turn that just ended, the snapshot held
                        // back for them is sent first. The next turn is then worked out from the
                        // sender's seat.
                        if (PlayerWantToConnect) {
                            PlayerWantToConnect = false;
                            int PlayerIndexValue = Array.IndexOf(GameBoardSetup.instance.PhotonPlayerID, DisconnectedPlayerId);
                            PrepareDataToSendConnectedPlayer(PlayerIndexValue, DisconnectedPlayerId);
                        }
                        Dictionary<string, int> Response = (Dictionary<string, int>)content;
                        SenderID = Response["senderid"];
                        GetPlayerTurnIndex_Multiplayer(SenderID);
                        if (!GameBoardSetup.instance.GameFinished) {
                            StartCoroutine(DiceController.instance.GetNextPlayerTurn());
                        }
                    }
                    break;

                case Constants.AssignNextTurn_Event:
                    // Converts the announced Photon ID to a local seat and records it as the
                    // current turn. On the master, container state is then restored from the
                    // stored properties: from the owner's entry when the seat is another,
                    // disconnected one, and from the master's own entry when the turn is seat 0.
                    // The turn is assigned after that.
                    if (!NotConnected && !GameBoardSetup.instance.GameFinished) {
                        SenderID = (int)content;
                        GetPlayerTurnIndex_Multiplayer(SenderID);
                        PlayerUpdatedSenderId = SenderID;
                        PlayerUpdatedTurn = GameBoardSetup.PlayerTurnIndex;
                        if (PhotonNetwork.player.IsMasterClient) {
                            if (PlayerUpdatedTurn != 0) {
                                if (!GameBoardSetup.instance.GameObject_PinContainer[PlayerUpdatedTurn].GetComponent<PinContainerHandller>().IsConnected) {
                                    foreach (ModelJson.PlayerGameProperties PlayerUpdated in PlayerGamePropertiesUpdatedList) {
                                        if (PlayerUpdated.PlayerID == SenderID) {
                                            GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().OpponentPinBite = PlayerUpdated.OpponentPinBite;
                                            GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsContaineralreadyWins = PlayerUpdated.IsContainerAlreadyWins;
                                            int Index = 0;
                                            foreach (bool PlayersPinStatus in PlayerUpdated.PinWinStatus) {
                                                GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins[Index].GetComponent<PinHandeller>().PinWinStatus = PlayersPinStatus;
                                                Index++;
                                            }
                                            break;
                                        }
                                    }
                                }
                            }
                            else {
                                foreach (ModelJson.PlayerGameProperties PlayerUpdated in PlayerGamePropertiesUpdatedList) {
                                    if (PlayerUpdated.PlayerID == PhotonNetwork.player.ID) {
                                        GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().OpponentPinBite = PlayerUpdated.OpponentPinBite;
                                        GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsContaineralreadyWins = PlayerUpdated.IsContainerAlreadyWins;
                                        int Index = 0;
                                        foreach (bool PlayersPinStatus in PlayerUpdated.PinWinStatus) {
                                            GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins[Index].GetComponent<PinHandeller>().PinWinStatus = PlayersPinStatus;
                                            Index++;
                                        }
                                        break;
                                    }
                                }
                            }
                        }
                        GameBoardSetup.instance.AssignPlayerTurn(GameBoardSetup.PlayerTurnIndex);
                    }
                    break;
                case Constants.SendMessage_Event:
                    // Text chat is shown over the sender's seat and added to the chat list.
                    Dictionary<string, string> message = (Dictionary<string, string>)content;
                    SetPlayerMessageInBoard(senderId, message["message"]);
                    SetPlayersMessageList(message);
                    break;
                case Constants.SendChatTextMessage_Event:
                    // Chat bubbles are shown only when the "GameChatOn" preference is 0.
                    if (PlayerPrefs.GetInt("GameChatOn") == 0) {
                        SetPlayerMessageInBoard(senderId, content.ToString());
                    }
                    break;
                case Constants.SendEmojiMessage_Event:
                    // The content is an emoji name, loaded as a sprite under "GamePlay/" in
                    // Resources.
                    SetPlayerEmojiMessageInBoard(senderId, content.ToString());
                    break;
                case Constants.SendWinUserData_Event:
                    Dictionary<string, string> PlayerWinningamount = (Dictionary<string, string>)content;
                    SetPlayerWinningAmount(PlayerWinningamount);
                    break;
                case Constants.LeaveGameTeamUp_Event:
                    // Finds the leaver's seat through PlayerList and marks it as gone in team up.
                    foreach (KeyValuePair<int, int> key in PlayerList) {
                        if (senderId == key.Value) {
                            GameBoardSetup.instance.OnLeavePlayerInTeamUp(key.Key);
                        }
                    }
                    break;
                case Constants.SendDataToConnectedPlayer:
                    Dictionary<string, string> Messagedata = (Dictionary<string, string>)content;
                    // Only the player named in "otherplayerid" applies the snapshot; all others
                    // ignore it.
                    if (PhotonNetwork.player.ID == int.Parse(Messagedata["otherplayerid"])) {
                        SenderID = int.Parse(Messagedata["senderid"]);
                        GetPlayerTurnIndex_Multiplayer(SenderID);
                        PlayerUpdatedSenderId = SenderID;
                        PlayerUpdatedTurn = GameBoardSetup.PlayerTurnIndex;
                        // The turn flags are restored only when the turn is the returning player's
                        // own seat, which is seat 0 on that client.
                        if (GameBoardSetup.PlayerTurnIndex == 0) {
                            if (Messagedata["validtoroll"] == "True") {
                                DiceController.ValidToRoll = true;
                            }
                            else {
                                DiceController.ValidToRoll = false;
                            }
                            if (Messagedata["pinmove"] == "True") {
                                PinMovement.PinMove = true;
                            }
                            else {
                                PinMovement.PinMove = false;
                            }

                            if (Messagedata["pinmovedone"] == "True") {
                                Pinmovedone = true;
                            }
                            else {
                                Pinmovedone = false;
                            }

                            if (Messagedata["assignplayermove"] == "True") {
                                AssignPlayerMove = true;
                            }
                            else {
                                AssignPlayerMove = false;
                            }
                            // If rolling is no longer allowed and no pin has been chosen yet, the
                            // rolled face is shown again from the snapshot.
                            if (!DiceController.ValidToRoll && !AssignPlayerMove) {
                                DiceController.instance.DiceNumber = int.Parse(Messagedata["dicenumber"]);
                                DiceController.instance.SetDiceNumber(DiceController.instance.DiceNumber);
                            }
                        }
                        List<ModelJson.PlayerPinProperties> playerPinDataList = jsonReader.Read<List<ModelJson.PlayerPinProperties>>(Messagedata["jsondata"]);
                        foreach (ModelJson.PlayerPinProperties playerPinData in playerPinDataList) {
                            // Each pin goes to its owner's seat. An owner ID missing from
                            // PlayerList resolves to seat 0 through FirstOrDefault.
                            int PlayerKey = PlayerList.Where(x => x.Value == playerPinData.PlayerId).Select(x => x.Key).FirstOrDefault();
                            // Index -1 means home: the pin goes back to its home position and
                            // normal scale, with no board cell. Any other index places it on that
                            // cell of its own path. In both cases any highlight child is removed.
                            if (playerPinData.CurrentBoardIndex == -1) {
                                Transform parent = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().PinHomePosition;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.position = parent.position;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CurrentBoardName = null;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CurrentBoardIndex = -1;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.localScale = new Vector3(1, 1, 1);
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CorrespondingPositionX = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.localPosition.x;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CorrespondingPositionZ = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.localPosition.z;
                                GameObject pin = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex];
                                foreach (Transform child in pin.transform) {
                                    GameObject.Destroy(child.gameObject);
                                }
                            }
                            else {
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.position = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().PinPath[playerPinData.CurrentBoardIndex].transform.position;

                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CurrentBoardIndex = playerPinData.CurrentBoardIndex;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CurrentBoardName = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().PinPath[playerPinData.CurrentBoardIndex].gameObject;

                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CorrespondingPositionX = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.localPosition.x;
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].GetComponent<PinHandeller>().CorrespondingPositionZ = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex].transform.localPosition.z;

                                GameObject pin = GameBoardSetup.instance.GameObject_PinContainer[PlayerKey].GetComponent<PinContainerHandller>().Pins[playerPinData.PinIndex];
                                foreach (Transform child in pin.transform) {
                                    GameObject.Destroy(child.gameObject);
                                }
                            }
                        }
                        // Highlights are rebuilt only when the restored flags have PinMove false,
                        // ValidToRoll true and AssignPlayerMove false. A 1 in MovablePin marks a
                        // pin that carried a highlight on the master; it gets a new circle and
                        // becomes clickable.
                        if (!PinMovement.PinMove && DiceController.ValidToRoll && !AssignPlayerMove) {
                            ModelJson.MovablePins movablePins = jsonReader.Read<ModelJson.MovablePins>(Messagedata["movablepin"]);

                            int index = 0;
                            foreach (int data in movablePins.MovablePin) {
                                if (data == 1) {
                                    GameObject pins = GameBoardSetup.instance.GameObject_PinContainer[PlayerUpdatedTurn].GetComponent<PinContainerHandller>().Pins[index];
                                    GameObject Circle = Instantiate(GameBoardSetup.instance.PrefabCircleRoundPin);
                                    Circle.transform.SetParent(pins.transform, false);
                                    pins.GetComponent<PinHandeller>().IsPinValidToClick = true;
                                }
                                index++;
                            }
                        }
                        ///ASSIGN PLAYER TURN//
                        NotConnected = false;
                        // This client is now in sync, so NotConnected was cleared just above. The
                        // turn timer restarts from the master's remaining seconds.
                        Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
                        // The running timer goes before the new one starts, or both would count down.
                        if (GameBoardSetup.instance.TurnTimer != null) {
                            StopCoroutine(GameBoardSetup.instance.TurnTimer);
                        }
                        GameBoardSetup.instance.TurnTimer = StartCoroutine(Instance.WaitPlayerTimeOut(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex], float.Parse(Messagedata["timeduration"])));
                        // Replaces the stored properties with the master's list. Each entry is
                        // applied to the seat whose Photon ID matches, and the scan for that entry
                        // stops at the first match.
                        PlayerGamePropertiesUpdatedList = jsonReader.Read<List<ModelJson.PlayerGameProperties>>(Messagedata["playergameproperties"]);
                        foreach (ModelJson.PlayerGameProperties PlayerGameProperties in PlayerGamePropertiesUpdatedList) {
                            /**UPDATE PIN***/
                            for (int i = 0; i < GameBoardSetup.instance.PhotonPlayerID.Length; i++) {
                                if (GameBoardSetup.instance.PhotonPlayerID[i] == PlayerGameProperties.PlayerID) {
                                    PinMovement.Instance.PlayerWinCount = PlayerGameProperties.PlayerWinCount;
                                    GameBoardSetup.instance.GameObject_PinContainer[i].GetComponent<PinContainerHandller>().OpponentPinBite = PlayerGameProperties.OpponentPinBite;
                                    GameBoardSetup.instance.GameObject_PinContainer[i].GetComponent<PinContainerHandller>().IsContaineralreadyWins = PlayerGameProperties.IsContainerAlreadyWins;
                                    int index = 0;
                                    foreach (bool BoolValue in PlayerGameProperties.PinWinStatus) {
                                        GameBoardSetup.instance.GameObject_PinContainer[i].GetComponent<PinContainerHandller>().Pins[index].GetComponent<PinHandeller>().PinWinStatus = BoolValue;
                                        index++;
                                    }
                                    break;
                                }
                            }
                        }
                        // The ranking is rebuilt from scratch as rank → seat index. Each entry's
                        // PlayerId is looked up in ServerPlayerId to find the seat, whose rank
                        // badge is then shown.
                        List<ModelJson.PlayerWinProperties> PlayerWinProperties = jsonReader.Read<List<ModelJson.PlayerWinProperties>>(Messagedata["playerwinproperties"]);
                        PinMovement.Instance.PlayerWinnerList.Clear();
                        foreach (ModelJson.PlayerWinProperties PlayerWinProperty in PlayerWinProperties) {
                            List<int> ServerPlayerId = GameBoardSetup.instance.ServerPlayerId.ToList<int>();
                            int playerIndex = ServerPlayerId.IndexOf(PlayerWinProperty.PlayerId);
                            PinMovement.Instance.PlayerWinnerList.Add(PlayerWinProperty.PlayerWinCount, playerIndex);
                            PinMovement.Instance.PlayersToAssignRank[playerIndex].SetActive(true);
                            PinMovement.Instance.PlayersToAssignRank[playerIndex].transform.GetChild(0).gameObject.GetComponent<Text>().text = PlayerWinProperty.PlayerWinCount.ToString();
                        }
                        // Recolours the dice and restarts the board blink for the seat in turn.
                        // Any earlier blink is stopped first, so only one runs.
                        GameBoardSetup.instance.DiceColorSetup(GameBoardSetup.PlayerTurnIndex, GameBoardSetup.instance.Material_BoardContainerCellColors[GameBoardSetup.PlayerTurnIndex]);
                        if (GameBoardSetup.instance._CoroutineBlinkContainer != null) {
                            StopCoroutine(GameBoardSetup.instance._CoroutineBlinkContainer);
                        }
                        GameBoardSetup.instance._CoroutineBlinkContainer = StartCoroutine(GameBoardSetup.instance.BoardCellBlinkAnimation(GameBoardSetup.PlayerTurnIndex));
                        // Shows "Player Connected" and restores the resistance button a few
                        // seconds later.
                        StartCoroutine(ShowConnectedPopup());
                    }
                    break;
                case Constants.SendPlayerGameData:
                    ModelJson.PlayerGameProperties ReceivedGameProperties = jsonReader.Read<ModelJson.PlayerGameProperties>(Convert.ToString(content));
                    // Keeps one entry per PlayerID: an older entry is removed before the new one
                    // is added.
                    ModelJson.PlayerGameProperties CheckOldDataExits = PlayerGamePropertiesUpdatedList.Where(x => x.PlayerID == ReceivedGameProperties.PlayerID).FirstOrDefault();
                    if (CheckOldDataExits != null) {
                        PlayerGamePropertiesUpdatedList.Remove(CheckOldDataExits);
                    }
                    PlayerGamePropertiesUpdatedList.Add(ReceivedGameProperties);
                    break;

                case Constants.SendPlayerLeftRoom:
                    // Other clients treat the leaver as out of the game. The leaver itself, on
                    // receiving its own notice, leaves the room and loads the menu.
                    if ((int)content != PhotonNetwork.player.ID) {
                        WinningEventCall((int)content);
                    }
                    else {
                        PhotonNetwork.LeaveRoom();
                        Application.LoadLevel("Menu");
                    }
                    break;
                case Constants.SendBuddyRequest:
                    // Only the addressed player reacts. If "AllowBuddyRequestsOn" is 0, the
                    // request is shown when "NotificationOn" is also 0; otherwise it is rejected
                    // at once with the panel's children hidden. A panel still active closes after
                    // 10 seconds.
                    if ((int)content == PhotonNetwork.player.ID) {
                        if (PlayerPrefs.GetInt("AllowBuddyRequestsOn") == 0) {
                            if (PlayerPrefs.GetInt("NotificationOn") == 0) {
                                GameBoardSetup.instance.BuddyRequestSentNotification.SetActive(true);
                                GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().ResponsePlayerId = senderId;
                                int PlayerKey = PlayerList.Where(x => x.Value == senderId).Select(x => x.Key).FirstOrDefault();
                                GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().Username = GameBoardSetup.instance.Text_PlayerName[PlayerKey].text;
                                GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().picture.sprite = GameBoardSetup.instance.PlayerProfilePhoto[PlayerKey].sprite;
                                GameBoardSetup.instance.PlayerProfilePopup_GamePlay.SetActive(false);
                            }
                        }
                        else {
                            GameBoardSetup.instance.BuddyRequestSentNotification.SetActive(true);
                            GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().ResponsePlayerId = senderId;
                            int PlayerKey = PlayerList.Where(x => x.Value == senderId).Select(x => x.Key).FirstOrDefault();
                            GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().Username = GameBoardSetup.instance.Text_PlayerName[PlayerKey].text;
                            GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().picture.sprite = GameBoardSetup.instance.PlayerProfilePhoto[PlayerKey].sprite;
                            foreach (Transform child in GameBoardSetup.instance.BuddyRequestSentNotification.transform) {
                                child.gameObject.SetActive(false);
                            }
                            GameBoardSetup.instance.BuddyRequestSentNotification.GetComponent<PushNotificationDataFieldsBuddyRequest>().RejectBuddyRequest();
                            GameBoardSetup.instance.PlayerProfilePopup_GamePlay.SetActive(false);
                        }
                        if (GameBoardSetup.instance.BuddyRequestSentNotification.activeInHierarchy) {
                            StartCoroutine(BuddyRequestSentNotificationPanelOff());
                        }
                    }
                    break;
                case Constants.SendBuddyRequestResponseDenied:
                    // On a denial addressed to this player, a notice is shown and CanBuddyStatus
                    // is cleared for the sender's seat.
                    if ((int)content == PhotonNetwork.player.ID) {
                        if (PlayerPrefs.GetInt("NotificationOn") == 0) {
                            GameBoardSetup.instance.BuddyRequestDeniedNotification.SetActive(true);
                            int PlayerKey = PlayerList.Where(x => x.Value == senderId).Select(x => x.Key).FirstOrDefault();
                            GameBoardSetup.instance.BuddyRequestDeniedNotification.GetComponent<PushNotificationDataFieldsBuddyRequestDeclined>().Username = GameBoardSetup.instance.Text_PlayerName[PlayerKey].text;
                            GameBoardSetup.instance.BuddyRequestDeniedNotification.GetComponent<PushNotificationDataFieldsBuddyRequestDeclined>().picture.sprite = GameBoardSetup.instance.PlayerProfilePhoto[PlayerKey].sprite;
                            GameBoardSetup.instance.CanBuddyStatus[PlayerKey] = false;
                            GameBoardSetup.instance.PlayerProfilePopup_GamePlay.SetActive(false);
                        }
                    }
                    break;
                case Constants.SendBuddyRequestResponseAccepted:
                    // On an acceptance addressed to this player, a notice is shown with the
                    // sender's name and photo.
                    if ((int)content == PhotonNetwork.player.ID) {
                        if (PlayerPrefs.GetInt("NotificationOn") == 0) {
                            GameBoardSetup.instance.BuddyRequestAcceptedNotification.SetActive(true);
                            int PlayerKey = PlayerList.Where(x => x.Value == senderId).Select(x => x.Key).FirstOrDefault();
                            GameBoardSetup.instance.BuddyRequestAcceptedNotification.GetComponent<PushNotificationDataFieldsBuddyRequestAccepted>().Username = GameBoardSetup.instance.Text_PlayerName[PlayerKey].text;
                            GameBoardSetup.instance.BuddyRequestAcceptedNotification.GetComponent<PushNotificationDataFieldsBuddyRequestAccepted>().picture.sprite = GameBoardSetup.instance.PlayerProfilePhoto[PlayerKey].sprite;
                            GameBoardSetup.instance.PlayerProfilePopup_GamePlay.SetActive(false);
                        }
                    }
                    break;
                case Constants.SendGameFinishedEvent:
                    // Sent by the master to a player who returned after the end; that player goes
                    // back to the menu.
                    if ((int)content == PhotonNetwork.player.ID) {
                        SceneManager.LoadScene("Menu");
                    }
                    break;
                case Constants.SendDisconnectEvent:
                    // The same handling as an inactive player in OnPhotonPlayerActivityChanged,
                    // but driven by the notice a pausing client sends every frame. Each player is
                    // handled once, because the ID goes into OtherPlayerDisconectList. If the
                    // absent player was master, mastership moves to the next player, with one
                    // retry on error.
                    Dictionary<string, string> PlayerCheck = (Dictionary<string, string>)content;
                    if (int.Parse(PlayerCheck["otherplayerid"]) != PhotonNetwork.player.ID) {
                        int ListedPlayerId = OtherPlayerDisconectList.Where(x => x == int.Parse(PlayerCheck["otherplayerid"])).FirstOrDefault();
                        if (ListedPlayerId <= 0) {
                            if (int.Parse(PlayerCheck["otherplayerid"]) == PhotonNetwork.masterClient.ID) {
                                try {
                                    PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                                }
                                catch (Exception e) {
                                    Debug.Log(e);
                                    PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                                }
                            }
                            OtherPlayerDisconectList.Add(int.Parse(PlayerCheck["otherplayerid"]));
                            int PlayerIndexValue = Array.IndexOf(GameBoardSetup.instance.PhotonPlayerID, int.Parse(PlayerCheck["otherplayerid"]));
                            if (PlayerIndexValue > -1) {
                                GameBoardSetup.instance.GameObject_PinContainer[PlayerIndexValue].GetComponent<PinContainerHandller>().IsConnected = false;
                            }
                            // When the absent player owned the turn, its turn flags are adopted,
                            // so the takeover continues the turn at the same phase.
                            if (GameBoardSetup.PlayerTurnIndex == PlayerIndexValue) {
                                if (PlayerCheck["validtoroll"] == "True") {
                                    DiceController.ValidToRoll = true;
                                }
                                else {
                                    DiceController.ValidToRoll = false;
                                }
                                if (PlayerCheck["pinmove"] == "True") {
                                    PinMovement.PinMove = true;
                                }
                                else {
                                    PinMovement.PinMove = false;
                                }
                                if (PlayerCheck["pinmovedone"] == "True") {
                                    Pinmovedone = true;
                                }
                                else {
                                    Pinmovedone = false;
                                }
                            }
                            // Starts the takeover. If this client is not yet master, the coroutine
                            // waits until it becomes master.
                            CheckMasterPlayer = StartCoroutine(PlayTurnOnceMaster(PlayerIndexValue));
                        }
                    }
                    break;
                case Constants.SendConnectEvent:
                    // A returning player is removed from the away list. If its seat is not the
                    // current turn, the master sends the snapshot at once; otherwise it waits for
                    // that turn's PinMoveDone. After the game has ended, the master sends the
                    // returning player back to the menu instead.
                    if ((int)content != PhotonNetwork.player.ID) {
                        if (!GameBoardSetup.instance.GameFinished) {
                            int ListedPlayerId = OtherPlayerDisconectList.Where(x => x == (int)content).FirstOrDefault();
                            if (ListedPlayerId > 0) {
                                Debug.Log("PhotonPlayerConnected OR Active!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" + (int)content);
                                OtherPlayerDisconectList.Remove((int)content);
                                int PlayerIndexValue = Array.IndexOf(GameBoardSetup.instance.PhotonPlayerID, (int)content);
                                if (PlayerIndexValue != PlayerUpdatedTurn) {
                                    PrepareDataToSendConnectedPlayer(PlayerIndexValue, (int)content);
                                }
                                else {
                                    PlayerWantToConnect = true;
                                    DisconnectedPlayerId = (int)content;
                                }
                            }
                        }
                        else {
                            if (PhotonNetwork.player.IsMasterClient) {
                                RaiseEventGameFinishedSentToConnectedPlayer((int)content);
                            }
                        }
                    }
                    break;
            }
        }
    }

    public IEnumerator BuddyRequestSentNotificationPanelOff() {
        // Hides the buddy request notice after 10 seconds.
        yield return new WaitForSeconds(10f);
        GameBoardSetup.instance.BuddyRequestSentNotification.SetActive(false);
    }
    public IEnumerator ShowConnectedPopup() {
        // Waits 2.5 seconds, shows "Player Connected" for 1.5 seconds, then closes the popup and
        // shows the resistance button again.
        yield return new WaitForSeconds(2.5f);
        GameBoardSetup.instance.ShowMessagePopup("Player Connected");
        yield return new WaitForSeconds(1.5f);
        GameBoardSetup.instance.ResponsePopup.SetActive(false);
        ResponsePopup.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(true); //Resistance Button
    }
    public void GetPlayerTurnIndex_Multiplayer(int senderId) {
        // Maps a Photon ID to the local seat and sets it as the turn. An ID not in PlayerList
        // gives 0, the local seat.
        GameBoardSetup.PlayerTurnIndex = PlayerList.Where(x => x.Value == senderId).Select(x => x.Key).FirstOrDefault();
    }
    #endregion

    /// <summary>
    /// The connection and room callbacks below need no handling in game; they only satisfy
    /// IPhotonCallbacks.
    /// </summary>
    public void ConnectedToPhoton() {
    }
    public void ConnectedToMaster() {
    }
    //Creating Own Room
    public void CreatedRoom() {
    }

    //Join Room Call back
    public void JoinedRoom() {
    }

    // If Joining Room is failed
    public void PhotonJoinRoomFailed(object[] codeAndMsg) {
    }

    public void PhotonPlayerConnected(PhotonPlayer newPlayer) {
    }

    public void ConnectionFailed(string Reason) {
    }

    //On Disconncting Player From Room
    public void PhotonPlayerDisconnected(PhotonPlayer otherPlayer) {
    }

    public void WinningEventCall(int otherPlayerID) {
        // Two players: the remaining player wins at once. The game is marked finished and the win
        // is reported with ServerPlayerId[0], the stake, the game type and the room name. On
        // success the returned totals are broadcast and the win popup lists seat 0 first and seat
        // 2 second.
        if (Utility.NumberOfPlayersPlaying == 2) {
            GameBoardSetup.instance.GameFinished = true;
            GameBoardSetup.instance.RClient.SendGameWinnerUserData((string JsonResponce) => {
                ModelJson.GetUserTotalGold response = JsonUtility.FromJson<ModelJson.GetUserTotalGold>(JsonResponce);
                if (response.success == "true") {
                    ModelJson.GetUserTotalGoldData data = response.data;
                    OtherPlayerConncetionLost = true;
                    RaiseEventSendWinnerUserData(data.userId, data.totalGold, data.level, data.totalEarning, data.league, data.gamesWon, data.gamePlayed, data.winRate, data.player2Win, data.player4Win);
                    GameBoardSetup.instance.WinPopup.SetActive(true);
                    GameSoundManger.instance.WinnerScreen.Play();
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersName[0].transform.parent.gameObject.SetActive(true);
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersName[0].text = GameBoardSetup.instance.Text_PlayerName[0].text;
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersPhoto[0].sprite = GameBoardSetup.instance.PlayerProfilePhoto[0].sprite;
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersName[1].transform.parent.gameObject.SetActive(true);
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersName[1].text = GameBoardSetup.instance.Text_PlayerName[2].text;
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersPhoto[1].sprite = GameBoardSetup.instance.PlayerProfilePhoto[2].sprite;
                }
                else {
                    GameBoardSetup.instance.ShowMessagePopup(response.message);
                }
            }, (string JsonResponce) => {
                // The error callback shows the response text, if any.
                if (JsonResponce != null) {
                    GameBoardSetup.instance.ShowMessagePopup(JsonResponce);
                }
            }, GameBoardSetup.instance.ServerPlayerId[0].ToString(), Constants.UserWinningAmount.ToString(), Constants.GameType, PhotonNetwork.room.name);
        }
        else {
            // A leaver not yet ranked adds to PlayerLeftCount and is listed in
            // OtherPlayerLeaveRoomtList. A leaver who had already finished only gets the
            // left-player panel.
            int playerIndex = PlayerList.Where(x => x.Value == otherPlayerID).Select(x => x.Key).FirstOrDefault();
            if (PinMovement.Instance.PlayerWinnerList.Where(x => x.Value == playerIndex).Count() < 1) {
                PlayerLeftCount++;
                OtherPlayerLeaveRoomtList.Add(playerIndex);
            }
            GameBoardSetup.instance.LeftPlayerPanel[playerIndex].SetActive(true);
            // Four players: results show once no unranked opponent is left. Three unranked leavers
            // give the local player the next rank, PlayerWinCount + 1, before results show. Two
            // leavers with one player already ranked, or one leaver with two ranked, also end the
            // game.
            if (Utility.NumberOfPlayersPlaying == 4) {
                if (PlayerLeftCount == 3) {
                    PinMovement.Instance.PlayerWinCount = PinMovement.Instance.PlayerWinCount + 1;
                    PinMovement.Instance.PlayerWinnerList.Add(PinMovement.Instance.PlayerWinCount, GameBoardSetup.instance.GameObject_PinContainer[0].GetComponent<PinContainerHandller>().ContanerIndex);
                    PinMovement.Instance.PlayersToAssignRank[0].SetActive(true);
                    PinMovement.Instance.PlayersToAssignRank[0].transform.GetChild(0).gameObject.GetComponent<Text>().text = PinMovement.Instance.PlayerWinCount.ToString();
                    StartCoroutine(PinMovement.Instance.ShowPlayersWinData());
                }
                else if (Instance.PlayerLeftCount == 2 && PinMovement.Instance.PlayerWinCount == 1) {
                    StartCoroutine(PinMovement.Instance.ShowPlayersWinData());
                }
                else if (Instance.PlayerLeftCount == 1 && PinMovement.Instance.PlayerWinCount == 2) {
                    StartCoroutine(PinMovement.Instance.ShowPlayersWinData());
                }
            }
            else {
                // Any other count uses the same rule with one seat fewer: two leavers, or one
                // leaver after one player was ranked.
                if (PlayerLeftCount == 2) {
                    PinMovement.Instance.PlayerWinCount = PinMovement.Instance.PlayerWinCount + 1;
                    PinMovement.Instance.PlayerWinnerList.Add(PinMovement.Instance.PlayerWinCount, GameBoardSetup.instance.GameObject_PinContainer[0].GetComponent<PinContainerHandller>().ContanerIndex);
                    PinMovement.Instance.PlayersToAssignRank[0].SetActive(true);
                    PinMovement.Instance.PlayersToAssignRank[0].transform.GetChild(0).gameObject.GetComponent<Text>().text = PinMovement.Instance.PlayerWinCount.ToString();
                    StartCoroutine(PinMovement.Instance.ShowPlayersWinData());
                }
                else if (Instance.PlayerLeftCount == 1 && PinMovement.Instance.PlayerWinCount == 1) {
                    StartCoroutine(PinMovement.Instance.ShowPlayersWinData());
                }
            }
            //Send the pins of a player who left the game back home
            foreach (GameObject pins in GameBoardSetup.instance.GameObject_PinContainer[playerIndex].GetComponent<PinContainerHandller>().Pins) {
                // Only pins still on the board and not finished are reset. Each gets index -1, no
                // cell, its home position and normal scale, its base shown again, and its
                // highlight removed.
                if (!pins.GetComponent<PinHandeller>().PinWinStatus) {
                    if (pins.GetComponent<PinHandeller>().CurrentBoardIndex != -1) {
                        pins.GetComponent<PinHandeller>().CurrentBoardIndex = -1;
                        pins.GetComponent<PinHandeller>().CurrentBoardName = null;
                        pins.transform.localPosition = pins.GetComponent<PinHandeller>().PinHomePosition.localPosition;
                        pins.transform.localScale = new Vector3(1, 1, 1);
                        pins.GetComponent<PinHandeller>().CorrespondingPositionX = pins.transform.localPosition.x;
                        pins.GetComponent<PinHandeller>().CorrespondingPositionZ = pins.transform.localPosition.z;
                        pins.GetComponent<PinHandeller>().BaseBoard.SetActive(true);
                        if (pins.transform.childCount > 0) {
                            Destroy(pins.transform.GetChild(0).gameObject);
                        }
                    }
                }
            }
            // If the leaver held the turn, the turn timer stops.
            if (GameBoardSetup.PlayerTurnIndex == playerIndex) {
                StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
            }
        }
    }

    public void ConnectionFail(DisconnectCause cause) {
    }

    public void PlayerLeftRoom() {
        // Leaves the room and the lobby, then loads the menu. This is wired to the response
        // popup's ok button.
        PhotonNetwork.LeaveRoom();
        PhotonNetwork.LeaveLobby();
        Application.LoadLevel("Menu");
    }

    /**
    *SET GAME BOARD PROPERTIES WITH SORTED PLAYERS ID
    */
    public void SetPlayerBoardProperties() {

        // For each player in the room, the seat from PlayerList receives the Photon ID, display
        // name and server user ID. The profile photo and country flag load asynchronously into
        // that seat's images.
        foreach (PhotonPlayer player in PhotonNetwork.playerList) {
            foreach (KeyValuePair<int, int> key in PlayerList) {
                if (player.ID == key.Value) {
                    // The inner scan finds the same key again, so PhotonPlayerID[seat] ends up
                    // holding that seat's Photon ID.
                    foreach (KeyValuePair<int, int> key1 in PlayerList) {
                        if (key.Key == key1.Key) {
                            GameBoardSetup.instance.PhotonPlayerID[key.Key] = key1.Value;
                        }
                    }
                    GameBoardSetup.instance.Text_PlayerName[key.Key].text = Utility.GetUserName(player);
                    // The user ID must be numeric text, since int.Parse throws otherwise.
                    GameBoardSetup.instance.ServerPlayerId[key.Key] = int.Parse(Utility.GetUserID(player));
                    StartCoroutine(GameBoardSetup.instance.LoadImageFromUrl(Utility.GetPhoto(player), GameBoardSetup.instance.PlayerProfilePhoto[key.Key]));
                    StartCoroutine(GameBoardSetup.instance.LoadImageFromUrl(Utility.GetCountryFlag(player), GameBoardSetup.instance.PlayerCountryPhoto[key.Key]));
                }
            }
        }
    }
    /**
    *SET WINNING AMOUNT OF WINNER USER
    */

    public void SetPlayerWinningAmount(Dictionary<string, string> PlayerWinningamount) {

        // Stats are saved only on the client whose stored "USER_ID" equals the winner's ID. Both
        // values go through int.Parse.
        if (int.Parse(PlayerWinningamount["USER_ID"]) == int.Parse(PlayerPrefs.GetString("USER_ID"))) {
            PlayerPrefs.SetString("CURRENT_GOLD", PlayerWinningamount["UserWinningAmount"]);
            PlayerPrefs.SetString("LEVEL", PlayerWinningamount["LEVEL"]);
            PlayerPrefs.SetString("TOTAL_EARNINGS", PlayerWinningamount["TOTAL_EARNINGS"]);
            PlayerPrefs.SetString("LEAGUE", PlayerWinningamount["LEAGUE"]);
            PlayerPrefs.SetString("GAME_SWON", PlayerWinningamount["GAME_SWON"]);
            PlayerPrefs.SetString("GAME_PLAYED", PlayerWinningamount["GAME_PLAYED"]);
            PlayerPrefs.SetString("WIN_RATE", PlayerWinningamount["WIN_RATE"]);
            PlayerPrefs.SetString("PLAYER_2WIN", PlayerWinningamount["PLAYER_2WIN"]);
            PlayerPrefs.SetString("PLAYER_4WIN", PlayerWinningamount["PLAYER_4WIN"]);
        }
        // The popup is skipped when WinningEventCall has already shown it after an opponent left.
        if (!OtherPlayerConncetionLost) {
            GameBoardSetup.instance.LoaderPanel.SetActive(false);
            GameSoundManger.instance.WinnerScreen.Play();
            if (Constants.GameType != ("team_up")) {

                GameBoardSetup.instance.WinPopup.SetActive(true);
                // PlayerWinnerList maps rank to seat, and rank r fills popup slot r - 1. Example:
                // entry (2, 3) puts seat 3's name and photo in slot 1.
                foreach (KeyValuePair<int, int> key in PinMovement.Instance.PlayerWinnerList) {
                    Debug.Log(key.Key + " " + key.Value);
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersName[key.Key - 1].transform.parent.gameObject.SetActive(true);
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersName[key.Key - 1].text = GameBoardSetup.instance.Text_PlayerName[key.Value].text;
                    GameBoardSetup.instance.WinPopup.GetComponent<WinHandeler_PlayOffline>().WinnerPlayersPhoto[key.Key - 1].sprite = GameBoardSetup.instance.PlayerProfilePhoto[key.Value].sprite;
                }
            }
            else {
                GameBoardSetup.instance.WinPopup_TeamUp_Offline.SetActive(true);
                // Team up finds the winner's seat through ServerPlayerId; seats 0 and 2 form "TEAM
                // A" and seats 1 and 3 form "TEAM B". If the ID is missing, FirstOrDefault gives
                // 0, IndexOf then returns -1 unless a seat holds 0, and the else branch shows
                // "TEAM B".
                int UserId = GameBoardSetup.instance.ServerPlayerId.Where(x => x == int.Parse(PlayerWinningamount["USER_ID"])).FirstOrDefault();
                List<int> ServerPlayerId = GameBoardSetup.instance.ServerPlayerId.ToList<int>();
                int playerIndex = ServerPlayerId.IndexOf(UserId);
                if (playerIndex == 0 || playerIndex == 2) {
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerTeamName.text = "TEAM A";
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersName[0].text = GameBoardSetup.instance.Text_PlayerName[0].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersName[1].text = GameBoardSetup.instance.Text_PlayerName[2].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersName[0].text = GameBoardSetup.instance.Text_PlayerName[1].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersName[1].text = GameBoardSetup.instance.Text_PlayerName[3].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersPhoto[0].sprite = GameBoardSetup.instance.PlayerProfilePhoto[0].sprite;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersPhoto[1].sprite = GameBoardSetup.instance.PlayerProfilePhoto[2].sprite;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersPhoto[0].sprite = GameBoardSetup.instance.PlayerProfilePhoto[1].sprite;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersPhoto[1].sprite = GameBoardSetup.instance.PlayerProfilePhoto[3].sprite;
                }
                else {
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerTeamName.text = "TEAM B";
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersName[0].text = GameBoardSetup.instance.Text_PlayerName[1].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersName[1].text = GameBoardSetup.instance.Text_PlayerName[3].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersName[0].text = GameBoardSetup.instance.Text_PlayerName[0].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersName[1].text = GameBoardSetup.instance.Text_PlayerName[2].text;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersPhoto[0].sprite = GameBoardSetup.instance.PlayerProfilePhoto[1].sprite;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().WinnerPlayersPhoto[1].sprite = GameBoardSetup.instance.PlayerProfilePhoto[3].sprite;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersPhoto[0].sprite = GameBoardSetup.instance.PlayerProfilePhoto[0].sprite;
                    GameBoardSetup.instance.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>().LooserPlayersPhoto[1].sprite = GameBoardSetup.instance.PlayerProfilePhoto[2].sprite;
                }
            }
        }
    }


    public void SetPlayersMessageList(Dictionary<string, string> MessageData) {
        // Builds a chat-list row from the prefab under the chat parent, keeping the parent's
        // layout (worldPositionStays false). It shows "username : message".
        GameObject chat = Instantiate(ChatHandeller.Instance.PlayerchatPrefabs);
        chat.SetActive(false);
        chat.transform.SetParent(ChatHandeller.Instance.PlayerchatParent.transform, false);
        chat.transform.GetChild(0).GetComponent<Text>().text = MessageData["username"] + " : " + MessageData["message"];
        chat.SetActive(true);
    }

    public void SetPlayerMessageInBoard(int senderId, string message) {
        // Shows the text in the sender's seat bubble, which hides again after 1.5 seconds.
        foreach (KeyValuePair<int, int> key in PlayerList) {
            if (senderId == key.Value) {
                GameBoardSetup.instance.PlayerChatBox[key.Key].transform.GetChild(0).GetComponent<Text>().text = message;
                GameBoardSetup.instance.PlayerChatBox[key.Key].SetActive(true);
                StartCoroutine(OffPlayerChatBoxPanel(GameBoardSetup.instance.PlayerChatBox[key.Key]));
            }
        }
    }
    public void SetPlayerEmojiMessageInBoard(int senderId, string message) {
        // Shows the emoji sprite in the sender's seat box, which hides again after 1.5 seconds.
        foreach (KeyValuePair<int, int> key in PlayerList) {
            if (senderId == key.Value) {
                GameBoardSetup.instance.PlayerEmojiBox[key.Key].transform.GetChild(0).GetComponent<Image>().sprite = Resources.Load<Sprite>("GamePlay/" + message);
                GameBoardSetup.instance.PlayerEmojiBox[key.Key].SetActive(true);
                StartCoroutine(OffPlayerChatBoxPanel(GameBoardSetup.instance.PlayerEmojiBox[key.Key]));
            }
        }
    }
    public IEnumerator OffPlayerChatBoxPanel(GameObject panel) {
        // Each message starts its own hide timer for the panel it was shown on.
        yield return new WaitForSeconds(1.5f);
        panel.SetActive(false);
    }

    public IEnumerator WaitPlayerTimeOut(Image PlayerTimerImage, float time) {
        // Counts TimeDuration down, and the image fills as time passes. With 30 seconds, after 6
        // seconds 24 remain, so the fill is 1 - 24/30 = 0.2. While 2 to 26 seconds remain, the
        // local seat under autoplay, or the master covering a disconnected seat, tries to roll
        // each frame; at zero the turn is forced.
        IsTimerStart = true;
        TimeDuration = time;
        TimeDurationTemp = TimeDuration;
        bool Play = false;
        while (IsTimerStart) {
            TimeDuration -= Time.deltaTime;
            float fillAmountValue = TimeDuration / TimeDurationTemp;
            PlayerTimerImage.fillAmount = 1 - fillAmountValue;
            // Local seat under autoplay: roll within the time window, or, if the player chose to
            // leave, stop the timer and send the leave notice.
            if (Instance.AutoPlay && Instance.PlayerUpdatedTurn == 0) {
                if (!PlayerWantToLeft) {
                    if (TimeDuration > 2f && TimeDuration < 26f) {
                        if (!PlayerInternetChecker && !Play) {
                            DiceController.instance.CheckToRollDice();
                        }
                    }
                }
                else {
                    StopTurnAnnimation(PlayerTimerImage);
                    Instance.RaiseEventPlayerLeftRoom();
                }
            }
            else {
                // Another seat: only the master acts, and only when that seat's container is
                // disconnected.
                if (!GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsConnected && PhotonNetwork.isMasterClient) {
                    if (TimeDuration > 2f && TimeDuration < 26f) {
                        if (!Play) {
                            DiceController.instance.CheckToRollDice();
                        }
                    }
                }
            }
            // At zero the loop ends after this frame, because StopTurnAnnimation clears
            // IsTimerStart. For the local turn, autoplay is switched on with the dice locked.
            // After 0.5 seconds it rolls if rolling is allowed, or else lets the bot pick a pin; a
            // player who chose to leave sends the leave notice instead.
            if (TimeDuration <= 0) {
                StopTurnAnnimation(PlayerTimerImage);
                if (!PlayerInternetChecker) {
                    if (Instance.PlayerUpdatedTurn == 0) {
                        if (!PlayerWantToLeft) {
                            PlayerAutoPlay.gameObject.SetActive(true);
                            PlayerAutoPlay.isOn = true;
                            AutoPlay = true;
                            GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                            yield return new WaitForSeconds(0.5f);
                            if (DiceController.ValidToRoll) {
                                DiceController.instance.CheckToRollDice();
                            }
                            else {
                                OnAutoPlayBotSelectPinToMove();
                            }
                        }
                        else {
                            Instance.RaiseEventPlayerLeftRoom();
                        }
                    }
                    else {
                        // The master does the same for a disconnected seat that owns the turn.
                        if (!GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsConnected && PhotonNetwork.isMasterClient) {
                            if (DiceController.ValidToRoll) {
                                DiceController.instance.CheckToRollDice();
                            }
                            else {
                                OnAutoPlayBotSelectPinToMove();
                            }
                        }
                    }
                }
            }
            yield return null;
        }
    }

    public void StopTurnAnnimation(Image PlayerTimerImage) {
        // Empties the timer image and clears IsTimerStart, which ends the running
        // WaitPlayerTimeOut loop on its next pass.
        PlayerTimerImage.fillAmount = 0;
        IsTimerStart = false;
        StopCoroutine(WaitPlayerTimeOut(PlayerTimerImage, 30f));

    }
    public void OnAutoPlayBotSelectPinToMove() {
        // Bot move for the seat in turn. Movable pins are those with a highlight child. Opponent
        // pins are board pins of other containers that sit on a cell and have not finished; in
        // team up the partner container (0 with 2, 1 with 3) is left out. Checks run in order:
        // capture, leave home, enter the win box, escape a chaser, approach a target, nearest to
        // the win box. The first check that picks a pin decides the move.
        if (!Instance.PlayerWantToLeft) {
            if (!PlayerInternetChecker) {
                List<GameObject> MovablePinsList = new List<GameObject>();
                for (int i = 0; i < GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins.Length; i++) {
                    if (GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins[i].transform.childCount > 0) {
                        MovablePinsList.Add(GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins[i]);
                    }
                }
                // Keyed by PinHandeller, so each opponent pin appears once.
                Dictionary<PinHandeller, GameObject> MatchedPinsPinList = new Dictionary<PinHandeller, GameObject>();
                foreach (GameObject pins in GameBoardSetup.instance.GameBoardPins) {
                    if (pins != null) {
                        if (pins.transform.parent.GetComponent<PinContainerHandller>().ContanerIndex != GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().ContanerIndex && pins.GetComponent<PinHandeller>().CurrentBoardName != null && !pins.GetComponent<PinHandeller>().PinWinStatus) {
                            if (!Constants.IsTeamUpEnabled) {
                                MatchedPinsPinList.Add(pins.GetComponent<PinHandeller>(), pins);
                            }
                            else {
                                if (GameBoardSetup.PlayerTurnIndex == 0 && pins.transform.parent.GetComponent<PinContainerHandller>().ContanerIndex != 2) {
                                    MatchedPinsPinList.Add(pins.GetComponent<PinHandeller>(), pins);
                                }
                                else if (GameBoardSetup.PlayerTurnIndex == 1 && pins.transform.parent.GetComponent<PinContainerHandller>().ContanerIndex != 3) {
                                    MatchedPinsPinList.Add(pins.GetComponent<PinHandeller>(), pins);
                                }
                                else if (GameBoardSetup.PlayerTurnIndex == 2 && pins.transform.parent.GetComponent<PinContainerHandller>().ContanerIndex != 0) {
                                    MatchedPinsPinList.Add(pins.GetComponent<PinHandeller>(), pins);
                                }
                                else if (GameBoardSetup.PlayerTurnIndex == 3 && pins.transform.parent.GetComponent<PinContainerHandller>().ContanerIndex != 1) {
                                    MatchedPinsPinList.Add(pins.GetComponent<PinHandeller>(), pins);
                                }
                            }
                        }
                    }
                }
                // Order matters: CheckPinIsInHome runs before the checks that read
                // CurrentBoardName.tag. Home pins have no cell, so they are taken first.
                if (MovablePinsList.Count > 0) {
                    if (CheckIsDestinationPinOpponentPin(MovablePinsList, MatchedPinsPinList)) {
                        PinMovement.Instance.SetSelectedPin();
                    }
                    else if (CheckPinIsInHome(MovablePinsList)) {
                        PinMovement.Instance.SetSelectedPin();
                    }
                    else if (CheckMovablePinEnterToWinBox(MovablePinsList, MatchedPinsPinList)) {
                        PinMovement.Instance.SetSelectedPin();
                    }
                    else if (CheckOnBackOpponentPinPositionISClose(MovablePinsList, MatchedPinsPinList)) {
                        PinMovement.Instance.SetSelectedPin();
                    }
                    else if (CheckOnFrontOpponentPinPositionISClose(MovablePinsList, MatchedPinsPinList)) {
                        PinMovement.Instance.SetSelectedPin();
                    }
                    else if (CheckMovablePinCloseToWinBox(MovablePinsList, MatchedPinsPinList)) {
                        PinMovement.Instance.SetSelectedPin();
                    }
                }
                else {
                    // With no movable pin the turn ends through PinMoveDone. While a move is in
                    // progress, it is sent only if it has not been sent yet.
                    if (!PinMovement.PinMove) {
                        PinMoveDone();
                    }
                    else {
                        if (!Pinmovedone) {
                            PinMoveDone();
                        }
                    }
                }
            }
        }
        else {
            // A player who chose to leave sends the leave notice instead of moving.
            Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
            Instance.RaiseEventPlayerLeftRoom();
        }
    }
    //CHECK WHICH PIN HAS THE OPPONENT PIN BITE ON HIS NEXT POSITION AND RETURN TRUE WHICH PIN HAS THE opponent PIN
    public bool CheckIsDestinationPinOpponentPin(List<GameObject> MovablePinsList, Dictionary<PinHandeller, GameObject> MatchedPinsPinList) {
        // Capture check. The destination is the current index plus the dice on the pin's own path,
        // and a match is by cell object name. Example: index 10 and a 4 point to PinPath[14], and
        // an opponent standing on a cell of that name makes this pin the choice. For a home pin,
        // -1 plus the dice is used as the path index.
        if (MatchedPinsPinList.Count > 0) {
            foreach (GameObject pins in MovablePinsList) {
                int DestinationIndex = pins.GetComponent<PinHandeller>().CurrentBoardIndex + DiceController.instance.DiceNumber;
                Transform DestinationBoard = pins.transform.parent.gameObject.GetComponent<PinContainerHandller>().PinPath[DestinationIndex].transform;
                foreach (KeyValuePair<PinHandeller, GameObject> key in MatchedPinsPinList) {
                    if (DestinationBoard.gameObject.name == key.Key.CurrentBoardName.name) {
                        PinMovement.Instance.SelectedPin = pins;
                        return true;
                    }
                }
            }
            return false;
        }
        else {
            return false;
        }
    }


    public bool CheckPinIsInHome(List<GameObject> MovablePinsList) {
        // Picks the first movable pin still at home, which has index -1.
        foreach (GameObject pins in MovablePinsList) {
            if (pins.GetComponent<PinHandeller>().CurrentBoardIndex == -1) {
                PinMovement.Instance.SelectedPin = pins;
                return true;
            }
        }
        return false;
    }

    //CHECK WHICH PIN HAS OPPONENT PIN ON ITS BACK 6 STEP///
    public bool CheckOnBackOpponentPinPositionISClose(List<GameObject> MovablePinsList, Dictionary<PinHandeller, GameObject> MatchedPinsPinList) {
        // Escape check. For each opponent below index 51, it scans up to 6 cells ahead of it on
        // the opponent's path, capped at 51, for one of our movable pins that is not on a
        // "StopPoint" cell. Example: an opponent at 48 scans 48, 49 and 50. Our pins below 46
        // always count; pins at 46 or beyond count only if our container has OpponentPinBite. The
        // candidate found at the lowest path index is chosen.
        if (MatchedPinsPinList.Count > 0) {
            IEnumerable<GameObject> MovablePinsOffStopPoints = MovablePinsList.Where(x => x.GetComponent<PinHandeller>().CurrentBoardName.tag != "StopPoint");
            Dictionary<GameObject, int> NearbyMatchedPinsLists = new Dictionary<GameObject, int>();
            foreach (KeyValuePair<PinHandeller, GameObject> key in MatchedPinsPinList) {
                if (key.Key.CurrentBoardIndex < 51) {
                    Dictionary<GameObject, int> DicDistance = new Dictionary<GameObject, int>();
                    int Distance = key.Key.CurrentBoardIndex;
                    int DistanceIndex = Distance + 6;
                    if (DistanceIndex > 51) {
                        int ind = 51 - Distance;
                        DistanceIndex = Distance + ind;
                    }
                    for (; Distance < DistanceIndex; Distance++) {
                        Transform dest = key.Value.transform.parent.gameObject.GetComponent<PinContainerHandller>().PinPath[Distance].transform;
                        GameObject MovablePinsListFind = MovablePinsOffStopPoints.Where(x => x.GetComponent<PinHandeller>().CurrentBoardName.name == dest.gameObject.name).FirstOrDefault();
                        if (MovablePinsListFind != null) {
                            if (MovablePinsListFind.GetComponent<PinHandeller>().CurrentBoardIndex < 46) {
                                if (DicDistance.Select(x => x.Key).Where(x => x == MovablePinsListFind).Count() < 1) {
                                    DicDistance.Add(MovablePinsListFind, Distance);
                                    break;
                                }
                            }
                            else {
                                if (MovablePinsListFind.transform.parent.GetComponent<PinContainerHandller>().OpponentPinBite) {
                                    if (DicDistance.Select(x => x.Key).Where(x => x == MovablePinsListFind).Count() < 1) {
                                        DicDistance.Add(MovablePinsListFind, Distance);
                                        break;
                                    }
                                }
                            }
                        }
                    }
                    if (DicDistance.Count > 0) {
                        KeyValuePair<GameObject, int> FindMovablePin = DicDistance.OrderBy(x => x.Value).FirstOrDefault();
                        if (NearbyMatchedPinsLists.Select(x => x.Key).Where(x => x == FindMovablePin.Key).Count() < 1) {
                            NearbyMatchedPinsLists.Add(FindMovablePin.Key, FindMovablePin.Value);
                        }
                    }
                }
            }
            if (NearbyMatchedPinsLists.Count > 0) {
                KeyValuePair<GameObject, int> FindMovablePin = NearbyMatchedPinsLists.OrderBy(x => x.Value).FirstOrDefault();
                PinMovement.Instance.SelectedPin = FindMovablePin.Key;
                return true;
            }
            return false;
        }
        else {
            return false;
        }
    }

    //CHECK WHICH PIN HAS OPPONENT PIN ON ITS FRONT 6 STEP IF OPPONENT PIN BITE IS ON TRUE////
    public bool CheckOnFrontOpponentPinPositionISClose(List<GameObject> MovablePinsList, Dictionary<PinHandeller, GameObject> MatchedPinsPinList) {
        // Approach check. For each movable pin below 52, it scans up to 6 cells ahead on its own
        // path, capped at 51, and stops at the first opponent. That opponent counts only if it is
        // at least the dice number of steps away, so the move lands on it or before it. Example:
        // pin at 20 with a 3: an opponent at 24 is 4 steps away and counts, while one at 22 is 2
        // steps away and ends the scan. The lowest path index wins.
        if (MatchedPinsPinList.Count > 0) {
            Dictionary<GameObject, int> NearbyMatchedPinsLists = new Dictionary<GameObject, int>();
            foreach (GameObject MovablePins in MovablePinsList) {
                if (MovablePins.GetComponent<PinHandeller>().CurrentBoardIndex < 52) {
                    Dictionary<GameObject, int> DicDistance = new Dictionary<GameObject, int>();
                    int Distance = MovablePins.GetComponent<PinHandeller>().CurrentBoardIndex;
                    int DistanceIndex = Distance + 6;
                    if (DistanceIndex > 51) {
                        int ind = 51 - Distance;
                        DistanceIndex = Distance + ind;
                    }
                    int Count = 0;
                    for (; Distance < DistanceIndex; Distance++) {
                        Transform dest = MovablePins.transform.parent.gameObject.GetComponent<PinContainerHandller>().PinPath[Distance].transform;
                        if (MatchedPinsPinList.Where(x => x.Key.CurrentBoardName == dest.gameObject).Count() > 0) {
                            if (DicDistance.Select(x => x.Key).Where(x => x == MovablePins).Count() < 1) {
                                if (Count >= DiceController.instance.DiceNumber) {
                                    DicDistance.Add(MovablePins, Distance);
                                }
                                break;
                            }
                        }
                        Count++;
                    }
                    if (DicDistance.Count > 0) {
                        KeyValuePair<GameObject, int> FindMovablePin = DicDistance.OrderBy(x => x.Value).FirstOrDefault();
                        if (NearbyMatchedPinsLists.Select(x => x.Key).Where(x => x == FindMovablePin.Key).Count() < 1) {
                            NearbyMatchedPinsLists.Add(FindMovablePin.Key, FindMovablePin.Value);
                        }
                    }
                }
            }
            if (NearbyMatchedPinsLists.Count > 0) {
                KeyValuePair<GameObject, int> FindMovablePin = NearbyMatchedPinsLists.OrderBy(x => x.Value).FirstOrDefault();
                PinMovement.Instance.SelectedPin = FindMovablePin.Key;
                return true;
            }
            return false;
        }
        else {
            return false;
        }
    }

    //CHECK  IF ANY OF THE MOVABLE PIN CAN GO TO WIN BOX///
    public bool CheckMovablePinEnterToWinBox(List<GameObject> MovablePinsList, Dictionary<PinHandeller, GameObject> MatchedPinsPinList) {
        // Win-box check. It applies in "Classic", or in "Master" and "Quick" when our container
        // has OpponentPinBite. For movable pins past 45, it scans to index 58. A pin with an
        // opponent at least the dice number of steps ahead gets that opponent's index, which is 46
        // or more. Any other pin gets a running counter 1, 2, and so on. The lowest value wins, so
        // a pin with a clear way always beats one with an opponent ahead.
        if (MatchedPinsPinList.Count > 0) {
            ///IF MODE IS CLASSIC PLACE CHECK FOR THE PIN/////
            if (Constants.GameMode == "Classic" || ((Constants.GameMode == "Master" || Constants.GameMode == "Quick") && GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().OpponentPinBite)) {
                int StepCount = 0;
                Dictionary<GameObject, int> AllMovablePinsList = new Dictionary<GameObject, int>();
                foreach (GameObject MatchedPins in MovablePinsList) {
                    int End = 58;
                    int MatchedPinIndex = MatchedPins.GetComponent<PinHandeller>().CurrentBoardIndex;
                    int TotalDistance = 0;
                    if (MatchedPinIndex > 45) {
                        Dictionary<GameObject, int> NearbyMatchedPinsLists = new Dictionary<GameObject, int>();
                        for (; MatchedPinIndex < End; MatchedPinIndex++) {
                            Transform dest = MatchedPins.transform.parent.gameObject.GetComponent<PinContainerHandller>().PinPath[MatchedPinIndex].transform;
                            if (MatchedPinsPinList.Where(x => x.Key.CurrentBoardName == dest.gameObject).Count() > 0) {
                                if (TotalDistance >= DiceController.instance.DiceNumber) {
                                    if (NearbyMatchedPinsLists.Select(x => x.Key).Where(x => x == MatchedPins).Count() < 1) {
                                        NearbyMatchedPinsLists.Add(MatchedPins, MatchedPinIndex);
                                        break;
                                    }
                                }
                            }
                            TotalDistance++;
                        }
                        if (NearbyMatchedPinsLists.Count > 0) {
                            KeyValuePair<GameObject, int> FindMovablePin = NearbyMatchedPinsLists.OrderBy(x => x.Value).FirstOrDefault();
                            if (AllMovablePinsList.Select(x => x.Key).Where(x => x == FindMovablePin.Key).Count() < 1) {
                                AllMovablePinsList.Add(FindMovablePin.Key, FindMovablePin.Value);
                            }
                        }
                        else {
                            StepCount++;
                            AllMovablePinsList.Add(MatchedPins, StepCount);
                        }
                    }
                }
                if (AllMovablePinsList.Count > 0) {
                    KeyValuePair<GameObject, int> FindMovablePin = AllMovablePinsList.OrderBy(x => x.Value).FirstOrDefault();
                    PinMovement.Instance.SelectedPin = FindMovablePin.Key;
                    return true;
                }
                return false;
            }
            else {
                return false;
            }
        }
        else {
            return false;
        }
    }
    ///CHECK WHIHC PIN IS IN CLOSE TO WIN BOX/////
    public bool CheckMovablePinCloseToWinBox(List<GameObject> MovablePinsList, Dictionary<PinHandeller, GameObject> MatchedPinsPinList) {
        // Nearest check. The value is 58 minus the index, the steps left; index 50 gives 8. In
        // "Quick" or "Master" without OpponentPinBite, pins past 45 are kept only if they are off
        // a "StopPoint" and the index plus the dice stays below 52. Pins are tried from fewest
        // steps left, and the first whose next dice cells hold no opponent is chosen.
        Dictionary<GameObject, int> AllMovablePinsList = new Dictionary<GameObject, int>();
        foreach (GameObject pins in MovablePinsList) {
            int End = 58;
            int MatchedPinIndex = pins.GetComponent<PinHandeller>().CurrentBoardIndex;
            int StepCount = End - MatchedPinIndex;
            if (MatchedPinIndex > 45) {
                if (!pins.transform.parent.GetComponent<PinContainerHandller>().OpponentPinBite) {
                    if (Constants.GameMode == "Quick" || Constants.GameMode == "Master") {
                        if (pins.GetComponent<PinHandeller>().CurrentBoardName.tag != "StopPoint") {
                            if (MatchedPinIndex + DiceController.instance.DiceNumber < 52) {
                                AllMovablePinsList.Add(pins, StepCount);
                            }
                        }
                        continue;
                    }
                }
            }
            AllMovablePinsList.Add(pins, StepCount);
        }
        if (AllMovablePinsList.Count > 0) {
            foreach (KeyValuePair<GameObject, int> MovabPin in AllMovablePinsList.OrderBy(x => x.Value)) {
                int MatchedPinIndex = MovabPin.Key.GetComponent<PinHandeller>().CurrentBoardIndex;
                int FinalIndex = MatchedPinIndex + DiceController.instance.DiceNumber;
                int count = 0;
                if (MatchedPinsPinList.Count > 0) {
                    for (; MatchedPinIndex < FinalIndex; MatchedPinIndex++) {
                        Transform dest = MovabPin.Key.transform.parent.gameObject.GetComponent<PinContainerHandller>().PinPath[MatchedPinIndex].transform;
                        if (MatchedPinsPinList.Where(x => x.Key.CurrentBoardName == dest.gameObject).Count() > 0) {
                            count++;
                            break;
                        }
                    }
                }
                if (count < 1) {
                    PinMovement.Instance.SelectedPin = MovabPin.Key;
                    return true;
                }
            }
            // Fallback, used only when SelectedPin is still null: it takes the last entry in the
            // dictionary's enumeration order.
            if (PinMovement.Instance.SelectedPin == null) {
                KeyValuePair<GameObject, int> FindMovablePin = AllMovablePinsList.Reverse().FirstOrDefault();
                PinMovement.Instance.SelectedPin = FindMovablePin.Key;
                return true;
            }
        }
        return false;
    }

    public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer) {
        // Photon activity callback. An inactive player is handled like a SendDisconnectEvent, and
        // a player active again like a SendConnectEvent; both paths share
        // OtherPlayerDisconectList, so each change is handled once.
        if (otherPlayer.IsInactive) {
            int ListedPlayerId = OtherPlayerDisconectList.Where(x => x == otherPlayer.ID).FirstOrDefault();
            if (ListedPlayerId <= 0) {
                Debug.Log("PhotonPlayerDisconnected OR IsInactive!!!!!!!!" + otherPlayer.ID);
                // If the inactive player was master, mastership goes to the next player, and the
                // call is retried once if it throws.
                if (otherPlayer.IsMasterClient) {
                    try {
                        PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                    }
                    catch (Exception e) {
                        Debug.Log(e);
                        PhotonNetwork.SetMasterClient(PhotonNetwork.masterClient.GetNext());
                    }

                }
                OtherPlayerDisconectList.Add(otherPlayer.ID);
                int PlayerIndexValue = Array.IndexOf(GameBoardSetup.instance.PhotonPlayerID, otherPlayer.ID);
                if (PlayerIndexValue > -1) {
                    GameBoardSetup.instance.GameObject_PinContainer[PlayerIndexValue].GetComponent<PinContainerHandller>().IsConnected = false;
                }
                CheckMasterPlayer = StartCoroutine(PlayTurnOnceMaster(PlayerIndexValue));
            }
        }
        else {
            if (!GameBoardSetup.instance.GameFinished) {
                int ListedPlayerId = OtherPlayerDisconectList.Where(x => x == otherPlayer.ID).FirstOrDefault();
                if (ListedPlayerId > 0) {
                    Debug.Log("PhotonPlayerConnected OR Active!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!" + otherPlayer.ID);
                    OtherPlayerDisconectList.Remove(otherPlayer.ID);
                    int PlayerIndexValue = Array.IndexOf(GameBoardSetup.instance.PhotonPlayerID, otherPlayer.ID);
                    if (PlayerIndexValue != PlayerUpdatedTurn) {
                        PrepareDataToSendConnectedPlayer(PlayerIndexValue, otherPlayer.ID);
                    }
                    else {
                        PlayerWantToConnect = true;
                        DisconnectedPlayerId = otherPlayer.ID;
                    }
                }
            }
            else {
                if (PhotonNetwork.player.IsMasterClient) {
                    RaiseEventGameFinishedSentToConnectedPlayer(otherPlayer.ID);
                }
            }
        }
    }

    public void PrepareDataToSendConnectedPlayer(int PlayerIndexValue, int otherPlayer) {
        // Every caller marks the seat connected again. Only the master builds and sends the
        // snapshot: every active pin with its path index, the ranking as rank plus Photon ID, and
        // the movable-pin flags.
        if (PlayerIndexValue > -1) {
            GameBoardSetup.instance.GameObject_PinContainer[PlayerIndexValue].GetComponent<PinContainerHandller>().IsConnected = true;
        }
        if (PhotonNetwork.player.IsMasterClient) {
            List<ModelJson.PlayerPinProperties> playerPinProperties = new List<ModelJson.PlayerPinProperties>();
            for (int i = 0; i < GameBoardSetup.instance.GameObject_PinContainer.Length; i++) {
                for (int j = 0; j < GameBoardSetup.instance.GameObject_PinContainer[i].GetComponent<PinContainerHandller>().Pins.Length; j++) {
                    if (GameBoardSetup.instance.GameObject_PinContainer[i].GetComponent<PinContainerHandller>().Pins[j].activeInHierarchy) {
                        int currentBoardIndex = GameBoardSetup.instance.GameObject_PinContainer[i].GetComponent<PinContainerHandller>().Pins[j].GetComponent<PinHandeller>().CurrentBoardIndex;
                        playerPinProperties.Add(new ModelJson.PlayerPinProperties { PlayerId = GameBoardSetup.instance.PhotonPlayerID[i], PinIndex = j, CurrentBoardIndex = currentBoardIndex });
                    }
                }
            }
            //SEND BOARD RANKING WHICH ALREADY WINS
            List<ModelJson.PlayerWinProperties> PlayerWinProperties = new List<ModelJson.PlayerWinProperties>();
            foreach (KeyValuePair<int, int> key in PinMovement.Instance.PlayerWinnerList) {
                PlayerWinProperties.Add(new ModelJson.PlayerWinProperties { PlayerWinCount = key.Key, PlayerId = GameBoardSetup.instance.PhotonPlayerID[key.Value] });
            }
            ModelJson.MovablePins MovablePins = new ModelJson.MovablePins();
            MovablePins.MovablePin = new List<int>();
            // Movable flags are filled only when the returning player owns the current turn;
            // otherwise the list stays empty. A 1 marks a pin with a highlight child.
            if (PlayerUpdatedSenderId == otherPlayer) {
                foreach (GameObject pins in GameBoardSetup.instance.GameObject_PinContainer[PlayerUpdatedTurn].GetComponent<PinContainerHandller>().Pins) {
                    if (pins.transform.childCount > 0) {
                        MovablePins.MovablePin.Add(1);
                    }
                    else {
                        MovablePins.MovablePin.Add(0);
                    }
                }
            }
            RaiseEventSendDataToConnectedPlayer(PlayerGamePropertiesUpdatedList, otherPlayer.ToString(), playerPinProperties, DiceController.ValidToRoll, PinMovement.PinMove, PlayerWinProperties, MovablePins);
        }
    }

    public IEnumerator PlayTurnOnceMaster(int PlayerIndexValue) {
        // Takes over for a seat that went away. The master acts at once. If that seat holds the
        // turn, it rolls when rolling is allowed or lets the bot pick a pin; otherwise it starts
        // the turn indicator unless the board is already blinking. A non-master polls every frame
        // until it becomes master, then does the same once, and PinMoveDone cancels that poll.
        CheckMaster = true;
        if (PhotonNetwork.player.IsMasterClient) {
            if (GameBoardSetup.PlayerTurnIndex == PlayerIndexValue) {
                if (PhotonNetwork.player.IsMasterClient) {
                    if (DiceController.ValidToRoll) {
                        DiceController.instance.CheckToRollDice();
                    }
                    else {
                        OnAutoPlayBotSelectPinToMove();
                    }
                }
            }
            else {
                if (!GameBoardSetup.instance.ValidToBlinkContainer) {
                    GameBoardSetup.instance.TurnIndicator();
                }
            }
        }
        else {
            while (CheckMaster) {
                if (PhotonNetwork.player.IsMasterClient) {
                    CheckMaster = false;
                    if (GameBoardSetup.PlayerTurnIndex == PlayerIndexValue) {
                        if (PhotonNetwork.player.IsMasterClient) {
                            if (DiceController.ValidToRoll) {
                                DiceController.instance.CheckToRollDice();
                            }
                            else {
                                OnAutoPlayBotSelectPinToMove();
                            }
                        }
                    }
                    else {
                        if (!GameBoardSetup.instance.ValidToBlinkContainer) {
                            GameBoardSetup.instance.TurnIndicator();
                        }
                    }
                }
                yield return null;
            }
        }
    }

    public void OnPhotonPlayerLeftRoom() {
    }
    public void OnReceivedRoomListUpdate() {
    }
    private void OnApplicationPause(bool IsPause) {
        // On pause, disconnect notices start going out every frame, and the outgoing queue is
        // flushed immediately. On resume, the client is marked not connected, the notices stop,
        // and autoplay takes the seat with the dice locked. A speed check then decides: adequate
        // speed leads to ReconnectAndRejoin, and if that returns false, the reconnect event is
        // sent instead.
        if (IsPause) {
            IsOn = true;
            UserIsOn = StartCoroutine(RaiseEventSendDisconnect());
            PhotonNetwork.networkingPeer.SendOutgoingCommands();
        }
        else {
            GameBoardSetup.instance.ShowMessagePopup("Please wait...");
            ResponsePopup.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false); //Resistance Button
            NotConnected = true;
            IsOn = false;
            StopCoroutine(UserIsOn);
            PlayerAutoPlay.gameObject.SetActive(true);
            PlayerAutoPlay.isOn = true;
            AutoPlay = true;
            GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
            Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
            if (InternetChecker.CheckInternet()) {
                StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) => {
                    Debug.Log("ReconnectAndRejoin");
                    if (PhotonNetwork.ReconnectAndRejoin()) {
                        Debug.Log("Success");
                    }
                    else {
                        RaiseEventSendReConnect();
                    }
                }, (string Responce) => {
                    // Slow speed on resume follows the same path as in ReconnectingToServer,
                    // including the 4-second SpeedChecker.
                    speedChecker = true;
                    GameBoardSetup.instance.ShowMessagePopup("Internet speed is too slow");
                    PlayerAutoPlay.gameObject.SetActive(true);
                    PlayerAutoPlay.isOn = true;
                    AutoPlay = true;
                    GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                    ResponsePopup.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false); //Resistance Button
                    StartCoroutine(SpeedChecker());
                }));
            }
            else {
                // No connection on resume marks the client offline, as in ReconnectingToServer.
                NotConnected = true;
                speedChecker = false;
                GameBoardSetup.instance.ShowMessagePopup("No Internet Connection");
                PlayerInternetChecker = true;
                PlayerAutoPlay.gameObject.SetActive(true);
                Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
                PlayerAutoPlay.isOn = true;
                AutoPlay = true;
                GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<BoxCollider>().enabled = false;
                ResponsePopup.transform.GetChild(0).GetChild(2).GetChild(0).gameObject.SetActive(false); //Resistance Button
            }
        }
    }
}
