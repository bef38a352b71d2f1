using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves the selected pin along its path, and keeps the finishing order.
/// </summary>
public class PinMovement : MonoBehaviour
{
    const string Job = "shared/GUIDE.md job 5 (the offline game)";

    public static PinMovement Instance;
    public static bool PinMove;

    public GameObject SelectedPin;
    public int PlayerWinCount;
    /// <summary>Rank to pin-container index.</summary>
    public Dictionary<int, int> PlayerWinnerList = new Dictionary<int, int>();
    public GameObject[] PlayersToAssignRank;

    public void SetSelectedPin()
    {
        throw new NotImplementedException(Job);
    }

    public void OnPinClick()
    {
        throw new NotImplementedException(Job);
    }

    public IEnumerator ShowPlayersWinData()
    {
        throw new NotImplementedException(Job);
    }
}
