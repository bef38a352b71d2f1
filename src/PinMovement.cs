using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Moves the selected pin along its path, and keeps the finishing order.
/// </summary>
public class PinMovement : MonoBehaviour
{
    public static PinMovement Instance;
    public static bool PinMove;

    public GameObject SelectedPin;
    public int PlayerWinCount;
    /// <summary>Rank to pin-container index.</summary>
    public Dictionary<int, int> PlayerWinnerList = new Dictionary<int, int>();
    public GameObject[] PlayersToAssignRank;

    /// <summary>Seconds a pin takes per square.</summary>
    const float StepTime = 0.1f;

    void Awake()
    {
        Instance = this;
    }

    /// <summary>The tapped (or the bot's) pin: online it goes to every device as an event, locally it moves.</summary>
    public void SetSelectedPin()
    {
        PinContainerHandller Container = SelectedPin.transform.parent.GetComponent<PinContainerHandller>();
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            MultiplayerGameController.Instance.RaiseEventAssignPlayerPinMove(Array.IndexOf(Container.Pins, SelectedPin));
            return;
        }
        OnPinClick();
    }

    public void OnPinClick()
    {
        PinMove = true;
        PinContainerHandller Container = SelectedPin.transform.parent.GetComponent<PinContainerHandller>();
        // The movable-pin marks go, and no pin of this player can be picked until the next roll.
        foreach (GameObject Pin in Container.Pins)
        {
            Pin.GetComponent<PinHandeller>().IsPinValidToClick = false;
            Pin.GetComponent<BoxCollider>().enabled = false;
            foreach (Transform Child in Pin.transform)
            {
                Destroy(Child.gameObject);
            }
        }
        StartCoroutine(MovePin(SelectedPin, GameBoardSetup.instance.GameObject_Dice[0].transform.GetChild(0).GetComponent<DiceController>().DiceNumber));
    }

    /// <summary>Square by square: a pin at home comes out onto its start square, any other moves the dice number.</summary>
    IEnumerator MovePin(GameObject Pin, int DiceNumber)
    {
        PinHandeller Handeller = Pin.GetComponent<PinHandeller>();
        PinContainerHandller Container = Pin.transform.parent.GetComponent<PinContainerHandller>();
        int Steps = Handeller.CurrentBoardIndex == -1 ? 1 : DiceNumber;
        for (int i = 0; i < Steps; i++)
        {
            Handeller.CurrentBoardIndex++;
            Handeller.CurrentBoardName = Container.PinPath[Handeller.CurrentBoardIndex];
            Pin.transform.position = Handeller.CurrentBoardName.transform.position;
            yield return new WaitForSeconds(StepTime);
        }
        Handeller.CorrespondingPositionX = Pin.transform.localPosition.x;
        Handeller.CorrespondingPositionZ = Pin.transform.localPosition.z;

        BiteOpponentPins(Pin, Handeller, Container);
        if (Handeller.CurrentBoardIndex == 57)
        {
            CheckPlayerWin(Container);
        }
        if (!GameBoardSetup.instance.GameFinished)
        {
            StartCoroutine(DiceController.instance.AssignNextTurn());
        }
    }

    /// <summary>
    /// Opponent pins on the square where a pin stops go home, except on safe squares ("StopPoint")
    /// and in the home column; partners (0-2, 1-3) do not capture each other in team play.
    /// </summary>
    void BiteOpponentPins(GameObject Pin, PinHandeller Handeller, PinContainerHandller Container)
    {
        if (Handeller.CurrentBoardIndex > 50 || Handeller.CurrentBoardName.tag == "StopPoint") { return; }
        foreach (GameObject OtherPin in GameBoardSetup.instance.GameBoardPins)
        {
            if (OtherPin == null) { continue; }
            PinHandeller Other = OtherPin.GetComponent<PinHandeller>();
            int OtherIndex = OtherPin.transform.parent.GetComponent<PinContainerHandller>().ContanerIndex;
            if (OtherIndex == Container.ContanerIndex || (Constants.IsTeamUpEnabled && OtherIndex == (Container.ContanerIndex + 2) % 4)) { continue; }
            if (Other.CurrentBoardName != Handeller.CurrentBoardName) { continue; }

            Other.CurrentBoardIndex = -1;
            Other.CurrentBoardName = null;
            OtherPin.transform.localPosition = Other.PinHomePosition.localPosition;
            OtherPin.transform.localScale = Vector3.one;
            Other.CorrespondingPositionX = OtherPin.transform.localPosition.x;
            Other.CorrespondingPositionZ = OtherPin.transform.localPosition.z;
            Container.OpponentPinBite = true;
            GameBoardSetup.instance.PinBiteBonusTurn = true;
        }
    }

    /// <summary>
    /// All four pins in the win box: the player takes the next rank. The game ends when one player
    /// is left (who takes the last rank), or in team play when both partners are in.
    /// </summary>
    void CheckPlayerWin(PinContainerHandller Container)
    {
        foreach (GameObject Pin in Container.Pins)
        {
            if (Pin.GetComponent<PinHandeller>().CurrentBoardIndex != 57) { return; }
        }
        if (Container.IsContaineralreadyWins) { return; }
        Container.IsContaineralreadyWins = true;
        AssignRank(Container.ContanerIndex);

        List<int> StillPlaying = new List<int>();
        foreach (GameObject PinContainer in GameBoardSetup.instance.GameObject_PinContainer)
        {
            PinContainerHandller Other = PinContainer.GetComponent<PinContainerHandller>();
            if (!Other.IsContaineralreadyWins && GameBoardSetup.instance.GameBoardPins.Contains(Other.Pins[0]))
            {
                StillPlaying.Add(Other.ContanerIndex);
            }
        }

        if (Constants.IsTeamUpEnabled)
        {
            if (!GameBoardSetup.instance.GameObject_PinContainer[(Container.ContanerIndex + 2) % 4].GetComponent<PinContainerHandller>().IsContaineralreadyWins) { return; }
        }
        else
        {
            if (StillPlaying.Count > 1) { return; }
            if (StillPlaying.Count == 1) { AssignRank(StillPlaying[0]); }
        }
        GameBoardSetup.instance.GameFinished = true;
        StartCoroutine(ShowPlayersWinData());
    }

    void AssignRank(int PlayerIndex)
    {
        PlayerWinCount = PlayerWinCount + 1;
        PlayerWinnerList.Add(PlayerWinCount, PlayerIndex);
        PlayersToAssignRank[PlayerIndex].SetActive(true);
        PlayersToAssignRank[PlayerIndex].transform.GetChild(0).gameObject.GetComponent<Text>().text = PlayerWinCount.ToString();
    }

    /// <summary>This device's player won: the win goes to the back end (game-winner), and its reply to every device (event 9).</summary>
    public void SendWinOnBackEnd()
    {
        GameBoardSetup Board = GameBoardSetup.instance;
        Board.RClient.SendGameWinnerUserData((string JsonResponce) =>
        {
            ModelJson.GetUserTotalGold response = JsonUtility.FromJson<ModelJson.GetUserTotalGold>(JsonResponce);
            if (response.success == "true")
            {
                ModelJson.GetUserTotalGoldData data = response.data;
                MultiplayerGameController.Instance.RaiseEventSendWinnerUserData(data.userId, data.totalGold, data.level, data.totalEarning, data.league, data.gamesWon, data.gamePlayed, data.winRate, data.player2Win, data.player4Win);
            }
            else
            {
                Board.ShowMessagePopup(response.message);
            }
        }, (string JsonResponce) =>
        {
            Board.ShowMessagePopup(JsonResponce);
        }, Board.ServerPlayerId[0].ToString(), Constants.UserWinningAmount.ToString(), Constants.GameType, PhotonNetwork.room.name);
    }

    /// <summary>The win popup: the players by rank, or in team play the winning team.</summary>
    public IEnumerator ShowPlayersWinData()
    {
        GameBoardSetup.instance.GameFinished = true;
        GameBoardSetup.instance.ValidToBlinkContainer = false;
        yield return new WaitForSeconds(1f);
        GameBoardSetup Board = GameBoardSetup.instance;
        if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
        {
            // Online the popup waits for the win data (event 9), which the winner's device sends
            // once the back end has the win: the first to finish, or in team play each winner.
            Board.LoaderPanel.SetActive(true);
            bool IsWinner = Constants.IsTeamUpEnabled
                ? Board.GameObject_PinContainer[0].GetComponent<PinContainerHandller>().IsContaineralreadyWins && Board.GameObject_PinContainer[2].GetComponent<PinContainerHandller>().IsContaineralreadyWins
                : PlayerWinnerList.ContainsKey(1) && PlayerWinnerList[1] == 0;
            if (IsWinner)
            {
                SendWinOnBackEnd();
            }
            yield break;
        }
        GameSoundManger.instance.WinnerScreen.Play();
        if (!Constants.IsTeamUpEnabled)
        {
            Board.WinPopup.SetActive(true);
            WinHandeler_PlayOffline Popup = Board.WinPopup.GetComponent<WinHandeler_PlayOffline>();
            foreach (KeyValuePair<int, int> Rank in PlayerWinnerList)
            {
                Popup.WinnerPlayersName[Rank.Key - 1].transform.parent.gameObject.SetActive(true);
                Popup.WinnerPlayersName[Rank.Key - 1].text = Board.Text_PlayerName[Rank.Value].text;
                Popup.WinnerPlayersPhoto[Rank.Key - 1].sprite = Board.PlayerProfilePhoto[Rank.Value].sprite;
            }
        }
        else
        {
            Board.WinPopup_TeamUp_Offline.SetActive(true);
            WinHandeler_TeamUpOffline Popup = Board.WinPopup_TeamUp_Offline.GetComponent<WinHandeler_TeamUpOffline>();
            bool TeamAWins = Board.GameObject_PinContainer[0].GetComponent<PinContainerHandller>().IsContaineralreadyWins
                && Board.GameObject_PinContainer[2].GetComponent<PinContainerHandller>().IsContaineralreadyWins;
            int Winner = TeamAWins ? 0 : 1;
            int Looser = TeamAWins ? 1 : 0;
            Popup.WinnerTeamName.text = TeamAWins ? "TEAM A" : "TEAM B";
            for (int i = 0; i < 2; i++)
            {
                Popup.WinnerPlayersName[i].text = Board.Text_PlayerName[Winner + 2 * i].text;
                Popup.WinnerPlayersPhoto[i].sprite = Board.PlayerProfilePhoto[Winner + 2 * i].sprite;
                Popup.LooserPlayersName[i].text = Board.Text_PlayerName[Looser + 2 * i].text;
                Popup.LooserPlayersPhoto[i].sprite = Board.PlayerProfilePhoto[Looser + 2 * i].sprite;
            }
        }
    }
}
