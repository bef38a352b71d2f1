// Stand-in for the Photon Unity Networking client (not available on this machine): its types as the
// game uses them. It talks to the Photon server stand-in (PhotonRelay.cs) on 127.0.0.1 at the port
// GAME_PHOTON_PORT (8771 by default), one JSON object a line; the socket is read on a background
// thread, and Photon's callbacks (sent by name to every active MonoBehaviour that has the method, as
// PUN does) and raised events (to OnEventCall) run on the frame loop, in Engine.Frame.
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.Json.Nodes;
using System.Threading;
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

public enum MatchmakingMode : byte { FillRoom = 0 }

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


/// <summary>A new room's options. PlayerTtl: milliseconds a player who left inactive or dropped out is kept (-1: for good). A room goes when its last player, active or inactive, has gone.</summary>
public class RoomOptions
{
    public byte MaxPlayers;
    public bool IsOpen = true;
    public bool IsVisible = true;
    public Hashtable CustomRoomProperties;
    public string[] CustomRoomPropertiesForLobby;
    public int PlayerTtl;
}

public class PhotonPlayer
{
    public int ID { get; internal set; }
    public readonly bool IsLocal;
    public Hashtable customProperties = new Hashtable();
    internal string nickName = "";
    public bool IsInactive;

    public PhotonPlayer(bool isLocal, int actorId) { IsLocal = isLocal; ID = actorId; }

    public Hashtable CustomProperties { get { return customProperties; } }

    /// <summary>The player's name; the local player's new name reaches the others in the room.</summary>
    public string NickName
    {
        get { return nickName; }
        set { nickName = value ?? ""; if (IsLocal) PhotonNetwork.SendToRoom(new JsonObject { ["op"] = "setPlayer", ["id"] = ID, ["nick"] = nickName }); }
    }

    public bool IsMasterClient { get { return PhotonNetwork.masterClient != null && PhotonNetwork.masterClient.ID == ID; } }

    /// <summary>Sets the properties here and, in a room, on the relay, which tells the others.</summary>
    public void SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(customProperties, propertiesToSet);
        PhotonNetwork.SendToRoom(new JsonObject { ["op"] = "setPlayer", ["id"] = ID, ["props"] = PhotonWire.Encode(propertiesToSet) });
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

    internal void Read(JsonNode r)
    {
        name = (string)r["name"];
        maxPlayers = (byte)(int)r["max"];
        isOpen = (bool)r["open"];
        playerCount = (int)r["count"];
        customProperties = (Hashtable)PhotonWire.Decode(r["props"]);
    }
}

public class Room : RoomInfo
{
    /// <summary>Whether others may join; set on the relay for everyone.</summary>
    public new bool IsOpen
    {
        get { return isOpen; }
        set { isOpen = value; PhotonNetwork.SendToRoom(new JsonObject { ["op"] = "setRoom", ["open"] = value }); }
    }

    /// <summary>Sets room properties here and on the relay (a null value removes its key); the others and the lobby see them.</summary>
    public bool SetCustomProperties(Hashtable propertiesToSet)
    {
        PhotonNetwork.Merge(customProperties, propertiesToSet);
        return PhotonNetwork.SendToRoom(new JsonObject { ["op"] = "setRoom", ["props"] = PhotonWire.Encode(propertiesToSet) });
    }
}

/// <summary>
/// Both methods do nothing here, because Send writes each message at once; in PUN they send the
/// queued operations and the acknowledgements of received commands.
/// </summary>
public class NetworkingPeer
{
    public bool SendOutgoingCommands() { return true; }

    public void SendAcksOnly() { }
}

/// <summary>
/// Values as they travel to the relay and back: {"t":type,"v":value}, so that each arrives as the
/// type it was sent as (int, long, byte, bool, float, double, string, null, object[], int[],
/// string[], Dictionary&lt;string,int&gt;, Dictionary&lt;string,string&gt;, Hashtable).
/// </summary>
internal static class PhotonWire
{
    static JsonObject Typed(string type, JsonNode value) { return new JsonObject { ["t"] = type, ["v"] = value }; }

    public static JsonNode Encode(object value)
    {
        switch (value)
        {
            case null: return new JsonObject { ["t"] = "n" };
            case int i: return Typed("i", i);
            case long l: return Typed("l", l);
            case byte b: return Typed("y", b);
            case bool o: return Typed("o", o);
            case float f: return Typed("f", f);
            case double d: return Typed("d", d);
            case string s: return Typed("s", s);
            case int[] a: return Typed("ia", new JsonArray(a.Select(x => (JsonNode)x).ToArray()));
            case string[] a: return Typed("sa", new JsonArray(a.Select(x => (JsonNode)x).ToArray()));
            case object[] a: return Typed("a", new JsonArray(a.Select(Encode).ToArray()));
            case Dictionary<string, int> d: return Typed("dsi", new JsonObject(d.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value))));
            case Dictionary<string, string> d: return Typed("dss", new JsonObject(d.Select(p => new KeyValuePair<string, JsonNode>(p.Key, p.Value))));
            case Hashtable h: return Typed("h", new JsonArray(h.Select(p => (JsonNode)new JsonArray(Encode(p.Key), Encode(p.Value))).ToArray()));
            default: throw new ArgumentException("Photon cannot send a value of type " + value.GetType());
        }
    }

    public static object Decode(JsonNode node)
    {
        JsonNode v = node?["v"];
        switch ((string)node?["t"])
        {
            case "i": return (int)v;
            case "l": return (long)v;
            case "y": return (byte)v;
            case "o": return (bool)v;
            case "f": return (float)v;
            case "d": return (double)v;
            case "s": return (string)v;
            case "ia": return v.AsArray().Select(x => (int)x).ToArray();
            case "sa": return v.AsArray().Select(x => (string)x).ToArray();
            case "a": return v.AsArray().Select(Decode).ToArray();
            case "dsi": return v.AsObject().ToDictionary(p => p.Key, p => (int)p.Value);
            case "dss": return v.AsObject().ToDictionary(p => p.Key, p => (string)p.Value);
            case "h":
                Hashtable h = new Hashtable();
                foreach (JsonNode pair in v.AsArray()) h[Decode(pair[0])] = Decode(pair[1]);
                return h;
            default: return null;
        }
    }
}

/// <summary>One TCP connection to the relay: connects and reads on a background thread, queueing what arrives.</summary>
internal sealed class RelayConnection
{
    readonly TcpClient tcp = new TcpClient();
    StreamWriter writer;
    volatile bool closed;
    public readonly ConcurrentQueue<JsonObject> Inbox = new ConcurrentQueue<JsonObject>();

    /// <summary>Connects to 127.0.0.1:port; then sends the first message, if any.</summary>
    public RelayConnection(int port, JsonObject first)
    {
        new Thread(() => Run(port, first)) { IsBackground = true, Name = "Photon client" }.Start();
    }

    void Run(int port, JsonObject first)
    {
        try { tcp.Connect(IPAddress.Loopback, port); tcp.NoDelay = true; }
        catch (Exception e) when (e is SocketException || e is ObjectDisposedException)
        {
            Inbox.Enqueue(new JsonObject { ["ev"] = "connectFailed" });
            return;
        }
        DisconnectCause cause = DisconnectCause.DisconnectByServerLogic;
        try
        {
            lock (tcp) writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true };
            Inbox.Enqueue(new JsonObject { ["ev"] = "connected" });
            if (first != null) Send(first);
            StreamReader reader = new StreamReader(tcp.GetStream(), Encoding.UTF8);
            string line;
            while ((line = reader.ReadLine()) != null) Inbox.Enqueue(JsonNode.Parse(line).AsObject());
        }
        catch (Exception e) when (e is IOException || e is ObjectDisposedException || e is InvalidOperationException) { cause = DisconnectCause.Exception; }
        if (!closed) Inbox.Enqueue(new JsonObject { ["ev"] = "lost", ["cause"] = (int)cause });
    }

    public void Send(JsonObject message)
    {
        lock (tcp)
        {
            try { writer?.WriteLine(message.ToJsonString()); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }
    }

    public void Close()
    {
        closed = true;
        tcp.Close();
    }
}

public static class PhotonNetwork
{
    static RelayConnection connection;
    static readonly Queue<JsonObject> localNews = new Queue<JsonObject>();
    static int waiting;
    static PhotonPlayer localPlayer = new PhotonPlayer(true, -1);
    static readonly List<PhotonPlayer> others = new List<PhotonPlayer>();
    static RoomInfo[] roomList = new RoomInfo[0];
    static (string room, int actor, string token) rejoin;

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

    public static PhotonPlayer[] otherPlayers { get { return others.Where(p => !p.IsInactive).OrderBy(p => p.ID).ToArray(); } }

    public static PhotonPlayer[] playerList
    {
        get { return inRoom ? new[] { localPlayer }.Concat(otherPlayers).ToArray() : new PhotonPlayer[0]; }
    }

    public static string gameVersion;

    /// <summary>Connects to the relay (127.0.0.1, GAME_PHOTON_PORT); OnConnectedToMaster or OnFailedToConnectToPhoton follows.</summary>
    public static bool ConnectUsingSettings(string gameVersion)
    {
        if (connection != null) return false;
        PhotonNetwork.gameVersion = gameVersion;
        Open(null, 1);
        return true;
    }

    static void Open(JsonObject first, int answers)
    {
        connection = new RelayConnection(int.Parse(Environment.GetEnvironmentVariable("GAME_PHOTON_PORT") ?? "8771"), first);
        Wait(answers);
    }

    /// <summary>Closes the connection; a player in a room with a PlayerTtl stays there inactive, for ReconnectAndRejoin.</summary>
    public static void Disconnect()
    {
        if (connection == null) return;
        connection.Close();
        connection = null;
        ClearState();
        localNews.Enqueue(new JsonObject { ["ev"] = "disconnected" });
    }

    /// <summary>Connects again and takes the player's place (same actor number) back in the room it dropped out of.</summary>
    public static bool ReconnectAndRejoin()
    {
        if (connection != null || rejoin.room == null) return false;
        Open(new JsonObject { ["op"] = "rejoin", ["name"] = rejoin.room, ["actor"] = rejoin.actor, ["token"] = rejoin.token }, 2);
        return true;
    }

    public static bool JoinLobby() { return JoinLobby(new TypedLobby()); }

    public static bool JoinLobby(TypedLobby typedLobby)
    {
        return !inRoom && Operation(new JsonObject { ["op"] = "joinLobby", ["lobby"] = Lobby(typedLobby ?? new TypedLobby()) });
    }

    public static bool LeaveLobby()
    {
        return insideLobby && Operation(new JsonObject { ["op"] = "leaveLobby" });
    }

    /// <summary>The rooms of the lobby this client is in, as its last list update gave them.</summary>
    public static RoomInfo[] GetRoomList() { return roomList.ToArray(); }

    public static bool CreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return !inRoom && Operation(Join("create", typedLobby, Options(roomName, roomOptions)));
    }

    public static bool JoinRoom(string roomName)
    {
        JsonObject m = Join("join", null, null);
        m["name"] = roomName;
        return !inRoom && Operation(m);
    }

    public static bool JoinOrCreateRoom(string roomName, RoomOptions roomOptions, TypedLobby typedLobby)
    {
        return !inRoom && Operation(Join("joinOrCreate", typedLobby, Options(roomName, roomOptions)));
    }

    /// <summary>Joins an open, visible, not full room of the given lobby (else the one this client is in, else the default lobby) that has these properties (and this max players when not 0); the matchmaking mode and SQL filter are not used.</summary>
    public static bool JoinRandomRoom(Hashtable expectedCustomRoomProperties, byte expectedMaxPlayers, MatchmakingMode matchingType, TypedLobby typedLobby, string sqlLobbyFilter)
    {
        JsonObject m = Join("random", typedLobby, null);
        m["expected"] = PhotonWire.Encode(expectedCustomRoomProperties ?? new Hashtable());
        m["max"] = (int)expectedMaxPlayers;
        return !inRoom && Operation(m);
    }

    public static bool LeaveRoom() { return LeaveRoom(true); }

    /// <summary>Leaves the room: kept inactive for the room's PlayerTtl when becomeInactive, else gone. OnLeftRoom follows.</summary>
    public static bool LeaveRoom(bool becomeInactive)
    {
        return inRoom && Operation(new JsonObject { ["op"] = "leave", ["inactive"] = becomeInactive });
    }

    public static bool SetMasterClient(PhotonPlayer masterClientPlayer)
    {
        return masterClientPlayer != null && SendToRoom(new JsonObject { ["op"] = "setMaster", ["id"] = masterClientPlayer.ID });
    }

    /// <summary>
    /// sendReliable and options.CachingOption are ignored, so AddToRoomCache stores nothing and
    /// players who join later never get the event; Photon keeps such events in the room and sends
    /// them to players as they join.
    /// </summary>
    public static bool RaiseEvent(byte eventCode, object eventContent, bool sendReliable, RaiseEventOptions options)
    {
        return SendToRoom(new JsonObject
        {
            ["op"] = "event", ["code"] = (int)eventCode, ["content"] = PhotonWire.Encode(eventContent),
            ["receivers"] = (int)(options?.Receivers ?? ReceiverGroup.Others),
        });
    }

    static JsonObject Lobby(TypedLobby lobby) { return new JsonObject { ["name"] = lobby.Name, ["type"] = (int)lobby.Type }; }

    /// <summary>A join operation: with the local player's name and properties, the lobby and the new room's options.</summary>
    static JsonObject Join(string op, TypedLobby lobby, JsonObject options)
    {
        return new JsonObject
        {
            ["op"] = op, ["nick"] = localPlayer.NickName, ["props"] = PhotonWire.Encode(localPlayer.customProperties),
            ["lobby"] = lobby == null ? null : Lobby(lobby), ["room"] = options,
        };
    }

    static JsonObject Options(string roomName, RoomOptions o)
    {
        o = o ?? new RoomOptions();
        return new JsonObject
        {
            ["name"] = roomName, ["max"] = (int)o.MaxPlayers, ["open"] = o.IsOpen, ["visible"] = o.IsVisible,
            ["props"] = PhotonWire.Encode(o.CustomRoomProperties ?? new Hashtable()), ["playerTtl"] = o.PlayerTtl,
            ["lobbyProps"] = new JsonArray((o.CustomRoomPropertiesForLobby ?? new string[0]).Select(n => (JsonNode)n).ToArray()),
        };
    }

    /// <summary>Sends an operation that the relay answers; until then it counts in Engine.Busy.</summary>
    static bool Operation(JsonObject message)
    {
        if (!connectedAndReady) return false;
        Wait(1);
        connection.Send(message);
        return true;
    }

    internal static bool SendToRoom(JsonObject message)
    {
        if (!inRoom || connection == null) return false;
        connection.Send(message);
        return true;
    }

    static void Wait(int answers)
    {
        waiting += answers;
        Interlocked.Add(ref UnityEngine.Engine.pendingRequests, answers);
    }

    static void Answered(int answers = 1)
    {
        answers = Math.Min(answers, waiting);
        waiting -= answers;
        Interlocked.Add(ref UnityEngine.Engine.pendingRequests, -answers);
    }

    internal static void Merge(Hashtable into, Hashtable changes)
    {
        foreach (KeyValuePair<object, object> p in changes)
        {
            if (p.Value == null) into.Remove(p.Key);
            else into[p.Key] = p.Value;
        }
    }

    /// <summary>Forgets the room, the lobby and the connection's state (not the local player's name and properties).</summary>
    static void ClearState()
    {
        Answered(waiting);
        connected = connectedAndReady = insideLobby = false;
        room = null;
        masterClient = null;
        others.Clear();
        roomList = new RoomInfo[0];
        localPlayer.ID = -1;
    }

    /// <summary>Engine.Reset: drops the connection and everything the client kept.</summary>
    internal static void Reset()
    {
        connection?.Close();
        connection = null;
        ClearState();
        localNews.Clear();
        localPlayer = new PhotonPlayer(true, -1);
        rejoin = default;
        OnEventCall = null;
        gameVersion = null;
    }

    /// <summary>Called at the start of each frame: hands what the relay sent to the game.</summary>
    internal static void Poll()
    {
        while (localNews.Count > 0) Handle(localNews.Dequeue());
        RelayConnection from = connection;
        while (from != null && from == connection && from.Inbox.TryDequeue(out JsonObject m)) Handle(m);
    }

    static void Callback(string method, object arg = null) { UnityEngine.Engine.SendMessageToAll(method, arg); }

    static PhotonPlayer Player(JsonNode id)
    {
        int n = (int)id;
        return n == localPlayer.ID ? localPlayer : others.FirstOrDefault(p => p.ID == n);
    }

    static PhotonPlayer ReadPlayer(JsonNode a)
    {
        PhotonPlayer p = new PhotonPlayer(false, (int)a["id"]) { IsInactive = (bool)a["inactive"], nickName = (string)a["nick"] };
        p.customProperties = (Hashtable)PhotonWire.Decode(a["props"]);
        return p;
    }

    static void Handle(JsonObject m)
    {
        switch ((string)m["ev"])
        {
            case "connected":
                Answered();
                connected = true;
                if (waiting > 0) break; // rejoining: the room comes next
                connectedAndReady = true;
                // Both come in the same frame, as soon as the socket is open; PUN calls
                // OnConnectedToPhoton when the connection is made and OnConnectedToMaster only
                // once the server is ready for operations.
                Callback("OnConnectedToPhoton");
                Callback("OnConnectedToMaster");
                break;
            case "connectFailed":
                connection = null;
                ClearState();
                Callback("OnFailedToConnectToPhoton", DisconnectCause.ExceptionOnConnect);
                break;
            case "lost":
                connection = null;
                ClearState();
                Callback("OnConnectionFail", (DisconnectCause)(int)m["cause"]);
                Callback("OnDisconnectedFromPhoton");
                break;
            case "disconnected":
                Callback("OnDisconnectedFromPhoton");
                break;
            case "joinedLobby":
                Answered();
                insideLobby = true;
                Callback("OnJoinedLobby");
                break;
            case "roomList":
                roomList = m["rooms"].AsArray().Select(r => { RoomInfo info = new RoomInfo(); info.Read(r); return info; }).ToArray();
                Callback("OnReceivedRoomListUpdate");
                break;
            case "leftLobby":
                Answered();
                insideLobby = false;
                roomList = new RoomInfo[0];
                Callback("OnLeftLobby");
                break;
            case "joined":
                Answered();
                connectedAndReady = true;
                insideLobby = false;
                roomList = new RoomInfo[0];
                localPlayer.ID = (int)m["actor"];
                rejoin = ((string)m["room"]["name"], localPlayer.ID, (string)m["token"]);
                others.Clear();
                others.AddRange(m["actors"].AsArray().Where(a => (int)a["id"] != localPlayer.ID).Select(ReadPlayer));
                room = new Room();
                room.Read(m["room"]);
                masterClient = Player(m["master"]);
                Recount();
                if ((bool)m["created"]) Callback("OnCreatedRoom");
                Callback("OnJoinedRoom");
                break;
            case "failed":
                Answered();
                connectedAndReady = true;
                object[] codeAndMsg = { (short)(int)m["code"], (string)m["message"] };
                string op = (string)m["op"];
                Callback(op == "create" ? "OnPhotonCreateRoomFailed" : op == "random" ? "OnPhotonRandomJoinFailed" : "OnPhotonJoinRoomFailed", codeAndMsg);
                break;
            case "left":
                Answered();
                room = null;
                masterClient = null;
                others.Clear();
                localPlayer.ID = -1;
                rejoin = default;
                Callback("OnLeftRoom");
                break;
            case "actorJoined":
                {
                    PhotonPlayer p = ReadPlayer(m["actor"]);
                    others.Add(p);
                    Recount();
                    Callback("OnPhotonPlayerConnected", p);
                    break;
                }
            case "actorLeft":
                {
                    PhotonPlayer p = Player(m["id"]);
                    if (p == null || p.IsLocal) break;
                    others.Remove(p);
                    Recount();
                    Callback("OnPhotonPlayerDisconnected", p);
                    break;
                }
            case "activity":
                {
                    PhotonPlayer p = Player(m["id"]);
                    if (p == null || p.IsLocal) break;
                    p.IsInactive = (bool)m["inactive"];
                    Recount();
                    Callback("OnPhotonPlayerActivityChanged", p);
                    break;
                }
            case "master":
                masterClient = Player(m["id"]);
                Callback("OnMasterClientSwitched", masterClient);
                break;
            case "player":
                {
                    PhotonPlayer p = Player(m["id"]);
                    if (p == null) break;
                    p.nickName = (string)m["nick"];
                    if (m["props"] == null) break;
                    Hashtable changed = (Hashtable)PhotonWire.Decode(m["props"]);
                    Merge(p.customProperties, changed);
                    Callback("OnPhotonPlayerPropertiesChanged", new object[] { p, changed });
                    break;
                }
            case "room":
                if (room == null) break;
                room.isOpen = (bool)m["open"];
                if (m["props"] == null) break;
                Hashtable props = (Hashtable)PhotonWire.Decode(m["props"]);
                Merge(room.customProperties, props);
                Callback("OnPhotonCustomRoomPropertiesChanged", props);
                break;
            case "event":
                try { OnEventCall?.Invoke((byte)(int)m["code"], PhotonWire.Decode(m["content"]), (int)m["sender"]); }
                catch (Exception e) { UnityEngine.Debug.LogException(e); }
                break;
        }
    }

    static void Recount() { if (room != null) room.playerCount = playerList.Length; }
}
