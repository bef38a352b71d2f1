using System;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

/// <summary>
/// Sets the GamePlay board up for local or online play and keeps whose turn it is.
/// </summary>
public class GameBoardSetup : MonoBehaviour
{
    public static GameBoardSetup instance;
    public static int PlayerTurnIndex;
    public static bool IsFirstTurn;
    public static int NumberOfMovablePins;

    public GameObject[] GameObject_PinContainer;
    public GameObject[] GameObject_Dice;
    public List<GameObject> GameBoardPins = new List<GameObject>();
    public int[] PhotonPlayerID = new int[4];
    public int[] ServerPlayerId = new int[4];
    public Text[] Text_PlayerName;
    public Image[] PlayerProfilePhoto;
    public Image[] PlayerCountryPhoto;
    public Image[] PlayerTimerImage;
    public GameObject[] PlayerChatBox;
    public GameObject[] PlayerEmojiBox;
    public GameObject[] LeftPlayerPanel;
    /// <summary>Whether a buddy request may still be sent to a seat's player (off once declined).</summary>
    public bool[] CanBuddyStatus = { true, true, true, true };
    public Material[] Material_BoardBlockCells;
    public Material[] Material_BoardContainerCellColors;
    public GameObject PrefabCircleRoundPin;
    public GameObject WinPopup;
    public GameObject WinPopup_TeamUp_Offline;
    public GameObject ResponsePopup;
    public GameObject LoaderPanel;
    public GameObject EmojiPopup;
    public GameObject ChatPopup;
    public GameObject PlayerProfilePopup_GamePlay;
    public GameObject BuddyRequestSentNotification;
    public GameObject BuddyRequestAcceptedNotification;
    public GameObject BuddyRequestDeniedNotification;
    public RestClient RClient;
    public bool GameFinished;
    public bool Allow;
    public bool ValidToBlinkContainer;
    public Coroutine _CoroutineBlinkContainer;

    /// <summary>Switched on only for online play.</summary>
    public GameObject GameObject_MultiplayerGameController;

    /// <summary>Seats with a player; pins and panels of the other seats are switched off.</summary>
    List<int> PlayingIndexes = new List<int>();
    /// <summary>The seat whose turn it is (in team play PlayerTurnIndex may point at the partner's pins).</summary>
    int TurnPlayerIndex;
    /// <summary>Set by PinMovement when the move captured a pin: the player rolls again.</summary>
    internal bool PinBiteBonusTurn;
    /// <summary>Online: the turn timer (MultiplayerGameController.WaitPlayerTimeOut) of the turn in play.</summary>
    internal Coroutine TurnTimer;

    void Awake()
    {
        instance = this;
        PlayerTurnIndex = 0;
        IsFirstTurn = true;
        NumberOfMovablePins = 0;
        PinHandeller.SinglePinMove = false;
        PinMovement.PinMove = false;
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            GameObject_MultiplayerGameController.SetActive(true);
        }
    }

    void Start()
    {
        SetPlayersOnBoard();
        // Online the dice waits for the first turn (AssignPlayerTurn).
        BoardDice().GetComponent<BoxCollider>().enabled = Constants.GamePlay == Constants.GamePlay_Local;
        if (Constants.GamePlay == Constants.GamePlay_Local)
        {
            TurnIndicator();
        }
        else if (PhotonNetwork.isMasterClient)
        {
            Invoke("TurnIndicator", 3f);
        }
    }

    /// <summary>Colour of a seat: the one picked in the offline popup, or else the seat's own (Red, Yellow, Green, Blue).</summary>
    public static int GetPlayerColorIndex(int PlayerIndex)
    {
        if (Constants.GamePlay == Constants.GamePlay_Local)
        {
            foreach (KeyValuePair<int, int> pair in Utility.GetPlayerSeletedColorList())
            {
                if (pair.Key == PlayerIndex) { return pair.Value; }
            }
        }
        return PlayerIndex;
    }

    /// <summary>Seats in play, colours on the board, the players' names; the inspector's colour materials are in colour order and become seat order here.</summary>
    void SetPlayersOnBoard()
    {
        PlayingIndexes.Clear();
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            PlayingIndexes.AddRange(MultiplayerGameController.Instance.PlayerList.Keys);
            PlayingIndexes.Sort();
        }
        else
        {
            for (int i = 0; i < Utility.NumberOfPlayersPlaying; i++) { PlayingIndexes.Add(i); }
        }

        Material[] ColorMaterials = (Material[])Material_BoardContainerCellColors.Clone();
        GameBoardPins.Clear();
        for (int i = 0; i < GameObject_PinContainer.Length; i++)
        {
            Material CellColor = ColorMaterials[GetPlayerColorIndex(i)];
            Material_BoardContainerCellColors[i] = CellColor;
            PinContainerHandller Container = GameObject_PinContainer[i].GetComponent<PinContainerHandller>();
            GameObject_PinContainer[i].GetComponent<MeshRenderer>().material = CellColor;
            Container.PinPath[0].GetComponent<MeshRenderer>().material = CellColor;
            for (int j = 51; j < Container.PinPath.Length; j++)
            {
                Container.PinPath[j].GetComponent<MeshRenderer>().material = CellColor;
            }

            bool IsPlaying = PlayingIndexes.Contains(i);
            foreach (GameObject Pin in Container.Pins)
            {
                Pin.GetComponent<MeshRenderer>().material = CellColor;
                Pin.GetComponent<PinHandeller>().CorrespondingPinContainerIndex = i;
                Pin.SetActive(IsPlaying);
                if (IsPlaying) { GameBoardPins.Add(Pin); }
            }
            Text_PlayerName[i].transform.parent.gameObject.SetActive(IsPlaying);
            if (Constants.GamePlay == Constants.GamePlay_Local)
            {
                Text_PlayerName[i].text = "Player " + (i + 1);
                foreach (KeyValuePair<int, string> pair in Utility.GetPlayerNameList())
                {
                    if (pair.Key == i) { Text_PlayerName[i].text = pair.Value; }
                }
            }
        }
    }

    public void ShowMessagePopup(string message)
    {
        ResponsePopup.GetComponent<ResponsePopupHandeller>().TextMsg.text = message;
        ResponsePopup.SetActive(true);
    }

    /// <summary>The board's dice (GameObject_Dice[0], the dice object as its child 0).</summary>
    DiceController BoardDice()
    {
        return GameObject_Dice[0].transform.GetChild(0).GetComponent<DiceController>();
    }

    /// <summary>A seat is out of turns once its pins are all in the win box (in team play, once its partner's are too), or online once its player has left the game.</summary>
    bool IsPlayerDone(int PlayerIndex)
    {
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer && MultiplayerGameController.Instance.OtherPlayerLeaveRoomtList.Contains(PlayerIndex))
        {
            return true;
        }
        return GameObject_PinContainer[PlayerIndex].GetComponent<PinContainerHandller>().IsContaineralreadyWins
            && (!Constants.IsTeamUpEnabled || GameObject_PinContainer[(PlayerIndex + 2) % 4].GetComponent<PinContainerHandller>().IsContaineralreadyWins);
    }

    /// <summary>
    /// Gives the next turn: the first seat at the start; the same player again after a six (unless it
    /// was the third, Allow false) or a capture; else the next seat still playing.
    /// </summary>
    public void TurnIndicator()
    {
        if (GameFinished || PlayingIndexes.Count == 0) { return; }
        int NextPlayerIndex = TurnPlayerIndex;
        if (IsFirstTurn)
        {
            NextPlayerIndex = PlayingIndexes[0];
        }
        else if (!(Allow && (BoardDice().DiceNumber == 6 || PinBiteBonusTurn) && !IsPlayerDone(TurnPlayerIndex)))
        {
            for (int i = 0; i < 4; i++)
            {
                NextPlayerIndex = (NextPlayerIndex + 1) % 4;
                if (PlayingIndexes.Contains(NextPlayerIndex) && !IsPlayerDone(NextPlayerIndex)) { break; }
            }
        }

        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            MultiplayerGameController.Instance.RaiseEventAssignNextTurn(PhotonPlayerID[NextPlayerIndex]);
        }
        else
        {
            AssignPlayerTurn(NextPlayerIndex);
        }
    }

    /// <summary>Hands the dice to a seat: the dice takes its colour, its home blinks.</summary>
    public void AssignPlayerTurn(int PlayerIndex)
    {
        PlayerTurnIndex = PlayerIndex;
        TurnPlayerIndex = PlayerIndex;
        PinBiteBonusTurn = false;
        NumberOfMovablePins = 0;
        PinMovement.PinMove = false;
        DiceController.ValidToRoll = true;
        DiceColorSetup(PlayerIndex, Material_BoardContainerCellColors[PlayerIndex]);
        BoardDice().GetComponent<BoxCollider>().enabled = Constants.GamePlay == Constants.GamePlay_Local
            || (PlayerIndex == 0 && !MultiplayerGameController.Instance.AutoPlay);

        ValidToBlinkContainer = true;
        if (_CoroutineBlinkContainer != null)
        {
            StopCoroutine(_CoroutineBlinkContainer);
        }
        _CoroutineBlinkContainer = StartCoroutine(BoardCellBlinkAnimation(PlayerIndex));

        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            // A new turn: nothing rolled, picked, moved or reported yet; the turn's 30 seconds start on every device.
            PinHandeller.SinglePinMove = false;
            PinMovement.Instance.SelectedPin = null;
            MultiplayerGameController Controller = MultiplayerGameController.Instance;
            Controller.DiceRoll = false;
            Controller.AssignPlayerMove = false;
            Controller.Pinmovedone = false;
            if (TurnTimer != null)
            {
                Controller.StopCoroutine(TurnTimer);
            }
            TurnTimer = Controller.StartCoroutine(Controller.WaitPlayerTimeOut(PlayerTimerImage[PlayerIndex], 30f));
        }
    }

    public void ResetPreviousTurnBoardColor(int PlayerIndex)
    {
        if (_CoroutineBlinkContainer != null)
        {
            StopCoroutine(_CoroutineBlinkContainer);
        }
        foreach (int Index in new int[] { PlayerIndex, TurnPlayerIndex })
        {
            MeshRenderer Home = GameObject_PinContainer[Index].GetComponent<MeshRenderer>();
            Home.enabled = true;
            Home.material = Material_BoardContainerCellColors[Index];
        }
    }

    /// <summary>
    /// 0 when a pin of the player on turn is out on the board; otherwise the number of its pins at
    /// home (DiceController then counts non-sixes toward the forced six).
    /// </summary>
    public int GetStatusOfPinsUnderContainer()
    {
        int PinsAtHome = 0;
        foreach (GameObject Pin in GameObject_PinContainer[PlayerTurnIndex].GetComponent<PinContainerHandller>().Pins)
        {
            int Index = Pin.GetComponent<PinHandeller>().CurrentBoardIndex;
            if (Index == -1) { PinsAtHome++; }
            else if (Index < 57) { return 0; }
        }
        return PinsAtHome;
    }

    /// <summary>
    /// Called once the dice shows its number: in team play a player whose pins have all won moves
    /// the partner's pins (partners 0-2 and 1-3); then the pins that can move are marked.
    /// </summary>
    public void checkTeamUpPlayerWinOrNot(int PlayerIndex)
    {
        if (Constants.IsTeamUpEnabled && GameObject_PinContainer[PlayerIndex].GetComponent<PinContainerHandller>().IsContaineralreadyWins)
        {
            PlayerTurnIndex = (PlayerIndex + 2) % 4;
        }

        PinContainerHandller Container = GameObject_PinContainer[PlayerTurnIndex].GetComponent<PinContainerHandller>();
        int Dice = BoardDice().DiceNumber;
        NumberOfMovablePins = 0;
        foreach (GameObject Pin in Container.Pins)
        {
            if (!Pin.activeInHierarchy || !IsPinMovable(Container, Pin.GetComponent<PinHandeller>().CurrentBoardIndex, Dice)) { continue; }
            GameObject Circle = Instantiate(PrefabCircleRoundPin);
            Circle.transform.SetParent(Pin.transform, false);
            Pin.GetComponent<PinHandeller>().IsPinValidToClick = true;
            NumberOfMovablePins++;
        }

        // Online, the bot picks the pin for a player on autoplay, and the master client for a player who has dropped.
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer && NumberOfMovablePins > 0)
        {
            MultiplayerGameController Controller = MultiplayerGameController.Instance;
            if ((Controller.AutoPlay && Controller.PlayerUpdatedTurn == 0) || (!GameObject_PinContainer[Controller.PlayerUpdatedTurn].GetComponent<PinContainerHandller>().IsConnected && PhotonNetwork.isMasterClient))
            {
                Controller.OnAutoPlayBotSelectPinToMove();
            }
        }
    }

    /// <summary>
    /// A six brings a pin out; a pin on the path moves if it stays within its win box (57). Outside
    /// Classic, a player who has not captured cannot enter the home column (51-56).
    /// </summary>
    bool IsPinMovable(PinContainerHandller Container, int CurrentIndex, int Dice)
    {
        if (CurrentIndex == -1) { return Dice == 6; }
        int Destination = CurrentIndex + Dice;
        if (Destination > 57) { return false; }
        return Constants.GameMode == Constants.GameMode_Classic || Container.OpponentPinBite || Destination <= 50;
    }

    public void DiceColorSetup(int PlayerIndex, Material DiceMaterial)
    {
        BoardDice().GetComponent<MeshRenderer>().material = DiceMaterial;
    }

    /// <summary>The home of the player on turn blinks until the turn is passed on.</summary>
    public IEnumerator BoardCellBlinkAnimation(int PlayerIndex)
    {
        MeshRenderer Home = GameObject_PinContainer[PlayerIndex].GetComponent<MeshRenderer>();
        while (ValidToBlinkContainer && !GameFinished)
        {
            Home.enabled = !Home.enabled;
            yield return new WaitForSeconds(0.3f);
        }
        Home.enabled = true;
    }

    /// <summary>The win popups' Lobby button (wired in the inspector); online it leaves the room too.</summary>
    public void GoToLobby()
    {
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            MultiplayerGameController.Instance.PlayerLeftRoom();
            return;
        }
        SceneManager.LoadScene(Constants.Scene_MenuScene);
    }

    /// <summary>An online player's photo or flag, as the Menu's friend rows load theirs; on error the image keeps its sprite.</summary>
    public IEnumerator LoadImageFromUrl(string Url, Image TargetImage)
    {
        WWW www = new WWW(Url);
        yield return www;
        if (www.error == null)
        {
            Texture2D texture = www.texture;
            TargetImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
    }

    /// <summary>
    /// Team play online: a player left (event 12). The leaver's team loses: its panel shows the
    /// player gone and the game ends; on the winning team's devices (the leaver on seat 1 or 3)
    /// the win goes to the back end and to all.
    /// </summary>
    public void OnLeavePlayerInTeamUp(int PlayerIndex)
    {
        LeftPlayerPanel[PlayerIndex].SetActive(true);
        if (GameFinished)
        {
            return;
        }
        GameFinished = true;
        ValidToBlinkContainer = false;
        MultiplayerGameController.Instance.StopTurnAnnimation(PlayerTimerImage[PlayerTurnIndex]);
        LoaderPanel.SetActive(true);
        if (PlayerIndex % 2 == 1)
        {
            PinMovement.Instance.SendWinOnBackEnd();
        }
    }

    /// <summary>
    /// A tap on a player's photo (online): the back end's details of that player in the profile
    /// popup, whose buddy icon asks the player to be buddies (event 16) unless they are already,
    /// or the player has declined in this game.
    /// </summary>
    public void ShowPlayerProfile(int PlayerIndex)
    {
        PlayerProfileSetup_GamePlay Profile = PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>();
        RClient.SendBuddyRequestCheckerData((string JsonResponce) =>
        {
            ModelJson.PlayerGamePlayerResult Response = JsonUtility.FromJson<ModelJson.PlayerGamePlayerResult>(JsonResponce);
            if (Response.success != "true")
            {
                ShowMessagePopup(Response.message);
                return;
            }
            ModelJson.PlayerDetailsGamePlay Data = Response.data;
            Profile.username.text = Data.userName;
            Profile.level.text = Data.level;
            Profile.total_earning.text = Data.totalEarning;
            Profile.current_gold.text = Data.gold;
            Profile.player_id.text = Data.playerId;
            Profile.league.text = Data.league;
            Profile.games_won.text = Data.gamesWon;
            Profile.win_rate.text = Data.winRate;
            Profile.twoplayer_win.text = Data.player2Win;
            Profile.fourplayer_win.text = Data.player4Win;
            Profile.PlayerProfilePicture.sprite = PlayerProfilePhoto[PlayerIndex].sprite;
            Profile.flag.sprite = PlayerCountryPhoto[PlayerIndex].sprite;
            Profile.BuddyIcon.gameObject.SetActive(Data.isCanBuddy == "true" && CanBuddyStatus[PlayerIndex]);
            Profile.BuddyIcon.onClick.RemoveAllListeners();
            Profile.BuddyIcon.onClick.AddListener(() =>
            {
                MultiplayerGameController.Instance.RaiseEventSendBuddyRequest(PhotonPlayerID[PlayerIndex]);
                PlayerProfilePopup_GamePlay.SetActive(false);
            });
            PlayerProfilePopup_GamePlay.SetActive(true);
        }, (string JsonResponce) =>
        {
            ShowMessagePopup(JsonResponce);
        }, PhotonNetwork.room.name, PlayerPrefs.GetString("USER_ID"), ServerPlayerId[PlayerIndex].ToString());
    }
}
