/*
 * Defines the profile record sent to and read back from the server, plus the reply wrapper that
 * carries an array of these records.
 */
using System;
using UnityEngine;

public class ModelSocialProfile : MonoBehaviour
{

  #region Class And Interfaces

  [Serializable]
  public class FbUserProfile
  {
    public string facebookid = string.Empty;
    public string userId = string.Empty;

    public string countryId = "0";
    public string countryName = string.Empty;
    public string countryFlag = string.Empty;
    public string userName = "Guest";
    public string registerType = Constants.User_Type;
    public string emailId = string.Empty;
    public string photo = string.Empty;
    /// <summary>
    /// These initialisers run on every construction and read the device ID, platform name, device
    /// token and stored coordinates at that moment. PlayerPrefs.GetString returns an empty string
    /// when Latitude or Longitude was never stored.
    /// </summary>
    public string deviceId = SystemInfo.deviceUniqueIdentifier;
    public string deviceType = Application.platform.ToString();
    public string isActive = "true";
    public string status = "true";
    public string msg = "RegistrationOrUpdate";
    /// <summary>
    /// Uses local time on a 24-hour clock. The '/' in a .NET custom format is replaced by the
    /// current culture's date separator, so the text can differ between devices.
    /// </summary>
    public string createDate = System.DateTime.Now.ToString("yyyy/MM/dd HH:mm:ss");
    public string devicetoken = Preferences.GetDeviceToken();
    public string level = string.Empty;
    public string totalEarning = string.Empty;
    public string currentGold = string.Empty;
    public string playerId = string.Empty;
    public string refferCode = string.Empty;
    public string league = string.Empty;
    public string gamesWon = string.Empty;
    public string winRate = string.Empty;
    public string player2Win = string.Empty;
    public string player4Win = string.Empty;
    public string latitude = PlayerPrefs.GetString("Latitude");
    public string longitude = PlayerPrefs.GetString("Longitude");
    public string fbFriends = string.Empty;
    public string isReffered = string.Empty;
    public string gamePlayed = string.Empty;
  }

  [Serializable]
  public class ModelSuccesFailure
  {
    public string success;
    public string message;
    public FbUserProfile[] data;
  }

  #endregion
}
