using System;
using UnityEngine;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

/// <summary>
/// Connects to Photon, makes and joins rooms, and hands Photon's callbacks and raised events to
/// whatever is attached (the Menu or the MultiplayerGameController).
/// </summary>
public class PhotonManager : MonoBehaviour
{
    public static PhotonManager Instance;
    public string creator;
    IPhotonCallbacks callbacks;
    /// <summary>The team-up code whose random join was tried last; the next call for it opens the room.</summary>
    string teamUpCodeSought;

    void Awake()
    {
        // One PhotonManager lives through scene loads: the waiting rooms and the GamePlay scene reach
        // it in their Awake and Start. The copy that a reloaded Menu brings goes.
        if (Instance != null && Instance != this)
        {
            Destroy(gameObject);
            return;
        }
        Instance = this;
        DontDestroyOnLoad(gameObject);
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
        PhotonNetwork.ConnectUsingSettings("1");
    }

    /// <summary>Joins an open room of this kind (lobby), size, mode and bet; Menu.OnPhotonRandomJoinFailed makes one when there is none.</summary>
    public void JoinRandomRoom(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        PhotonNetwork.JoinRandomRoom(RoomProperties(GameMode, BetAmount), (byte)MaxPlayers, MatchmakingMode.FillRoom, RoomLobby(Lobby), null);
    }

    public void JoinOrCreateRoom(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        PhotonNetwork.JoinOrCreateRoom(RoomName, Options(MaxPlayers, GameMode, BetAmount), RoomLobby(Lobby));
    }

    /// <summary>
    /// Two teams of two meet in one room: each player (creator "0" of a share code, or "1", its
    /// partner) joins an open team-up room of this mode and bet. When there is none, Menu calls again
    /// for a creator, who then opens the room under the code.
    /// </summary>
    public void JoinOrCreateRoomTeamUp(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        if (creator == "0" && teamUpCodeSought == RoomName)
        {
            teamUpCodeSought = null;
            JoinOrCreateRoom(Lobby, RoomName, MaxPlayers, GameMode, BetAmount);
        }
        else
        {
            teamUpCodeSought = RoomName;
            JoinRandomRoom(Lobby, RoomName, MaxPlayers, GameMode, BetAmount);
        }
    }

    public void CreateRoomPrivateTable(string Lobby, string RoomName, int MaxPlayers, string GameMode, string BetAmount)
    {
        PhotonNetwork.CreateRoom(RoomName, Options(MaxPlayers, GameMode, BetAmount), RoomLobby(Lobby));
    }

    public void JoinRoomPrivateTable(string RoomName)
    {
        PhotonNetwork.JoinRoom(RoomName);
    }

    /// <summary>Rooms go to the SQL lobby named after their kind, where PopupVariationPrivateTable lists the private tables.</summary>
    static TypedLobby RoomLobby(string Lobby)
    {
        return new TypedLobby(Lobby, LobbyType.SqlLobby);
    }

    /// <summary>A room's mode and bet, as random joins expect them and Menu reads them (strings).</summary>
    static PhotonHashTable RoomProperties(string GameMode, string BetAmount)
    {
        PhotonHashTable properties = new PhotonHashTable();
        properties.Add("game_mode", GameMode);
        properties.Add("bet_amount", BetAmount);
        return properties;
    }

    static RoomOptions Options(int MaxPlayers, string GameMode, string BetAmount)
    {
        return new RoomOptions
        {
            MaxPlayers = (byte)MaxPlayers,
            CustomRoomProperties = RoomProperties(GameMode, BetAmount),
            CustomRoomPropertiesForLobby = new string[] { "game_mode", "bet_amount" },
        };
    }

    /// <summary>Hands a callback to the attached Menu or game, unless its scene is gone.</summary>
    void HandOn(Action<IPhotonCallbacks> callback)
    {
        if (callbacks as UnityEngine.Object != null)
        {
            callback(callbacks);
        }
    }

    // Photon's callbacks, by their Photon names. OnPhotonPlayerActivityChanged and
    // OnReceivedRoomListUpdate are not handed on: Photon calls them on the Menu and the game itself.
    void OnConnectedToPhoton() { HandOn(c => c.ConnectedToPhoton()); }

    void OnConnectedToMaster() { HandOn(c => c.ConnectedToMaster()); }

    void OnFailedToConnectToPhoton(DisconnectCause cause) { HandOn(c => c.ConnectionFailed(cause.ToString())); }

    void OnConnectionFail(DisconnectCause cause) { HandOn(c => c.ConnectionFail(cause)); }

    void OnCreatedRoom() { HandOn(c => c.CreatedRoom()); }

    void OnJoinedRoom() { HandOn(c => c.JoinedRoom()); }

    void OnPhotonJoinRoomFailed(object[] codeAndMsg) { HandOn(c => c.PhotonJoinRoomFailed(codeAndMsg)); }

    void OnPhotonPlayerConnected(PhotonPlayer newPlayer) { HandOn(c => c.PhotonPlayerConnected(newPlayer)); }

    void OnPhotonPlayerDisconnected(PhotonPlayer otherPlayer) { HandOn(c => c.PhotonPlayerDisconnected(otherPlayer)); }

    void OnLeftRoom() { HandOn(c => c.OnPhotonPlayerLeftRoom()); }
}
