// Stand-in for Photon's server (the Photon cloud is not available on this machine): a relay on
// 127.0.0.1 over TCP that the Photon client stand-in (PhotonNetwork.cs) talks to, one JSON object a
// line. It keeps lobbies and their room lists, rooms with their players, the master client and the
// custom properties, and hands raised events on. Values inside properties and events stay as the
// client encoded them ({"t":type,"v":value}); the relay compares them only as written.
namespace StandIn.Photon
{
    // Inside the namespace, so that types the stubs declare in the global namespace cannot hide these.
    using System;
    using System.Collections.Generic;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.Json.Nodes;
    using System.Threading;

    /// <summary>
    /// Operations (client to relay, "op"): joinLobby, leaveLobby, create, join, joinOrCreate, random,
    /// rejoin, leave, setPlayer, setRoom, setMaster, event. Answers and news (relay to client, "ev"):
    /// joinedLobby, leftLobby, roomList, joined, failed, left, actorJoined, actorLeft, activity,
    /// master, player, room, event. A closed connection counts as the player dropping out: inactive
    /// for the room's PlayerTtl (when not 0), else gone.
    /// </summary>
    public class PhotonRelay : IDisposable
    {
        // Photon's error codes for the failed joins.
        const int GameFull = 32765, GameClosed = 32764, GameDoesNotExist = 32758, NoRandomMatchFound = 32760, GameIdAlreadyExists = 32766, JoinFailedWithRejoinerNotFound = 32748;

        readonly object gate = new object();
        readonly int requestedPort;
        TcpListener listener;
        readonly List<Peer> peers = new List<Peer>();
        readonly List<Room> rooms = new List<Room>();

        class Peer
        {
            public TcpClient Tcp;
            public StreamWriter Writer;
            public string Lobby;
            public Room Room;
            public Actor Actor;
        }

        class Actor
        {
            public int Number;
            public string Nick = "", Token;
            public Dictionary<string, (JsonNode key, JsonNode value)> Props = new Dictionary<string, (JsonNode, JsonNode)>();
            public Peer Peer;
            public Timer Expiry;
        }

        class Room
        {
            public string Name, Lobby;
            public int MaxPlayers, PlayerTtl, Master, NextActor = 1;
            public bool IsOpen = true, IsVisible = true;
            public string[] LobbyProps = new string[0];
            public Dictionary<string, (JsonNode key, JsonNode value)> Props = new Dictionary<string, (JsonNode, JsonNode)>();
            public readonly List<Actor> Actors = new List<Actor>();

            public IEnumerable<Actor> Active { get { return Actors.Where(a => a.Peer != null); } }
        }

        /// <summary>port 0 picks a free port at Start.</summary>
        public PhotonRelay(int port) { requestedPort = port; }

        public int Port { get; private set; }

        /// <summary>Listens on 127.0.0.1; throws SocketException when the port is taken.</summary>
        public void Start()
        {
            listener = new TcpListener(IPAddress.Loopback, requestedPort);
            listener.Start();
            Port = ((IPEndPoint)listener.LocalEndpoint).Port;
            new Thread(Accept) { IsBackground = true, Name = "Photon relay" }.Start();
        }

        void Accept()
        {
            while (true)
            {
                TcpClient tcp;
                try { tcp = listener.AcceptTcpClient(); }
                catch (Exception e) when (e is SocketException || e is ObjectDisposedException || e is InvalidOperationException) { return; }
                tcp.NoDelay = true;
                Peer peer = new Peer { Tcp = tcp, Writer = new StreamWriter(tcp.GetStream(), new UTF8Encoding(false)) { AutoFlush = true } };
                lock (gate) peers.Add(peer);
                new Thread(() => Serve(peer)) { IsBackground = true, Name = "Photon relay peer" }.Start();
            }
        }

        void Serve(Peer peer)
        {
            try
            {
                StreamReader reader = new StreamReader(peer.Tcp.GetStream(), Encoding.UTF8);
                string line;
                while ((line = reader.ReadLine()) != null)
                {
                    JsonObject message = JsonNode.Parse(line) as JsonObject;
                    if (message != null) lock (gate) Handle(peer, message);
                }
            }
            catch (Exception) { } // a closed socket, or a message the relay can't read: the peer is dropped
            lock (gate)
            {
                peers.Remove(peer);
                if (peer.Room != null) Leave(peer, true);
                peer.Tcp.Close();
            }
        }

        static void Send(Peer peer, JsonObject message)
        {
            try { peer.Writer.WriteLine(message.ToJsonString()); }
            catch (Exception e) when (e is IOException || e is ObjectDisposedException) { }
        }

        static JsonObject Ev(string name) { return new JsonObject { ["ev"] = name }; }

        void Handle(Peer peer, JsonObject m)
        {
            string op = (string)m["op"];
            Room room = peer.Room;
            switch (op)
            {
                case "joinLobby":
                    peer.Lobby = LobbyKey(m["lobby"], null);
                    Send(peer, Ev("joinedLobby"));
                    Send(peer, RoomList(peer.Lobby));
                    break;
                case "leaveLobby":
                    peer.Lobby = null;
                    Send(peer, Ev("leftLobby"));
                    break;
                case "create":
                case "joinOrCreate":
                    {
                        string name = (string)m["room"]["name"];
                        Room existing = rooms.FirstOrDefault(r => r.Name == name);
                        if (existing == null) Create(peer, m);
                        else if (op == "create") Fail(peer, op, GameIdAlreadyExists, "A game with the specified id already exist.");
                        else Join(peer, existing, m, "join");
                        break;
                    }
                case "join":
                    Join(peer, rooms.FirstOrDefault(r => r.Name == (string)m["name"]), m, op);
                    break;
                case "random":
                    {
                        string lobby = LobbyKey(m["lobby"], peer.Lobby);
                        int max = (int)m["max"];
                        var expected = ReadProps(m["expected"]);
                        // Expected properties are matched against every room property, compared as
                        // written JSON; in Photon, random matchmaking only filters on properties
                        // the room lists for the lobby.
                        Room match = rooms.FirstOrDefault(r => r.Lobby == lobby && r.IsOpen && r.IsVisible && !Full(r)
                            && (max == 0 || r.MaxPlayers == max)
                            && expected.All(p => r.Props.TryGetValue(p.Key, out var have) && have.value.ToJsonString() == p.Value.value.ToJsonString()));
                        if (match == null) Fail(peer, op, NoRandomMatchFound, "No match found");
                        else Join(peer, match, m, op);
                        break;
                    }
                case "rejoin":
                    {
                        Room target = rooms.FirstOrDefault(r => r.Name == (string)m["name"]);
                        // A returning player is found by actor number plus the token this relay
                        // hands out in "joined"; Photon matches a rejoining player by user ID
                        // instead.
                        Actor actor = target?.Actors.FirstOrDefault(a => a.Number == (int)m["actor"] && a.Token == (string)m["token"]);
                        if (target == null) { Fail(peer, "join", GameDoesNotExist, "Game does not exist"); break; }
                        if (actor == null) { Fail(peer, "join", JoinFailedWithRejoinerNotFound, "Rejoiner not found"); break; }
                        if (actor.Peer != null) { Peer old = actor.Peer; old.Room = null; old.Actor = null; old.Tcp.Close(); }
                        actor.Expiry?.Dispose();
                        Enter(peer, target, actor, false, true);
                        break;
                    }
                case "leave":
                    if (room == null) break;
                    Leave(peer, (bool)m["inactive"]);
                    Send(peer, Ev("left"));
                    break;
                case "setPlayer":
                    {
                        Actor actor = room?.Actors.FirstOrDefault(a => a.Number == (int)m["id"]);
                        if (actor == null) break;
                        JsonObject news = Ev("player");
                        news["id"] = actor.Number;
                        if (m["nick"] != null) actor.Nick = (string)m["nick"];
                        news["nick"] = actor.Nick;
                        if (m["props"] != null) { Merge(actor.Props, ReadProps(m["props"])); news["props"] = m["props"].DeepClone(); }
                        ToOthers(room, peer, news);
                        break;
                    }
                case "setRoom":
                    {
                        if (room == null) break;
                        JsonObject news = Ev("room");
                        if (m["props"] != null) { Merge(room.Props, ReadProps(m["props"])); news["props"] = m["props"].DeepClone(); }
                        if (m["open"] != null) room.IsOpen = (bool)m["open"];
                        if (m["visible"] != null) room.IsVisible = (bool)m["visible"];
                        news["open"] = room.IsOpen;
                        news["visible"] = room.IsVisible;
                        ToOthers(room, peer, news);
                        LobbyChanged(room);
                        break;
                    }
                case "setMaster":
                    if (room != null && room.Active.Any(a => a.Number == (int)m["id"])) SetMaster(room, (int)m["id"]);
                    break;
                case "event":
                    {
                        if (room == null) break;
                        JsonObject news = Ev("event");
                        news["code"] = (int)m["code"];
                        news["content"] = m["content"]?.DeepClone();
                        news["sender"] = peer.Actor.Number;
                        int receivers = (int)m["receivers"];
                        // Only actors active right now receive the event, and nothing is stored
                        // for actors who join later; Photon can cache an event for later joiners
                        // when the sender asks for it.
                        foreach (Actor a in room.Active.ToArray())
                            if (receivers == 1 || (receivers == 0 && a.Peer != peer) || (receivers == 2 && a.Number == room.Master))
                                Send(a.Peer, news);
                        break;
                    }
            }
        }

        /// <summary>"name|type" of the lobby the message names, else the fallback, else the default lobby.</summary>
        static string LobbyKey(JsonNode lobby, string fallback)
        {
            if (lobby == null) return fallback ?? "|0";
            string name = (string)lobby["name"] ?? "";
            return name == "" ? "|0" : name + "|" + (int)lobby["type"];
        }

        static bool Full(Room r) { return r.MaxPlayers > 0 && r.Actors.Count >= r.MaxPlayers; }

        static void Fail(Peer peer, string op, int code, string message)
        {
            JsonObject m = Ev("failed");
            m["op"] = op;
            m["code"] = code;
            m["message"] = message;
            Send(peer, m);
        }

        void Create(Peer peer, JsonObject m)
        {
            JsonNode o = m["room"];
            Room room = new Room
            {
                Name = (string)o["name"] ?? Guid.NewGuid().ToString(),
                Lobby = LobbyKey(m["lobby"], peer.Lobby),
                MaxPlayers = (int)o["max"],
                IsOpen = (bool)o["open"],
                IsVisible = (bool)o["visible"],
                PlayerTtl = (int)o["playerTtl"],
                LobbyProps = o["lobbyProps"]?.AsArray().Select(n => (string)n).ToArray() ?? new string[0],
            };
            Merge(room.Props, ReadProps(o["props"]));
            rooms.Add(room);
            Enter(peer, room, NewActor(room, m), true, false);
        }

        void Join(Peer peer, Room room, JsonObject m, string op)
        {
            if (room == null) Fail(peer, op, GameDoesNotExist, "Game does not exist");
            else if (!room.IsOpen) Fail(peer, op, GameClosed, "Game closed");
            else if (Full(room)) Fail(peer, op, GameFull, "Game full");
            else Enter(peer, room, NewActor(room, m), false, false);
        }

        static Actor NewActor(Room room, JsonObject m)
        {
            Actor actor = new Actor { Number = room.NextActor++, Nick = (string)m["nick"] ?? "", Token = Guid.NewGuid().ToString("N") };
            Merge(actor.Props, ReadProps(m["props"]));
            room.Actors.Add(actor);
            return actor;
        }

        /// <summary>Puts the peer into the room as that actor (new, or an inactive one coming back) and tells everyone.</summary>
        void Enter(Peer peer, Room room, Actor actor, bool created, bool returning)
        {
            actor.Expiry = null;
            actor.Peer = peer;
            peer.Room = room;
            peer.Actor = actor;
            peer.Lobby = null;
            if (room.Master == 0) room.Master = actor.Number;
            JsonObject joined = Ev("joined");
            joined["created"] = created;
            joined["actor"] = actor.Number;
            joined["token"] = actor.Token;
            joined["master"] = room.Master;
            joined["room"] = RoomNode(room, false);
            joined["actors"] = new JsonArray(room.Actors.Select(ActorNode).ToArray());
            Send(peer, joined);
            if (returning)
            {
                JsonObject news = Ev("activity");
                news["id"] = actor.Number;
                news["inactive"] = false;
                ToOthers(room, peer, news);
            }
            else
            {
                JsonObject news = Ev("actorJoined");
                news["actor"] = ActorNode(actor);
                ToOthers(room, peer, news);
            }
            LobbyChanged(room);
        }

        /// <summary>The peer's player leaves its room: inactive for the PlayerTtl, or gone.</summary>
        void Leave(Peer peer, bool becomeInactive)
        {
            Room room = peer.Room;
            Actor actor = peer.Actor;
            peer.Room = null;
            peer.Actor = null;
            if (!becomeInactive || room.PlayerTtl == 0) { Remove(room, actor); return; }
            actor.Peer = null;
            JsonObject news = Ev("activity");
            news["id"] = actor.Number;
            news["inactive"] = true;
            ToOthers(room, null, news);
            if (room.Master == actor.Number) SetMaster(room, room.Active.Select(a => a.Number).DefaultIfEmpty(0).Min());
            actor.Expiry = new Timer(_ => { lock (gate) if (actor.Peer == null && room.Actors.Contains(actor)) Remove(room, actor); },
                null, room.PlayerTtl > 0 ? room.PlayerTtl : Timeout.Infinite, Timeout.Infinite);
            LobbyChanged(room);
        }

        void Remove(Room room, Actor actor)
        {
            room.Actors.Remove(actor);
            actor.Peer = null;
            actor.Expiry?.Dispose();
            JsonObject news = Ev("actorLeft");
            news["id"] = actor.Number;
            ToOthers(room, null, news);
            if (room.Master == actor.Number) SetMaster(room, room.Active.Select(a => a.Number).DefaultIfEmpty(0).Min());
            if (room.Actors.Count == 0) rooms.Remove(room);
            LobbyChanged(room);
        }

        void SetMaster(Room room, int number)
        {
            if (room.Master == number) return;
            room.Master = number;
            if (number == 0) return;
            JsonObject news = Ev("master");
            news["id"] = number;
            ToOthers(room, null, news);
        }

        static void ToOthers(Room room, Peer except, JsonObject message)
        {
            foreach (Actor a in room.Active.ToArray())
                if (a.Peer != except) Send(a.Peer, message);
        }

        void LobbyChanged(Room room)
        {
            JsonObject list = null;
            foreach (Peer p in peers.Where(p => p.Lobby == room.Lobby).ToArray())
                Send(p, list ??= RoomList(room.Lobby));
        }

        JsonObject RoomList(string lobby)
        {
            JsonObject list = Ev("roomList");
            list["rooms"] = new JsonArray(rooms.Where(r => r.Lobby == lobby && r.IsVisible).Select(r => (JsonNode)RoomNode(r, true)).ToArray());
            return list;
        }

        /// <summary>The room as clients see it; in a lobby list only the properties shown in the lobby.</summary>
        static JsonObject RoomNode(Room r, bool forLobby)
        {
            return new JsonObject
            {
                ["name"] = r.Name, ["max"] = r.MaxPlayers, ["open"] = r.IsOpen, ["visible"] = r.IsVisible, ["count"] = r.Active.Count(),
                ["props"] = PropsNode(r.Props.Values.Where(p => !forLobby || (string)p.key["t"] == "s" && r.LobbyProps.Contains((string)p.key["v"]))),
            };
        }

        static JsonNode ActorNode(Actor a)
        {
            return new JsonObject { ["id"] = a.Number, ["nick"] = a.Nick, ["inactive"] = a.Peer == null, ["props"] = PropsNode(a.Props.Values) };
        }

        /// <summary>Properties as the client encodes a Hashtable: {"t":"h","v":[[key, value], ...]}.</summary>
        static JsonNode PropsNode(IEnumerable<(JsonNode key, JsonNode value)> props)
        {
            return new JsonObject { ["t"] = "h", ["v"] = new JsonArray(props.Select(p => (JsonNode)new JsonArray(p.key.DeepClone(), p.value.DeepClone())).ToArray()) };
        }

        static Dictionary<string, (JsonNode key, JsonNode value)> ReadProps(JsonNode hashtable)
        {
            Dictionary<string, (JsonNode, JsonNode)> props = new Dictionary<string, (JsonNode, JsonNode)>();
            if (hashtable?["v"] is JsonArray pairs)
                foreach (JsonNode pair in pairs) props[pair[0].ToJsonString()] = (pair[0], pair[1]);
            return props;
        }

        /// <summary>Sets the changed properties; a null value removes its key.</summary>
        static void Merge(Dictionary<string, (JsonNode key, JsonNode value)> into, Dictionary<string, (JsonNode key, JsonNode value)> changes)
        {
            // Changes are always applied, with no check against expected values; Photon can refuse
            // a property change when the expected properties sent with it don't match.
            foreach (var c in changes)
            {
                if ((string)c.Value.value["t"] == "n") into.Remove(c.Key);
                else into[c.Key] = c.Value;
            }
        }

        public void Dispose()
        {
            listener?.Stop();
            lock (gate)
                foreach (Peer p in peers.ToArray()) p.Tcp.Close();
        }
    }
}
