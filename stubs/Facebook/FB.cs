// Stand-in for the Facebook SDK for Unity (a sign-in service, not rebuilt here): it signs in the
// user that the setting GAME_FB_USER names ("id|first name|last name|email", friend ids in
// GAME_FB_FRIENDS, comma-separated) and cancels the sign-in when none is set.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.Json;

namespace Facebook.Unity
{
    public delegate void InitDelegate();

    public delegate void HideUnityDelegate(bool isUnityShown);

    public delegate void FacebookDelegate<T>(T result) where T : IResult;

    public enum HttpMethod { GET, POST, DELETE }

    public interface IResult
    {
        string Error { get; }
        string RawResult { get; }
        IDictionary<string, object> ResultDictionary { get; }
    }

    public interface ILoginResult : IResult
    {
        AccessToken AccessToken { get; }
    }

    public interface IGraphResult : IResult
    {
    }

    class Result : ILoginResult, IGraphResult
    {
        public string Error { get; set; }
        public string RawResult { get; set; }
        public IDictionary<string, object> ResultDictionary { get; set; }
        public AccessToken AccessToken { get; set; }
    }

    public class AccessToken
    {
        public static AccessToken CurrentAccessToken { get; internal set; }

        public string UserId { get; internal set; }

        public IEnumerable<string> Permissions { get; internal set; }
    }

    public static class FB
    {
        public static bool IsInitialized { get; private set; }

        public static bool IsLoggedIn { get { return AccessToken.CurrentAccessToken != null; } }

        static string[] User()
        {
            string s = Environment.GetEnvironmentVariable("GAME_FB_USER");
            return string.IsNullOrWhiteSpace(s) ? null : s.Split('|');
        }

        /// <summary>
        /// Initialization finishes at once, and onHideUnity and authResponse are ignored; the SDK
        /// initializes asynchronously and calls onInitComplete once it is ready.
        /// </summary>
        public static void Init(InitDelegate onInitComplete, HideUnityDelegate onHideUnity, string authResponse)
        {
            IsInitialized = true;
            onInitComplete?.Invoke();
        }

        /// <summary>
        /// Does nothing here, whereas the SDK logs an app activation event.
        /// </summary>
        public static void ActivateApp() { }

        public static void LogInWithReadPermissions(IEnumerable<string> permissions, FacebookDelegate<ILoginResult> callback)
        {
            string[] user = User();
            if (user == null)
            {
                AccessToken.CurrentAccessToken = null;
                callback?.Invoke(new Result { RawResult = "{\"cancelled\":true}" });
                return;
            }
            AccessToken.CurrentAccessToken = new AccessToken { UserId = user[0], Permissions = permissions.ToList() };
            callback?.Invoke(new Result { AccessToken = AccessToken.CurrentAccessToken, RawResult = "{}" });
        }

        public static void LogOut() { AccessToken.CurrentAccessToken = null; }

        /// <summary>
        /// The method and formData are ignored and nothing is sent, and any query not starting with
        /// /me/friends gets back the user's id, names and email whatever it asks for; the SDK sends
        /// the request to the Graph API.
        /// </summary>
        public static void API(string query, HttpMethod method, FacebookDelegate<IGraphResult> callback, IDictionary<string, string> formData = null)
        {
            string[] user = User();
            if (!IsLoggedIn || user == null)
            {
                callback?.Invoke(new Result { Error = "An active access token must be used to query information about the current user." });
                return;
            }
            Dictionary<string, object> reply = new Dictionary<string, object>();
            if (query.StartsWith("/me/friends"))
            {
                string friends = Environment.GetEnvironmentVariable("GAME_FB_FRIENDS") ?? "";
                reply["data"] = friends.Split(',', StringSplitOptions.RemoveEmptyEntries)
                    .Select(id => new Dictionary<string, object> { { "id", id.Trim() }, { "name", "" } }).ToList();
            }
            else
            {
                reply["id"] = user[0];
                reply["first_name"] = user.Length > 1 ? user[1] : "";
                reply["last_name"] = user.Length > 2 ? user[2] : "";
                if (user.Length > 3 && user[3] != "") reply["email"] = user[3];
            }
            callback?.Invoke(new Result { RawResult = JsonSerializer.Serialize(reply), ResultDictionary = reply });
        }
    }

    public static class Utilities
    {
        public static T GetValueOrDefault<T>(IDictionary<string, object> dictionary, string key, bool logWarning = true)
        {
            return dictionary != null && dictionary.TryGetValue(key, out object value) && value is T t ? t : default(T);
        }
    }
}

namespace Facebook.MiniJSON
{
    /// <summary>Facebook's JSON helper, serializing through System.Text.Json.</summary>
    public static class Json
    {
        public static string Serialize(object obj) { return JsonSerializer.Serialize(obj); }
    }
}
