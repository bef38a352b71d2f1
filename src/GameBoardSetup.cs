using System;
using System.Collections;
using System.Collections.Generic;
using AssemblyCSharp;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Sets the GamePlay board up for local or online play and keeps whose turn it is.
/// </summary>
public class GameBoardSetup : MonoBehaviour
{
    const string Job = "shared/GUIDE.md job 5 (the offline game)";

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
    public bool[] CanBuddyStatus = new bool[4];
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

    public void ShowMessagePopup(string message)
    {
        throw new NotImplementedException(Job);
    }

    public void TurnIndicator()
    {
        throw new NotImplementedException(Job);
    }

    public void AssignPlayerTurn(int PlayerIndex)
    {
        throw new NotImplementedException(Job);
    }

    public void ResetPreviousTurnBoardColor(int PlayerIndex)
    {
        throw new NotImplementedException(Job);
    }

    public int GetStatusOfPinsUnderContainer()
    {
        throw new NotImplementedException(Job);
    }

    public void checkTeamUpPlayerWinOrNot(int PlayerIndex)
    {
        throw new NotImplementedException(Job);
    }

    public void DiceColorSetup(int PlayerIndex, Material DiceMaterial)
    {
        throw new NotImplementedException(Job);
    }

    public IEnumerator BoardCellBlinkAnimation(int PlayerIndex)
    {
        throw new NotImplementedException(Job);
    }

    public IEnumerator LoadImageFromUrl(string Url, Image TargetImage)
    {
        throw new NotImplementedException("shared/GUIDE.md job 10 (the online game)");
    }

    public void OnLeavePlayerInTeamUp(int PlayerIndex)
    {
        throw new NotImplementedException("shared/GUIDE.md job 10 (the online game)");
    }
}
