// Stand-in for the game's REST back end (the real server is not available on this machine): an HTTP server on 127.0.0.1 with its state in memory.
namespace StandIn.Backend
{
    // Inside the namespace, so that types the stubs declare in the global namespace cannot hide these.
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using System.IO;
    using System.Linq;
    using System.Net;
    using System.Net.Sockets;
    using System.Text;
    using System.Text.Json;
    using System.Text.RegularExpressions;
    using System.Threading.Tasks;

    /// <summary>
    /// Answers every endpoint that AssemblyCSharp.RestClient posts to (Constants.BASE_URL + name), in the
    /// JSON shapes of ModelJson / ModelSocialProfile. Requests are WWWForm bodies (urlencoded); a body of
    /// NUL bytes means no fields. Refusals are HTTP 200 with success false and a message, as the callers
    /// read them. Data (countries, avatars, bets, gold plans, leagues, pages, rules) is read at Start from
    /// DataDirectory. Extra stand-in routes: GET img/NAME.png (a blank picture, so avatar and
    /// flag URLs load from here) and push-outbox (pushes queued for a user).
    /// </summary>
    public class BackendServer : IDisposable
    {
        private readonly object gate = new object();
        private readonly int requestedPort;
        private HttpListener listener;
        private int port;
        private readonly Random random = new Random();

        private JsonElement countries, avatars, bets, plans, leagues, pages, rules;
        private readonly List<User> users = new List<User>();
        private readonly Dictionary<string, TeamCode> teamCodes = new Dictionary<string, TeamCode>();
        private readonly Dictionary<int, TeamCode> lastTeamOfUser = new Dictionary<int, TeamCode>();
        private readonly Dictionary<string, Dictionary<int, DateTime>> presence = new Dictionary<string, Dictionary<int, DateTime>>();
        private readonly Dictionary<string, Dictionary<int, bool>> roomGames = new Dictionary<string, Dictionary<int, bool>>(); // room -> user -> has won
        private readonly Dictionary<int, List<string>> pushes = new Dictionary<int, List<string>>();
        private readonly HashSet<string> issuedReceipts = new HashSet<string>();
        private readonly List<string> withdrawals = new List<string>();
        private readonly Dictionary<string, Func<Form, string>> routes;
        private static readonly HashSet<string> BoolSuccess = new HashSet<string> { "facebook-friend-list", "buddy-list", "challange-friend" };

        /// <summary>port 0 picks a free port at Start.</summary>
        public BackendServer(int port)
        {
            requestedPort = port;
            DataDirectory = Path.Combine(AppContext.BaseDirectory, "Backend", "data");
            PresenceTimeout = TimeSpan.FromSeconds(30);
            routes = new Dictionary<string, Func<Form, string>>
            {
                ["manage-user"] = ManageUser, ["user-detail"] = UserDetail,
                ["countries"] = Countries, ["avatar-imgs"] = Avatars, ["get-plan"] = Plans, ["bet-list"] = BetList,
                ["league-players"] = LeaguePlayers, ["aboutus"] = f => Page("aboutus"), ["game-rules"] = f => Page("game-rules"),
                ["update-user-detail"] = UpdateUserDetail, ["update-country"] = UpdateCountry,
                ["game-bet-deduct"] = BetDeduct, ["game-winner"] = Winner,
                ["video-bonus-gold"] = VideoBonusGold, ["redeem-video-bonus"] = RedeemVideoBonus,
                ["facebook-friend-list"] = FacebookFriends, ["buddy-list"] = BuddyList,
                ["get-buddy-detail"] = BuddyDetail, ["add-buddy"] = AddBuddy, ["remove-buddy"] = RemoveBuddy,
                ["challange-friend"] = ChallengeFriend, ["team-up-room"] = TeamUpRoom, ["team-up-presense"] = TeamUpPresence,
                ["gold-withdrawal-request"] = Withdraw, ["redeem-refer-code"] = RedeemReferCode, ["plan-purchase"] = PlanPurchase,
                ["push-outbox"] = PushOutbox,
            };
        }

        /// <summary>Folder of the data files; set before Start to use another one.</summary>
        public string DataDirectory { get; set; }
        /// <summary>A team-up player not heard from (share code or presence check) for this long counts as gone.</summary>
        public TimeSpan PresenceTimeout { get; set; }
        /// <summary>When set, one line per request is written here.</summary>
        public TextWriter Log { get; set; }
        public int Port { get { return port; } }
        public string BaseUrl { get { return "http://127.0.0.1:" + port + "/api/"; } }

        public void Start()
        {
            LoadData();
            for (int attempt = 0; ; attempt++)
            {
                int p = requestedPort != 0 ? requestedPort : FreePort();
                HttpListener l = new HttpListener();
                l.Prefixes.Add("http://127.0.0.1:" + p + "/");
                try { l.Start(); listener = l; port = p; break; }
                catch (HttpListenerException) { l.Close(); if (requestedPort != 0 || attempt >= 5) throw; }
            }
            HttpListener current = listener;
            Task.Run(async () =>
            {
                while (current.IsListening)
                {
                    HttpListenerContext ctx;
                    try { ctx = await current.GetContextAsync(); } catch (Exception) { break; }
                    _ = Task.Run(() => Serve(ctx));
                }
            });
        }

        public void Dispose()
        {
            HttpListener l = listener;
            listener = null;
            if (l == null) return;
            // Abort drops the open connections too, as a stopped server does (a closing listener answers a request
            // still on its way with an empty 200); it can throw on this platform, and the server is gone either way.
            try { l.Abort(); } catch (Exception) { }
        }

        /// <summary>Records a paid purchase of planId by userId, as a store would; returns the receipt that plan-purchase then accepts once.</summary>
        public string IssueReceipt(string userId, string planId)
        {
            lock (gate)
            {
                string receipt = "standin-receipt-" + userId + "-" + planId + "-" + Guid.NewGuid().ToString("N");
                issuedReceipts.Add(receipt);
                return receipt;
            }
        }

        // ---------- HTTP ----------

        private static int FreePort()
        {
            TcpListener t = new TcpListener(IPAddress.Loopback, 0);
            t.Start();
            int p = ((IPEndPoint)t.LocalEndpoint).Port;
            t.Stop();
            return p;
        }

        private void Serve(HttpListenerContext ctx)
        {
            string path = ctx.Request.Url.AbsolutePath;
            string name = path.StartsWith("/api/", StringComparison.Ordinal) ? path.Substring(5).Trim('/') : null;
            int status = 200;
            byte[] body;
            string type = "application/json; charset=utf-8";
            try
            {
                Form form = Form.Read(ctx.Request);
                Func<Form, string> route;
                if (name != null && name.StartsWith("img/", StringComparison.Ordinal))
                {
                    body = new byte[0];
                    type = "image/png";
                }
                else if (name != null && routes.TryGetValue(name, out route))
                {
                    string json;
                    try { lock (gate) json = route(form); }
                    catch (Refusal r) { json = Fail(name, r.Message); }
                    body = Encoding.UTF8.GetBytes(json);
                }
                else
                {
                    status = 404;
                    body = Encoding.UTF8.GetBytes(Fail("", "Unknown endpoint " + path));
                }
                if (Log != null) lock (Log) Log.WriteLine("[backend] " + ctx.Request.HttpMethod + " " + path + " " + form + " -> " + (type.StartsWith("image") ? "image" : Encoding.UTF8.GetString(body)));
            }
            catch (Exception e)
            {
                status = 500;
                body = Encoding.UTF8.GetBytes(Fail("", "Server error: " + e.Message));
            }
            try
            {
                ctx.Response.StatusCode = status;
                // No connection is kept open between requests: a request after Dispose then finds no server.
                ctx.Response.KeepAlive = false;
                ctx.Response.ContentType = type;
                ctx.Response.ContentLength64 = body.Length;
                ctx.Response.OutputStream.Write(body, 0, body.Length);
                ctx.Response.Close();
            }
            catch (Exception) { }
        }

        private sealed class Form
        {
            private readonly Dictionary<string, string> fields = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

            public static Form Read(HttpListenerRequest request)
            {
                Form f = new Form();
                f.Parse(request.Url.Query.TrimStart('?'));
                if (!request.HasEntityBody) return f;
                string text;
                using (StreamReader reader = new StreamReader(request.InputStream, Encoding.UTF8)) text = reader.ReadToEnd();
                string type = request.ContentType ?? "";
                int b = type.IndexOf("boundary=", StringComparison.OrdinalIgnoreCase);
                if (!type.StartsWith("multipart/form-data", StringComparison.OrdinalIgnoreCase) || b < 0) { f.Parse(text.Trim('\0')); return f; }
                foreach (string part in text.Split(new[] { "--" + type.Substring(b + 9).Trim('"') }, StringSplitOptions.None))
                {
                    Match name = Regex.Match(part, "name=\"?([^\";\r\n]+)\"?");
                    int body = part.IndexOf("\r\n\r\n", StringComparison.Ordinal);
                    if (name.Success && body >= 0) f.fields[name.Groups[1].Value] = part.Substring(body + 4).TrimEnd('\r', '\n');
                }
                return f;
            }

            private void Parse(string text)
            {
                foreach (string pair in text.Split('&'))
                {
                    if (pair.Length == 0) continue;
                    int eq = pair.IndexOf('=');
                    string key = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                    fields[key] = eq < 0 ? "" : WebUtility.UrlDecode(pair.Substring(eq + 1));
                }
            }

            public string Get(string key) { string v; return fields.TryGetValue(key, out v) ? v.Trim() : ""; }

            public string Need(string key)
            {
                string v = Get(key);
                if (v.Length == 0) throw new Refusal("Missing field " + key);
                return v;
            }

            public int NeedInt(string key)
            {
                int n;
                if (!int.TryParse(Need(key), NumberStyles.Integer, CultureInfo.InvariantCulture, out n) || n < 0)
                    throw new Refusal("Invalid " + key + ": " + Get(key));
                return n;
            }

            public override string ToString() { return string.Join("&", fields.Select(kv => kv.Key + "=" + kv.Value)); }
        }

        private sealed class Refusal : Exception { public Refusal(string message) : base(message) { } }

        private static string Json(object o) { return JsonSerializer.Serialize(o); }

        private static string Ok(string message, object data)
        {
            return Json(new Dictionary<string, object> { ["success"] = "true", ["message"] = message, ["data"] = data });
        }

        private static string OkWithSuccessFlag(string message, object data)
        {
            Dictionary<string, object> d = new Dictionary<string, object> { ["success"] = true, ["message"] = message };
            if (data != null) d["data"] = data;
            return Json(d);
        }

        private static string Fail(string endpoint, string message)
        {
            object success = BoolSuccess.Contains(endpoint) ? (object)false : "false";
            return Json(new Dictionary<string, object> { ["success"] = success, ["message"] = message });
        }

        // ---------- data ----------

        private void LoadData()
        {
            if (!Directory.Exists(DataDirectory)) throw new DirectoryNotFoundException("Back-end data folder not found: " + DataDirectory);
            countries = Load("countries.json"); avatars = Load("avatars.json"); bets = Load("bets.json");
            plans = Load("plans.json"); leagues = Load("leagues.json"); pages = Load("pages.json"); rules = Load("rules.json");
        }

        private JsonElement Load(string file)
        {
            using (JsonDocument doc = JsonDocument.Parse(File.ReadAllText(Path.Combine(DataDirectory, file))))
                return doc.RootElement.Clone();
        }

        private static string Str(JsonElement e, string key)
        {
            JsonElement v;
            if (e.ValueKind != JsonValueKind.Object || !e.TryGetProperty(key, out v)) return "";
            return v.ValueKind == JsonValueKind.String ? v.GetString() : v.ValueKind == JsonValueKind.Null ? "" : v.GetRawText();
        }

        private int Rule(string key) { return int.Parse(Str(rules, key), CultureInfo.InvariantCulture); }

        /// <summary>A data row with every listed key as a string ("" when the file leaves it out).</summary>
        private static Dictionary<string, object> Row(JsonElement e, params string[] keys)
        {
            Dictionary<string, object> d = new Dictionary<string, object>();
            foreach (string k in keys) d[k] = Str(e, k);
            return d;
        }

        /// <summary>Relative picture names in the data files are served by this server (img/NAME).</summary>
        private string ImageUrl(string name)
        {
            return name.Length == 0 || name.Contains("://") ? name : BaseUrl + "img/" + name;
        }

        private JsonElement FindCountry(string id)
        {
            foreach (JsonElement c in countries.EnumerateArray()) if (Str(c, "countryId") == id) return c;
            throw new Refusal("Unknown country " + id);
        }

        private JsonElement NearestCountry(double lat, double lon)
        {
            return countries.EnumerateArray().OrderBy(c =>
            {
                double dLat = double.Parse(Str(c, "latitude"), CultureInfo.InvariantCulture) - lat;
                double dLon = Math.Abs(double.Parse(Str(c, "longitude"), CultureInfo.InvariantCulture) - lon);
                dLon = Math.Min(dLon, 360 - dLon) * Math.Cos(lat * Math.PI / 180);
                return dLat * dLat + dLon * dLon;
            }).First();
        }

        // ---------- users ----------

        private sealed class User
        {
            public int Id;
            public string PlayerId, ReferCode, FacebookId = "", DeviceId = "", RegisterType = "", UserName = "", Email = "", Photo = "";
            public string CountryId = "0", CountryName = "", CountryFlag = "", DeviceType = "", DeviceToken = "", Latitude = "", Longitude = "";
            public string CreateDate, Msg = "";
            public List<string> FbFriends = new List<string>();
            public HashSet<int> Buddies = new HashSet<int>();
            public int Gold, Earning, Played, Won, Win2, Win4;
            public bool Referred, Edited;
            public DateTime? LastVideoBonus;
        }

        private User NeedUser(Form f, string key)
        {
            string v = f.Need(key);
            User u = users.FirstOrDefault(x => x.Id.ToString(CultureInfo.InvariantCulture) == v);
            if (u == null) throw new Refusal("Unknown user " + v);
            return u;
        }

        private string Level(User u) { return (1 + u.Won / Math.Max(1, Rule("winsPerLevel"))).ToString(CultureInfo.InvariantCulture); }

        private string League(User u)
        {
            string name = "";
            foreach (JsonElement l in rules.GetProperty("leagues").EnumerateArray())
                if (u.Earning >= int.Parse(Str(l, "minEarning"), CultureInfo.InvariantCulture)) name = Str(l, "name");
            return name;
        }

        private static string WinRate(User u) { return (u.Played == 0 ? 0 : (int)Math.Round(100.0 * u.Won / u.Played)) + "%"; }

        private static string S(int n) { return n.ToString(CultureInfo.InvariantCulture); }

        /// <summary>ModelSocialProfile.FbUserProfile.</summary>
        private Dictionary<string, object> Profile(User u)
        {
            return new Dictionary<string, object>
            {
                ["facebookid"] = u.FacebookId, ["userId"] = S(u.Id), ["countryId"] = u.CountryId, ["countryName"] = u.CountryName,
                ["countryFlag"] = u.CountryFlag, ["userName"] = u.UserName, ["registerType"] = u.RegisterType, ["emailId"] = u.Email,
                ["photo"] = u.Photo, ["deviceId"] = u.DeviceId, ["deviceType"] = u.DeviceType, ["isActive"] = "true", ["status"] = "true",
                ["msg"] = u.Msg, ["createDate"] = u.CreateDate, ["devicetoken"] = u.DeviceToken, ["level"] = Level(u),
                ["totalEarning"] = S(u.Earning), ["currentGold"] = S(u.Gold), ["playerId"] = u.PlayerId, ["refferCode"] = u.ReferCode,
                ["league"] = League(u), ["gamesWon"] = S(u.Won), ["winRate"] = WinRate(u), ["player2Win"] = S(u.Win2),
                ["player4Win"] = S(u.Win4), ["latitude"] = u.Latitude, ["longitude"] = u.Longitude,
                ["fbFriends"] = string.Join(",", u.FbFriends), ["isReffered"] = u.Referred ? "true" : "false", ["gamePlayed"] = S(u.Played),
            };
        }

        /// <summary>ModelJson.GetUserTotalGoldData (gold and totalGold are both the balance).</summary>
        private Dictionary<string, object> Totals(User u)
        {
            return new Dictionary<string, object>
            {
                ["userId"] = S(u.Id), ["gold"] = S(u.Gold), ["totalGold"] = S(u.Gold), ["level"] = Level(u), ["totalEarning"] = S(u.Earning),
                ["league"] = League(u), ["gamesWon"] = S(u.Won), ["gamePlayed"] = S(u.Played), ["player4Win"] = S(u.Win4),
                ["player2Win"] = S(u.Win2), ["winRate"] = WinRate(u), ["playerId"] = u.PlayerId,
            };
        }

        /// <summary>ModelJson.PlayerDetailsGamePlay of `other` as seen by `viewer`.</summary>
        private Dictionary<string, object> Details(User viewer, User other)
        {
            bool buddies = viewer.Buddies.Contains(other.Id);
            return new Dictionary<string, object>
            {
                ["player2Win"] = S(other.Win2), ["winRate"] = WinRate(other), ["countryName"] = other.CountryName, ["countryFlag"] = other.CountryFlag,
                ["isCanBuddy"] = !buddies && viewer != other ? "true" : "false", ["isDirectBuddy"] = buddies ? "true" : "false",
                ["userName"] = other.UserName, ["level"] = Level(other), ["totalEarning"] = S(other.Earning), ["gold"] = S(other.Gold),
                ["playerId"] = other.PlayerId, ["league"] = League(other), ["gamesWon"] = S(other.Won), ["player4Win"] = S(other.Win4),
            };
        }

        /// <summary>ModelJson.FreindListResponseData / BuddyListResponseData.</summary>
        private static Dictionary<string, object> Friend(User u)
        {
            return new Dictionary<string, object> { ["userId"] = S(u.Id), ["facebookId"] = u.FacebookId, ["name"] = u.UserName, ["pic"] = u.Photo };
        }

        private void Push(User to, string key, Dictionary<string, object> payload)
        {
            List<string> list;
            if (!pushes.TryGetValue(to.Id, out list)) pushes[to.Id] = list = new List<string>();
            list.Add(Json(new Dictionary<string, object> { [key] = payload }));
        }

        // ---------- endpoints ----------

        private string ManageUser(Form f)
        {
            string type = f.Need("registerType");
            User u;
            if (type == "Facebook") { string fb = f.Need("facebookid"); u = users.FirstOrDefault(x => x.FacebookId == fb); }
            else if (type == "Guest") { string dev = f.Need("deviceId"); u = users.FirstOrDefault(x => x.RegisterType == "Guest" && x.DeviceId == dev); }
            else throw new Refusal("Unknown registerType " + type);

            bool isNew = u == null;
            if (isNew)
            {
                int id = users.Count + 1;
                u = new User
                {
                    Id = id, PlayerId = S(100000 + id), RegisterType = type, Gold = Rule("startingGold"),
                    CreateDate = DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
                    FacebookId = f.Get("facebookid"), Photo = ImageUrl(Str(avatars[0], "imageUrl")),
                };
                u.ReferCode = "R" + u.PlayerId;
                u.UserName = type == "Guest" ? "Guest" + u.PlayerId : "Player" + u.PlayerId;
                users.Add(u);
            }
            // Fields sent replace the stored ones; empty fields and the client defaults (userName "Guest",
            // countryId "0") leave them as they are, and so do name and photo once update-user-detail set them.
            string name = f.Get("userName");
            if (name.Length > 0 && name != "Guest" && !u.Edited) u.UserName = name;
            if (f.Get("photo").Length > 0 && !u.Edited) u.Photo = f.Get("photo");
            if (f.Get("emailId").Length > 0) u.Email = f.Get("emailId");
            if (f.Get("deviceId").Length > 0) u.DeviceId = f.Get("deviceId");
            if (f.Get("deviceType").Length > 0) u.DeviceType = f.Get("deviceType");
            if (f.Get("devicetoken").Length > 0) u.DeviceToken = f.Get("devicetoken");
            string friends = f.Get("fbFriends").Trim('[', ']');
            if (friends.Length > 0)
                u.FbFriends = friends.Split(',').Select(s => s.Trim().Trim('"').Trim()).Where(s => s.Length > 0).Distinct().ToList();
            double lat, lon;
            bool located = double.TryParse(f.Get("latitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out lat)
                & double.TryParse(f.Get("longitude"), NumberStyles.Float, CultureInfo.InvariantCulture, out lon);
            if (located) { u.Latitude = f.Get("latitude"); u.Longitude = f.Get("longitude"); }
            string countryId = f.Get("countryId");
            JsonElement country = default(JsonElement);
            if (countryId.Length > 0 && countryId != "0") country = FindCountry(countryId);
            else if (located && (isNew || u.CountryId == "0")) country = NearestCountry(lat, lon);
            if (country.ValueKind == JsonValueKind.Object)
            {
                u.CountryId = Str(country, "countryId"); u.CountryName = Str(country, "countryName"); u.CountryFlag = ImageUrl(Str(country, "countryFlag"));
            }
            u.Msg = isNew ? "Registered" : "Updated";
            return Ok(isNew ? "User registered" : "User updated", new[] { Profile(u) });
        }

        private string UserDetail(Form f)
        {
            User u = NeedUser(f, "userId");
            return Ok("User details", new[] { Profile(u) });
        }

        private string Countries(Form f)
        {
            return Ok("Countries", countries.EnumerateArray().Select(c =>
            {
                Dictionary<string, object> r = Row(c, "countryId", "countryName", "countryFlag");
                r["countryFlag"] = ImageUrl((string)r["countryFlag"]);
                return r;
            }).ToArray());
        }

        private string Avatars(Form f)
        {
            NeedUser(f, "userId");
            return Ok("Avatars", avatars.EnumerateArray().Select(a => new Dictionary<string, object> { ["imageUrl"] = ImageUrl(Str(a, "imageUrl")) }).ToArray());
        }

        private static readonly string[] PlanKeys = { "planId", "planName", "planFor", "planPrice", "extra", "coins", "hammer", "storeKey", "spAction",
            "isActive", "msg", "status", "planType", "userId", "name", "playerId", "paymentKey", "purchaseDate", "paymenttype", "platform" };

        private string Plans(Form f)
        {
            return Ok("Gold plans", plans.EnumerateArray().Where(p => Str(p, "isActive") != "false").Select(p => Row(p, PlanKeys)).ToArray());
        }

        private string BetList(Form f)
        {
            return Ok("Bet amounts", bets.EnumerateArray().Select(b => new Dictionary<string, object> { ["betAmt"] = b.ValueKind == JsonValueKind.String ? b.GetString() : b.GetRawText() }).ToArray());
        }

        /// <summary>Each league row starts at startTime (HH:mm) and again every intervalMinutes; waitMinute counts down to the next start.</summary>
        private string LeaguePlayers(Form f)
        {
            DateTime now = DateTime.Now;
            return Ok("League players", leagues.EnumerateArray().Select(l =>
            {
                TimeSpan first = TimeSpan.ParseExact(Str(l, "startTime"), @"hh\:mm", CultureInfo.InvariantCulture);
                int interval = Str(l, "intervalMinutes").Length > 0 ? int.Parse(Str(l, "intervalMinutes"), CultureInfo.InvariantCulture) : 1440;
                DateTime start = now.Date + first;
                if (start <= now) start = start.AddMinutes(Math.Ceiling((now - start).TotalMinutes / interval + 1e-9) * interval);
                Dictionary<string, object> r = Row(l, "userId", "userName", "photo", "countryName", "countryFlag", "roomName", "goldPrize");
                r["photo"] = ImageUrl((string)r["photo"]);
                r["countryFlag"] = ImageUrl((string)r["countryFlag"]);
                r["currentDate"] = now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                r["leagueDate"] = start.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture);
                r["waitMinute"] = (short)Math.Min(short.MaxValue, Math.Ceiling((start - now).TotalMinutes));
                return r;
            }).ToArray());
        }

        private string Page(string key)
        {
            JsonElement p = pages.GetProperty(key);
            return Ok(Str(p, "title"), Row(p, "title", "content"));
        }

        private string UpdateUserDetail(Form f)
        {
            User u = NeedUser(f, "UserId");
            string name = f.Need("UserName");
            if (name.Length > 15) throw new Refusal("User name can have at most 15 characters");
            u.UserName = name;
            u.Edited = true;
            if (f.Get("Photo").Length > 0) u.Photo = f.Get("Photo");
            return Ok("Profile updated", new[] { new Dictionary<string, object> { ["userName"] = u.UserName, ["photo"] = u.Photo } });
        }

        private string UpdateCountry(Form f)
        {
            User u = NeedUser(f, "UserId");
            JsonElement c = FindCountry(f.Need("CountryID"));
            u.CountryId = Str(c, "countryId"); u.CountryName = Str(c, "countryName"); u.CountryFlag = ImageUrl(Str(c, "countryFlag"));
            return Ok("Country updated", new[] { new Dictionary<string, object> { ["countryId"] = u.CountryId, ["countryName"] = u.CountryName, ["countryFlag"] = u.CountryFlag } });
        }

        /// <summary>Takes the bet and counts the game; a second call for the same user and room does not charge again.</summary>
        private string BetDeduct(Form f)
        {
            User u = NeedUser(f, "userId");
            int bet = f.NeedInt("bet");
            string room = f.Need("gameRoom");
            Dictionary<int, bool> game;
            if (!roomGames.TryGetValue(room, out game)) roomGames[room] = game = new Dictionary<int, bool>();
            if (game.ContainsKey(u.Id)) return Ok("Bet already placed for this game", Totals(u));
            if (u.Gold < bet) throw new Refusal("Not enough gold: the bet is " + bet + " and you have " + u.Gold + ". Please buy gold");
            u.Gold -= bet;
            u.Played++;
            game[u.Id] = false;
            return Ok("Bet of " + bet + " gold placed", Totals(u));
        }

        /// <summary>Adds winningBet and counts the win: a four-player win when the room had more than two players
        /// (by bets placed) or is a four-player/team-up lobby, else a two-player win. One win per user and room.</summary>
        private string Winner(Form f)
        {
            User u = NeedUser(f, "userId");
            int win = f.NeedInt("winningBet");
            string room = f.Need("gameRoom");
            string lobby = f.Get("gameLobby");
            Dictionary<int, bool> game;
            if (!roomGames.TryGetValue(room, out game)) roomGames[room] = game = new Dictionary<int, bool>();
            bool won;
            if (game.TryGetValue(u.Id, out won) && won) throw new Refusal("The win in room " + room + " is already recorded");
            game[u.Id] = true;
            u.Gold += win;
            u.Earning += win;
            u.Won++;
            if (game.Count > 2 || lobby == "four_player" || lobby == "team_up") u.Win4++; else u.Win2++;
            return Ok("Winning amount of " + win + " gold added", Totals(u));
        }

        private string VideoBonusGold(Form f)
        {
            return Ok("Video bonus", new Dictionary<string, object> { ["bonusGold"] = S(Rule("videoBonusGold")) });
        }

        private string RedeemVideoBonus(Form f)
        {
            User u = NeedUser(f, "userId");
            if (f.Need("spAction") != "VideoWatchedSuccessfully") throw new Refusal("The video was not watched");
            DateTime now = DateTime.Now;
            TimeSpan cooldown = TimeSpan.FromMinutes(Rule("videoBonusCooldownMinutes"));
            if (u.LastVideoBonus.HasValue && now < u.LastVideoBonus.Value + cooldown)
                throw new Refusal("Next video bonus on " + (u.LastVideoBonus.Value + cooldown).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture));
            int bonus = Rule("videoBonusGold");
            u.Gold += bonus;
            u.LastVideoBonus = now;
            return Ok("Video bonus redeemed", new Dictionary<string, object>
            {
                ["userId"] = S(u.Id), ["bonusGold"] = S(bonus), ["totalGold"] = S(u.Gold),
                ["lastRedeemed"] = now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["currentDate"] = now.ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
                ["upComingRedeemOn"] = (now + cooldown).ToString("yyyy/MM/dd HH:mm:ss", CultureInfo.InvariantCulture),
            });
        }

        /// <summary>Registered users among the caller's fbFriends, or who list the caller among theirs.</summary>
        private string FacebookFriends(Form f)
        {
            User u = NeedUser(f, "userId");
            List<User> found = users.Where(x => x != u && x.FacebookId.Length > 0
                && (u.FbFriends.Contains(x.FacebookId) || (u.FacebookId.Length > 0 && x.FbFriends.Contains(u.FacebookId)))).ToList();
            return OkWithSuccessFlag(found.Count + " friends playing", found.Select(Friend).ToList());
        }

        private string BuddyList(Form f)
        {
            User u = NeedUser(f, "userId");
            List<User> found = users.Where(x => u.Buddies.Contains(x.Id)).ToList();
            return OkWithSuccessFlag(found.Count + " buddies", found.Select(Friend).ToList());
        }

        private string BuddyDetail(Form f)
        {
            User u = NeedUser(f, "UserID");
            User other = NeedUser(f, "BuddyID");
            return Ok("Player details", Details(u, other));
        }

        private string AddBuddy(Form f)
        {
            User u = NeedUser(f, "UserID");
            User other = NeedUser(f, "BuddyID");
            if (u == other) throw new Refusal("You cannot add yourself as a buddy");
            if (u.Buddies.Contains(other.Id)) throw new Refusal(other.UserName + " is already your buddy");
            u.Buddies.Add(other.Id);
            other.Buddies.Add(u.Id);
            return Ok(other.UserName + " added as buddy", Details(u, other));
        }

        private string RemoveBuddy(Form f)
        {
            User u = NeedUser(f, "UserID");
            User other = NeedUser(f, "BuddyID");
            if (!u.Buddies.Contains(other.Id)) throw new Refusal(other.UserName + " is not your buddy");
            u.Buddies.Remove(other.Id);
            other.Buddies.Remove(u.Id);
            return Ok(other.UserName + " removed from buddies", Details(u, other));
        }

        /// <summary>Queues a "challengefriend" push (ModelJson.ChallengeFreindNotificationResponseData) for the friend.</summary>
        private string ChallengeFriend(Form f)
        {
            User friend = NeedUser(f, "UserId");
            User from = NeedUser(f, "FromUserId");
            string table = f.Need("TableCode");
            int bet = f.NeedInt("BetAmt");
            if (friend == from) throw new Refusal("You cannot challenge yourself");
            if (from.Gold < bet) throw new Refusal("Not enough gold for a bet of " + bet);
            Push(friend, "challengefriend", new Dictionary<string, object> { ["TableCode"] = table, ["BetAmt"] = S(bet), ["UserName"] = from.UserName, ["Pic"] = from.Photo });
            return OkWithSuccessFlag("Challenge sent to " + friend.UserName, null);
        }

        private sealed class TeamCode
        {
            public string Code, Lobby, Variation, RoomName;
            public int Bet, CreatorId, JoinerId;
        }

        private static Dictionary<string, object> TeamData(TeamCode t, User u)
        {
            return new Dictionary<string, object>
            {
                ["lobby"] = t.Lobby, ["gameVariation"] = t.Variation, ["bet"] = S(t.Bet), ["userId"] = S(u.Id), ["shareCode"] = t.Code,
                ["roomName"] = t.RoomName, ["isUsed"] = t.JoinerId != 0 ? "1" : "0",
            };
        }

        /// <summary>playerAction "play" (what PopupVariationTeamUp sends) or "create" makes a share code; "join" looks one up
        /// for the creator's partner (one partner a code).</summary>
        private string TeamUpRoom(Form f)
        {
            User u = NeedUser(f, "userId");
            string action = f.Need("playerAction");
            TeamCode t;
            if (action == "play" || action == "create")
            {
                int bet = f.NeedInt("bet");
                if (u.Gold < bet) throw new Refusal("Not enough gold for a bet of " + bet);
                string code;
                do code = S(random.Next(100000, 1000000)); while (teamCodes.ContainsKey(code));
                t = new TeamCode { Code = code, Lobby = f.Need("lobby"), Variation = f.Need("gameVariation"), Bet = bet, CreatorId = u.Id, RoomName = "TeamUp_" + code };
                teamCodes[code] = t;
                lastTeamOfUser[u.Id] = t;
                return Ok("Share code " + code + " created", TeamData(t, u));
            }
            if (action != "join") throw new Refusal("Unknown playerAction " + action);
            string share = f.Need("shareCode");
            if (!teamCodes.TryGetValue(share, out t)) throw new Refusal("Invalid code " + share);
            if (t.CreatorId == u.Id) throw new Refusal("You created this code: share it with your partner");
            if (t.JoinerId != 0 && t.JoinerId != u.Id) throw new Refusal("Code " + share + " has already been used");
            if (u.Gold < t.Bet) throw new Refusal("Not enough gold: this table's bet is " + t.Bet);
            t.JoinerId = u.Id;
            lastTeamOfUser[u.Id] = t;
            return Ok("Joined code " + share, TeamData(t, u));
        }

        /// <summary>status "1" while every player known in the room (those who checked presence there, and the caller's
        /// share-code partner, counted from the caller's first check) was heard from within PresenceTimeout; "0" once one is gone.</summary>
        private string TeamUpPresence(Form f)
        {
            User u = NeedUser(f, "userid");
            string room = f.Need("roomno");
            DateTime now = DateTime.Now;
            Dictionary<int, DateTime> seen;
            if (!presence.TryGetValue(room, out seen)) presence[room] = seen = new Dictionary<int, DateTime>();
            seen[u.Id] = now;
            TeamCode t;
            if (lastTeamOfUser.TryGetValue(u.Id, out t))
            {
                if (!seen.ContainsKey(t.CreatorId)) seen[t.CreatorId] = now;
                if (t.JoinerId != 0 && !seen.ContainsKey(t.JoinerId)) seen[t.JoinerId] = now;
            }
            List<User> gone = users.Where(x => seen.ContainsKey(x.Id) && now - seen[x.Id] > PresenceTimeout).ToList();
            return Ok("Presence", new Dictionary<string, object>
            {
                ["status"] = gone.Count == 0 ? "1" : "0",
                ["msg"] = gone.Count == 0 ? "All players are present" : string.Join(", ", gone.Select(x => x.UserName)) + " left the room",
            });
        }

        private string Withdraw(Form f)
        {
            User u = NeedUser(f, "userId");
            int gold = f.NeedInt("gold");
            string method = f.Need("paymentMethod");
            if (gold == 0) throw new Refusal("Enter the gold to withdraw");
            if (gold > u.Gold) throw new Refusal("You have only " + u.Gold + " gold");
            u.Gold -= gold;
            withdrawals.Add(u.Id + ":" + gold + ":" + method + ":" + f.Get("msg"));
            return Ok("Withdrawal request of " + gold + " gold received", new Dictionary<string, object> { ["userId"] = S(u.Id), ["gold"] = S(u.Gold), ["msg"] = f.Get("msg") });
        }

        /// <summary>Both the user and the code's owner get referralBonusGold; the owner gets a "datareferral" push.</summary>
        private string RedeemReferCode(Form f)
        {
            User u = NeedUser(f, "userId");
            string code = f.Need("refferCode");
            User owner = users.FirstOrDefault(x => string.Equals(x.ReferCode, code, StringComparison.OrdinalIgnoreCase));
            if (owner == null) throw new Refusal("Invalid refer code " + code);
            if (owner == u) throw new Refusal("You cannot redeem your own refer code");
            if (u.Referred) throw new Refusal("You have already redeemed a refer code");
            int bonus = Rule("referralBonusGold");
            u.Referred = true;
            u.Gold += bonus;
            owner.Gold += bonus;
            Push(owner, "datareferral", new Dictionary<string, object> { ["EarnGold"] = S(bonus), ["UserName"] = u.UserName, ["deviceToken"] = owner.DeviceToken, ["gold"] = S(owner.Gold) });
            return Ok("Refer code redeemed: " + bonus + " gold added", new Dictionary<string, object> { ["gold"] = S(u.Gold), ["userId"] = S(u.Id) });
        }

        /// <summary>Accepts only a receipt made by IssueReceipt, once; the store stand-in answers unpaid, so the game's own
        /// receipts are refused.</summary>
        private string PlanPurchase(Form f)
        {
            User u = NeedUser(f, "userId");
            string planId = f.Need("planId");
            JsonElement plan = plans.EnumerateArray().FirstOrDefault(p => Str(p, "planId") == planId);
            if (plan.ValueKind != JsonValueKind.Object) throw new Refusal("Unknown plan " + planId);
            string receipt = f.Need("receipt");
            if (!receipt.StartsWith("standin-receipt-" + S(u.Id) + "-" + planId + "-", StringComparison.Ordinal) || !issuedReceipts.Remove(receipt))
                throw new Refusal("Payment not verified: the receipt is not valid");
            int coins = int.Parse(Str(plan, "coins"), CultureInfo.InvariantCulture);
            int extra = Str(plan, "extra").Length > 0 ? int.Parse(Str(plan, "extra"), CultureInfo.InvariantCulture) : 0;
            u.Gold += coins + extra;
            return Ok("Purchased " + Str(plan, "planName") + ": " + (coins + extra) + " gold added", new Dictionary<string, object> { ["gold"] = S(u.Gold), ["userId"] = S(u.Id) });
        }

        private string PushOutbox(Form f)
        {
            User u = NeedUser(f, "userId");
            List<string> list;
            if (pushes.TryGetValue(u.Id, out list)) pushes.Remove(u.Id); else list = new List<string>();
            return Ok(list.Count + " pushes", list.Select(s => JsonDocument.Parse(s).RootElement.Clone()).ToArray());
        }
    }
}
