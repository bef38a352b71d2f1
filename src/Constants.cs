/// <summary>
/// Holds game-wide values shared across scenes: scene names, game modes and types, byte event
/// codes, key strings and the server endpoint URLs. The static non-const fields carry the current
/// mode, bet, winnings, user type and game type from one scene to the next, and they return to
/// their initial values only when the app restarts. The consts are fixed when the code is compiled.
/// The URLs are built once, when the type is initialized, from BASE_URL, which comes from an
/// environment variable when that variable is set, so a change to the variable after startup has no
/// effect.
/// </summary>
public class Constants
{
    /// <summary>
    /// Starts equal to GameMode_Classic; it is written as a literal, so changing that constant does
    /// not change this default.
    /// </summary>
    public static string GameMode = "Classic";

    /// <summary>
    /// Bet and winning amounts persist across scene loads but are not saved, so an app restart sets
    /// both back to 0.
    /// </summary>
    public static int UserBetAmount = 0;

    public static int UserWinningAmount = 0;

    public static string User_Type;

    public static bool Offline = false;

    public const string Scene_SplashScene = "Splash";

    public const string Scene_LoginScene = "Login";

    public const string Scene_MenuScene = "Menu";

    public const string Scene_PrivateCreateRoomScene = "PrivateTableCreated";

    public const string Scene_GamePlayScene = "GamePlay";

    public const string Scene_TeamUpCreateRoomScene = "PrivateTableCreated_TeamUp";

    public const string GameMode_Classic = "Classic";

    public const string GameMode_Master = "Master";

    public const string GameMode_Quick = "Quick";

    public const string FbLogin = "Facebook";

    public const string GuestLogin = "Guest";

    public static bool IsTeamUpEnabled = false;

    /// <summary>
    /// Paired with IncrementBetAmount: starting from 0 in steps of 100 gives the values 0, 100, 200
    /// and so on.
    /// </summary>
    public const int MinimumBetAmount = 0;

    public const int IncrementBetAmount = 100;

    /// <summary>
    /// These defaults repeat the values of GAMETYPE_1_ON_1 and GamePlay_Local as literals, so they
    /// must be kept in step with those constants by hand.
    /// </summary>
    public static string GameType = "one_on_one";

    public static string GamePlay = "GamePlay_Local";

    public const string GAMETYPE_1_ON_1 = "one_on_one";

    public const string GAMETYPE_TEAM_UP = "team_up";

    public const string GAMETYPE_4_PLAYER = "four_player";

    public const string GAMETYPE_PRIVATE_TABLE = "private_table";

    public const string GamePlay_Local = "GamePlay_Local";

    public const string GamePlay_MultiPlayer = "GamePlay_MultiPlayer";

    /// <summary>
    /// Event codes run from 1 to 22 with no repeats; a new event needs an unused byte, and every
    /// peer must use the same numbering.
    /// </summary>
    public const byte SendDiceNo_Event = 1;

    public const byte AssignPlayerPinMove_Event = 2;

    public const byte PinMoveDone = 3;

    public const byte AssignNextTurn_Event = 4;

    public const byte StartGamePrivateTable_Event = 5;

    public const byte SendMessage_Event = 6;

    public const byte SendChatTextMessage_Event = 7;

    public const byte SendEmojiMessage_Event = 8;

    public const byte SendWinUserData_Event = 9;

    public const byte StartGameTeamUp_Event = 10;

    public const byte BackGameTeamUp_Event = 11;

    public const byte LeaveGameTeamUp_Event = 12;

    public const byte SendDataToConnectedPlayer = 13;

    public const byte SendPlayerGameData = 14;

    public const byte SendPlayerLeftRoom = 15;

    public const byte SendBuddyRequest = 16;

    public const byte SendBuddyRequestResponseDenied = 17;

    public const byte SendBuddyRequestResponseAccepted = 18;

    public const byte SendGameFinishedEvent = 19;

    public const byte Lobby_Event = 20;

    public const byte SendDisconnectEvent = 21;

    public const byte SendConnectEvent = 22;

    /// <summary>
    /// Lowercase key names, kept separate from the uppercase keys below; renaming a value breaks
    /// lookups of data written under the old string.
    /// </summary>
    public const string KEY_USER_NAME = "username";

    public const string KEY_SENDERID = "senderid";

    public const string KEY_VALIDTOROLL = "validtoroll";

    public const string KEY_PIN_MOVE = "pinmove";

    public const string KEY_PIN_MOVE_DONE = "pinmovedone";

    public const string KEY_ASSIGN_PLAYER_MOVE = "assignplayermove";

    public const string KEY_DICENUMBER = "dicenumber";

    public const string KEY_DICE_ROLL = "diceroll";

    public const string KEY_SELECTEDPININDEX = "selectedpinindex";

    public const string KEY_MESSAGE = "message";

    public const string KEY_JSONDATA = "jsondata";

    public const string KEY_OTHERPLAYERID = "otherplayerid";

    public const string KEY_PLAYER_GAME_PROPERTIES = "playergameproperties";

    public const string KEY_PLAYER_WIN_PROPERTIES = "playerwinproperties";

    public const string KEY_MOVABLE_PIN = "movablepin";

    public const string KEY_TIME_DURATION = "timeduration";

    /// <summary>
    /// Uppercase storage keys; AddMobScript saves and reads gold under CURRENT_GOLD in PlayerPrefs,
    /// so changing a value leaves data saved under the old key unread.
    /// </summary>
    public const string USER_ID = "USER_ID";

    public const string FACEBOOK_ID = "FACEBOOK_ID";

    public const string COUNRTY_ID = "COUNRTY_ID";

    public const string COUNTRY_NAME = "COUNTRY_NAME";

    public const string COUNTRY_FLAG = "COUNTRY_FLAG";

    public const string USER_NAME = "USER_NAME";

    public const string REGISTER_TYPE = "REGISTER_TYPE";

    public const string EMAIL_ID = "EMAIL_ID";

    public const string PHOTO = "PHOTO";

    public const string DEVICE_ID = "DEVICE_ID";

    public const string DEVICE_TYPE = "DEVICE_TYPE";

    public const string IS_ACTIVE = "IS_ACTIVE";

    public const string STATUS = "STATUS";

    public const string MESSAGE = "MESSAGE";

    public const string CREATE_DATE = "CREATE_DATE";

    public const string DEVICE_TOKEN = "DEVICE_TOKEN";

    public const string LEVEL = "LEVEL";

    public const string SIGNATURE = "SIGNATURE";

    public const string TOTAL_EARNINGS = "TOTAL_EARNINGS";

    public const string CURRENT_GOLD = "CURRENT_GOLD";

    public const string PLAYER_ID = "PLAYER_ID";

    public const string LEAGUE = "LEAGUE";

    public const string REFFERCODE = "REFFERCODE";

    public const string GAMES_WON = "GAME_SWON";

    public const string GAME_PLAYED = "GAME_PLAYED";

    public const string WIN_RATE = "WIN_RATE";

    public const string PLAYER_2WIN = "PLAYER_2WIN";

    public const string PLAYER_4WIN = "PLAYER_4WIN";

    public const string TEAM_WIN = "TEAM_WIN";

    public const string WIN_STREAK = "WIN_STREAK";

    public const string TITAN_BADGE = "TITAN_BADGE";

    /// <summary>
    /// A string key whose text matches the name of the static UserWinningAmount field; it is a
    /// separate value from that field.
    /// </summary>
    public const string USER_WINNING_AMOUNT = "UserWinningAmount";

    public const string IS_REFERED = "IS_REFERED";

    /// <summary>
    /// Read once at type initialization. Every endpoint below is this base with a path appended and
    /// no separator added, so the base must end with "/"; for example, a base ending in "/api/"
    /// gives a countries URL ending in "/api/countries".
    /// </summary>
    public static readonly string BASE_URL = System.Environment.GetEnvironmentVariable("GAME_BASE_URL") ?? "http://203.0.113.10/api/";

    /// <summary>
    /// Static initializers run in textual order, so BASE_URL must stay above these fields; declared
    /// below them, it would still be null here and each URL would be just its path.
    /// </summary>
    public static readonly string COUNTRY_URL = Constants.BASE_URL + "countries";

    public static readonly string ABOUT_US_URL = Constants.BASE_URL + "aboutus";

    public static readonly string GAME_RULES_URL = Constants.BASE_URL + "game-rules";

    public static readonly string MANAGE_USER_USER = Constants.BASE_URL + "manage-user";

    public static readonly string USER_DETAILS_URL = Constants.BASE_URL + "user-detail";

    public static readonly string AVATAR_IMAGES_URL = Constants.BASE_URL + "avatar-imgs";

    public static readonly string UPDATE_USER_DETAILS_URL = Constants.BASE_URL + "update-user-detail";

    public static readonly string UPDATE_COUNTRY = Constants.BASE_URL + "update-country";

    public static readonly string GOLD_PURCHASE_LIST = Constants.BASE_URL + "get-plan";

    public static readonly string REEDEM_VIDEO_BONUS = Constants.BASE_URL + "redeem-video-bonus";

    public static readonly string GAME_BET_DETECT = Constants.BASE_URL + "game-bet-deduct";

    public static readonly string GAME_WINNER = Constants.BASE_URL + "game-winner";

    /// <summary>
    /// Independent of BASE_URL and set by its own environment variable; the value ends in "?", so
    /// query parameters are appended straight after it.
    /// </summary>
    public static readonly string SEND_REQUEST_FOR_GOLD_PURCHASE = System.Environment.GetEnvironmentVariable("GAME_PAYMENT_URL") ?? "http://203.0.113.11:83/payment/Payment?";

    public static readonly string SEND_REQUEST_FOR_FBFREINDLIST = Constants.BASE_URL + "facebook-friend-list";

    public static readonly string SEND_REQUEST_FOR_ChallengeFreind = Constants.BASE_URL + "challange-friend";

    public static readonly string LEAGUE_PLAYERS_LIST = Constants.BASE_URL + "league-players";

    public static readonly string Send_BuddyRequest_Checker_Data = Constants.BASE_URL + "get-buddy-detail";

    public static readonly string Send_BuddyRequest_Accepted_Data = Constants.BASE_URL + "add-buddy";

    public static readonly string SEND_REQUEST_FOR_BUDDYLIST = Constants.BASE_URL + "buddy-list";

    public static readonly string SEND_REQUEST_FOR_REMOVEBUDDY = Constants.BASE_URL + "remove-buddy";

    public static readonly string GOLD_WITHDRAW_REQUEST = Constants.BASE_URL + "gold-withdrawal-request";

    public static readonly string BET_LIST = Constants.BASE_URL + "bet-list";

    public static readonly string CLAIM_REQUEST = Constants.BASE_URL + "redeem-refer-code";

    public static readonly string PLAN_PURCHASE = Constants.BASE_URL + "plan-purchase";

    public static readonly string VIDEO_BONUS_GOLD = Constants.BASE_URL + "video-bonus-gold";

    public static readonly string TEAM_UP_ROOM = Constants.BASE_URL + "team-up-room";

    public static readonly string TEAM_UP_PRESENCE = Constants.BASE_URL + "team-up-presense";

    /// <summary>
    /// A lowercase key name that stands apart from the uppercase DEVICE_TOKEN key above; the two
    /// are different strings.
    /// </summary>
    public const string KEY_DIVICE_TOKEN = "divice_token";
}
