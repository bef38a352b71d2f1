using System;
using UnityEngine;

/// <summary>
/// Connects to Photon, makes and joins rooms, and hands Photon's callbacks and raised events to
/// whatever is attached (the Menu or the MultiplayerGameController).
/// </summary>
public class PhotonManager : MonoBehaviour
{
    const string Job = "shared/GUIDE.md job 6 (online play)";

    public static PhotonManager Instance;
    public string creator;
    IPhotonCallbacks callbacks;

    void Awake()
    {
        Instance = this;
    }

    public void Attach(IPhotonCallbacks photonCallbacks)
    {
        callbacks = photonCallbacks;
    }

    public void AttachEvent(PhotonNetwork.EventCallback handler)
    {
        PhotonNetwork.OnEventCall += handler;
    }

    public void DeAttachEvent(PhotonNetwork.EventCallback handler)
    {
        PhotonNetwork.OnEventCall -= handler;
    }

    public void ConnectToPhoton()
    {
        throw new NotImplementedException(Job);
    }

    public void JoinRandomRoom(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        throw new NotImplementedException(Job);
    }

    public void JoinOrCreateRoom(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        throw new NotImplementedException(Job);
    }

    public void JoinOrCreateRoomTeamUp(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        throw new NotImplementedException(Job);
    }

    public void CreateRoomPrivateTable(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        throw new NotImplementedException(Job);
    }

    public void JoinRoomPrivateTable(string RoomName)
    {
        throw new NotImplementedException(Job);
    }
}
