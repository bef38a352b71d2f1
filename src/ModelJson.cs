/*
 * Holds the data shapes that server replies and game state are parsed into, or written from, with
 * Unity's JsonUtility. Each nested class mirrors one JSON object. Most outer reply types carry
 * success, message and a data member, which is a single object, an array or a List of the matching
 * *Data class. JsonUtility matches JSON keys to public field names exactly and case-sensitively,
 * so a renamed field is left at its default instead of causing an error. The enclosing
 * MonoBehaviour adds no members of its own; it only scopes the nested types.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class ModelJson : MonoBehaviour
{

  #region Class And Interfaces

  /// <summary>
  /// [Serializable] is what lets JsonUtility fill nested objects, and the elements of arrays and
  /// Lists, of this type; without it those members are not serialised and stay null.
  /// </summary>
  [Serializable]
  public class ProfilePic
  {
    public string success;
    public string message;
    public ProfilePicData[] data;
  }

  [Serializable]
  public class ProfilePicData
  {
    public string imageUrl;
  }

  [Serializable]
  public class Country
  {
    public string success;
    public string message;
    public CountryData[] data;
  }

  [Serializable]
  public class CountryData
  {
    public string countryId;
    public string countryName;
    public string countryFlag;
  }

  [Serializable]
  public class UpdateProfilePicName
  {
    public string success;
    public string message;
    public UpdateProfilePicNameData[] data;

  }

  [Serializable]
  public class UpdateProfilePicNameData
  {
    public string userName;
    public string photo;
  }

  /// <summary>
  /// Every field, including prices, coin counts and dates, is a string, so callers must convert
  /// values themselves before doing arithmetic or comparisons.
  /// </summary>
  [Serializable]
  public class GoldInAppPurchase
  {
    public string success;
    public string message;
    public GoldInAppPurchaseData[] data;

  }

  [Serializable]
  public class GoldInAppPurchaseData
  {
    public string planId;
    public string planName;
    public string planFor;
    public string planPrice;
    public string extra;
    public string coins;
    public string hammer;
    public string storeKey;
    public string spAction;
    public string isActive;
    public string msg;
    public string status;
    public string planType;
    public string userId;
    public string name;
    public string playerId;
    public string paymentKey;
    public string purchaseDate;
    public string paymenttype;
    public string platform;
  }

  [Serializable]
  public class ReedemVideoBonus
  {
    public string success;
    public string message;
    public ReedemVideoBonusData data;

  }

  [Serializable]
  public class ReedemVideoBonusData
  {
    public string userId;
    public string bonusGold;
    public string totalGold;
    public string lastRedeemed;
    public string currentDate;
    public string upComingRedeemOn;

  }

  [Serializable]
  public class GetUserTotalGold
  {
    public string success;
    public string message;
    public GetUserTotalGoldData data;

  }

  [Serializable]
  public class GetUserTotalGoldData
  {
    public string userId;
    public string gold;
    public string totalGold;
    public string level;
    public string totalEarning;
    public string league;
    public string gamesWon;
    public string gamePlayed;
    public string player4Win;
    public string player2Win;
    public string winRate;
    public string playerId;
  }

  [Serializable]
  public class FreindListResponseData
  {
    public string userId;
    public string facebookId;
    public string name;
    public string pic;
  }

  /// <summary>
  /// Unlike most reply types here, success is declared as bool, and PopupFriendsActive tests it
  /// directly; data is a List rather than an array.
  /// </summary>
  [Serializable]
  public class FreindsList
  {
    public bool success;
    public string message;
    public List<FreindListResponseData> data;
  }

  [Serializable]
  public class BuddyListResponseData
  {
    public string userId;
    public string facebookId;
    public string name;
    public string pic;

  }

  [Serializable]
  public class BuddyList
  {
    public bool success;
    public string message;
    public List<BuddyListResponseData> data;
  }

  [Serializable]
  public class ChallengeFreind
  {
    public bool success;
    public string message;
  }

  /// <summary>
  /// Field names start with capitals, so they only match JSON keys spelled the same way, unlike the
  /// lower-case keys of the other replies.
  /// </summary>
  [Serializable]
  public class ChallengeFreindNotificationResponseData
  {
    public string TableCode;
    public string BetAmt;
    public string UserName;
    public string Pic;
  }

  [Serializable]
  public class GoldTransferResponse
  {
    public string Msg;
    public string UserName;
    public string DeviceToken;
    public string Gold;
    public string UserId;
    public string PlayerId;
  }
  [Serializable]
  public class LeaguePlayersList
  {
    public string success;
    public string message;
    public LeaguePlayersListData[] data;
  }

  [Serializable]
  public class LeaguePlayersListData
  {
    public string userId;
    public string userName;
    public string photo;
    public string countryName;
    public string countryFlag;
    public string currentDate;
    public string leagueDate;
    public string roomName;
    public string goldPrize;
    /// <summary>
    /// This is the only non-string field of this reply; its short type matches
    /// StartLeagueGame.WaitMinutes, which that class multiplies by 60 to get seconds.
    /// </summary>
    public short waitMinute;
  }

  /// <summary>
  /// Plain integer game-state records rather than server replies; they carry no success or message
  /// fields.
  /// </summary>
  [Serializable]
  public class PlayerPinProperties
  {
    public int PlayerId;
    public int PinIndex;
    public int CurrentBoardIndex;
  }

  [Serializable]
  public class PlayerWinProperties
  {
    public int PlayerWinCount;
    public int PlayerId;
  }
  /// <summary>
  /// Mixes flags and counters for one player; PinWinStatus serialises as a JSON array of true/false
  /// values.
  /// </summary>
  [Serializable]
  public class PlayerGameProperties
  {
    public int PlayerID;
    public bool OpponentPinBite;
    public bool IsContainerAlreadyWins;
    public int PlayerWinCount;
    public List<bool> PinWinStatus;
  }

  [Serializable]
  public class PlayerDetailsGamePlay
  {
    public string player2Win;
    public string winRate;
    public string countryName;
    public string countryFlag;
    public string isCanBuddy;
    public string isDirectBuddy;
    public string userName;
    public string level;
    public string totalEarning;
    public string gold;
    public string playerId;
    public string league;
    public string gamesWon;
    public string player4Win;
  }

  [Serializable]
  public class PlayerGamePlayerResult
  {
    public string success;
    public string message;
    public PlayerDetailsGamePlay data;
  }

  /// <summary>
  /// Uses the same PlayerDetailsGamePlay data type as PlayerGamePlayerResult.
  /// </summary>
  public class BuddyRemoveResult
  {
    public string success;
    public string message;
    public PlayerDetailsGamePlay data;
  }

  [Serializable]
  public class WithdrawalResponseModel
  {
    public string success;
    public string message;
    public WithdrawalResponseModelData data;
  }

  [Serializable]
  public class WithdrawalResponseModelData
  {
    public string userId;
    public string gold;
    public string msg;
  }

  /// <summary>
  /// Each bet amount arrives as its own object in the array, so reading the values means taking
  /// betAmt from every element.
  /// </summary>
  [Serializable]
  public class Bet
  {
    public string success;
    public string message;
    public BetData[] data;
  }

  [Serializable]
  public class BetData
  {
    public string betAmt;
  }

  [Serializable]
  public class InAppPurchase
  {
    public string success;
    public string message;
    public InAppPurchaseData data;
  }

  [Serializable]
  public class InAppPurchaseData
  {
    public string gold;
    public string userId;
  }

  [Serializable]
  public class VideoBonusGold
  {
    public string success;
    public string message;
    public VideoBonusGoldData data;
  }

  [Serializable]
  public class VideoBonusGoldData
  {
    public string bonusGold;
  }

  [Serializable]
  public class TeamUp
  {
    public string success;
    public string message;
    public TeamUpData data;
  }

  [Serializable]
  public class TeamUpData
  {
    public string lobby;
    public string gameVariation;
    public string bet;
    public string userId;
    public string shareCode;
    public string roomName;
    public string isUsed;
  }

  /// <summary>
  /// JsonUtility cannot parse a bare JSON array at the top level, so a list of pin numbers has to
  /// be wrapped in an object under the MovablePin key.
  /// </summary>
  [Serializable]
  public class MovablePins
  {
    public List<int> MovablePin;
  }

  [Serializable]
  public class CheckUserStatus
  {
    public string success;
    public string message;
    public CheckUserStatusData data;
  }

  [Serializable]
  public class CheckUserStatusData
  {
    public string msg;
    public string status;
  }

  /// <summary>
  /// Several fields share one declaration, but each is still a separate public string with its own
  /// JSON key. Key case must match, so EarnGold and UserName follow a different style from
  /// deviceToken and gold.
  /// </summary>
  [Serializable]
  public class ReferalAmountUpdate
  {
    public string EarnGold, UserName, deviceToken, gold;
  }

  [Serializable]
  public class WithdrawlReject
  {
    public string UserName, deviceToken, gold;
  }

  #endregion


}
