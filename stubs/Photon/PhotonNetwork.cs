// Stand-in for the Photon Unity Networking client (not available on this machine): its types as the
// game uses them. It talks to the relay stand-in; until that exists, the calls that need a server
// throw NotImplementedException naming the job of shared/GUIDE.md that needs them.
using System;
using System.Collections.Generic;
using System.Linq;
using ExitGames.Client.Photon;

namespace ExitGames.Client.Photon
{
    public class Hashtable : Dictionary<object, object>
    {
        public new object this[object key]
        {
            get { return TryGetValue(key, out object value) ? value : null; }
            set { base[key] = value; }
        }
    }
}

namespace Photon
{
    internal static class NamespaceMarker { }
}

public enum DisconnectCause { DisconnectByServerUserLimit, ExceptionOnConnect, DisconnectByServerTimeout, DisconnectByServerLogic, Exception, InvalidAuthentication, MaxCcuReached, InvalidRegion, SecurityExceptionOnConnect, DisconnectByClientTimeout, InternalReceiveException, AuthenticationTicketExpired }

public enum LobbyType : byte { Default = 0, SqlLobby = 2, AsyncRandomLobby = 3 }

public enum ReceiverGroup : byte { Others = 0, All = 1, MasterClient = 2 }

public enum EventCaching : byte { DoNotCache = 0, AddToRoomCache = 4 }

public class TypedLobby
{
    public string Name;
    public LobbyType Type;

    public TypedLobby() { Name = ""; }

    public TypedLobby(string name, LobbyType type) { Name = name; Type = type; }
}

public class RaiseEventOptions
{
    public ReceiverGroup Receivers;
    public EventCaching CachingOption;
}

public class PhotonPlayer
{
    public readonly int ID;
    public readonly bool IsLocal;
    public Hashtable customProperties = new Hashtable();
    public string NickName = "";
    public bool IsInactive;

    public PhotonPlayer(bool isLocal, int actorId) { IsLocal = isLocal; ID = actorId; }

    public Hashtable CustomProperties { get { return customProperties; } }

    public bool IsMasterClient { get { return PhotonNetwork.masterClient != null && PhotonNetwork.masterClient.ID == ID; } }

    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        foreach (KeyValuePair<object, object> p in propertiesToSet) customProperties[p.Key] = p.Value;
        PhotonNetwork.Client?.SetPlayerProperties(this, propertiesToSet);
    }

    /// <summary>The player with the next higher actor number, wrapping round to the lowest.</summary>
    public PhotonPlayer GetNext()
    {
        PhotonPlayer[] players = PhotonNetwork.playerList.OrderBy(p => p.ID).ToArray();
        return players.FirstOrDefault(p => p.ID > ID) ?? players.FirstOrDefault();
    }

    public override string ToString() { return "#" + ID.ToString("00") + " '" + NickName + "'"; }
}

public class RoomInfo
{
    public string name;
    public Hashtable customProperties = new Hashtable();
    public byte maxPlayers;
    public bool isOpen = true;
    public int playerCount;

    public string Name { get { return name; } }
    public Hashtable CustomProperties { get { return customProperties; } }
    public bool IsOpen { get { return isOpen; } set { isOpen = value; } }
    public int PlayerCount { get { return playerCount; } }
    public byte MaxPlayers { get { return maxPlayers; } set { maxPlayers = value; } }
}

public class Room : RoomInfo
{
    public new bool IsOpen
    {
        get { return isOpen; }
        set { isOpen = value; PhotonNetwork.Client?.SetRoomOpen(value); }
    }
}

/// <summary>What the client stand-in needs from a connection to the relay.</summary>
public interface IPhotonClient
{
    void SetPlayerProperties(PhotonPlayer player, Hashtable properties);
    void SetRoomOpen(bool open);
}

public class NetworkingPeer
{
    public bool SendOutgoingCommands() { return true; }

    public void SendAcksOnly() { }
}

public static class PhotonNetwork
{
    internal static IPhotonClient Client;
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
    static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();

    public static readonly NetworkingPeer networkingPeer = new NetworkingPeer();

    /// <summary>Photon's OnEventCall: raised events reach it.</summary>
    public delegate void EventCallback(byte eventCode, object content, int senderId);

    public static EventCallback OnEventCall;

    public static bool connected { get; internal set; }

    public static bool connectedAndReady { get; internal set; }

    public static bool insideLobby { get; internal set; }

    public static Room room { get; internal set; }

    public static bool inRoom { get { return room != null; } }

    public static PhotonPlayer player { get { return localPlayer; } }

    public static PhotonPlayer masterClient { get; internal set; }

    public static bool isMasterClient { get { return inRoom && localPlayer.IsMasterClient; } }

    public static PhotonPlayer[] otherPlayers { get { return others.Where(p => !p.IsInactive).ToArray(); } }

    public static PhotonPlayer[] playerList
    {
        get { return inRoom ? new[] { localPlayer }.Concat(otherPlayers).ToArray() : new PhotonPlayer[0]; }
    }

    public static string gameVersion;

    static Exception NeedsRelay() { return new NotImplementedException("Photon relay: shared/GUIDE.md job 6 (online play)"); }

    public static bool JoinLobby() { return JoinLobby(new TypedLobby()); }

    public static bool JoinLobby(TypedLobby typedLobby) { throw NeedsRelay(); }

    public static bool LeaveLobby()
    {
        if (!insideLobby) return false;
        throw NeedsRelay();
    }

    public static RoomInfo[] GetRoomList() { return new RoomInfo[0]; }

    public static bool LeaveRoom() { return LeaveRoom(true); }

    public static bool LeaveRoom(bool becomeInactive)
    {
        if (!inRoom) return false;
        throw NeedsRelay();
    }

    public static bool ReconnectAndRejoin() { throw NeedsRelay(); }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer) { throw NeedsRelay(); }

    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options) { throw NeedsRelay(); }
}
