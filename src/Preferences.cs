/// <summary>
/// Copies a server-supplied user profile into PlayerPrefs string keys, reads part of it back to
/// rebuild a profile for default login, and separately stores a device token. SetUserProfile writes
/// every field, converting the non-string ones with ToString. GetAllSetPlayerData restores only the
/// Facebook id, user name and email, and derives the photo instead of reading the stored "PHOTO"
/// key. Prefabs and PrivateTableCreated read or overwrite some of these keys, such as "COUNRTY_ID",
/// "PHOTO" and "CURRENT_GOLD", so the key spellings must match exactly as written.
/// </summary>
public class Preferences
{
    /// <summary>
    /// In this funtion we SetUserPrefs.
    /// </summary>
    /// <param name="fbUserProfile">Fb user profile.</param>
    public void SetUserProfile(ModelSocialProfile.FbUserProfile fbUserProfile)
    {
        // Nothing here calls PlayerPrefs.Save, so these values reach disk whenever Unity next
        // saves preferences, such as on a normal application quit.
        UnityEngine.PlayerPrefs.SetString("USER_ID", fbUserProfile.userId);
        UnityEngine.PlayerPrefs.SetString("FACEBOOK_ID", fbUserProfile.facebookid);
        UnityEngine.PlayerPrefs.SetString("COUNRTY_ID", fbUserProfile.countryId);
        UnityEngine.PlayerPrefs.SetString("COUNTRY_NAME", fbUserProfile.countryName);
        UnityEngine.PlayerPrefs.SetString("COUNTRY_FLAG", fbUserProfile.countryFlag);
        UnityEngine.PlayerPrefs.SetString("USER_NAME", fbUserProfile.userName);
        UnityEngine.PlayerPrefs.SetString("REGISTER_TYPE", fbUserProfile.registerType);
        UnityEngine.PlayerPrefs.SetString("EMAIL_ID", fbUserProfile.emailId);
        UnityEngine.PlayerPrefs.SetString("PHOTO", fbUserProfile.photo);
        UnityEngine.PlayerPrefs.SetString("DEVICE_ID", fbUserProfile.deviceId);
        UnityEngine.PlayerPrefs.SetString("DEVICE_TYPE", fbUserProfile.deviceType);
        // isActive, status and createDate are stored as their ToString text, so any code reading
        // them back has to parse that text into the original type.
        UnityEngine.PlayerPrefs.SetString("IS_ACTIVE", fbUserProfile.isActive.ToString());
        UnityEngine.PlayerPrefs.SetString("STATUS", fbUserProfile.status.ToString());
        UnityEngine.PlayerPrefs.SetString("MESSAGE", fbUserProfile.msg);
        UnityEngine.PlayerPrefs.SetString("CREATE_DATE", fbUserProfile.createDate.ToString());
        UnityEngine.PlayerPrefs.SetString("DEVICE_TOKEN", fbUserProfile.devicetoken);
        UnityEngine.PlayerPrefs.SetString("LEVEL", fbUserProfile.level);
        UnityEngine.PlayerPrefs.SetString("TOTAL_EARNINGS", fbUserProfile.totalEarning);
        UnityEngine.PlayerPrefs.SetString("CURRENT_GOLD", fbUserProfile.currentGold);
		UnityEngine.PlayerPrefs.SetString("PLAYER_ID", fbUserProfile.playerId);
        UnityEngine.PlayerPrefs.SetString("LEAGUE", fbUserProfile.league);
        UnityEngine.PlayerPrefs.SetString("REFFERCODE", fbUserProfile.refferCode);
        UnityEngine.PlayerPrefs.SetString("GAME_SWON", fbUserProfile.gamesWon);
        UnityEngine.PlayerPrefs.SetString("GAME_PLAYED", fbUserProfile.gamePlayed);
        UnityEngine.PlayerPrefs.SetString("WIN_RATE", fbUserProfile.winRate);
        UnityEngine.PlayerPrefs.SetString("PLAYER_2WIN", fbUserProfile.player2Win);
        UnityEngine.PlayerPrefs.SetString("PLAYER_4WIN", fbUserProfile.player4Win);
        UnityEngine.PlayerPrefs.SetString("IS_REFERED", fbUserProfile.isReffered);

    }

    /// <summary>
    /// In this function we get the prefs string 
    /// from Dafult Login.
    /// </summary>
    /// <returns>The all set player data.</returns>
    public ModelSocialProfile.FbUserProfile GetAllSetPlayerData()
    {
        UnityEngine.Debug.Log("GetAllSetPlayerData For Login By Default");
        ModelSocialProfile.FbUserProfile _fbuserProfile = new ModelSocialProfile.FbUserProfile();
        _fbuserProfile.facebookid = UnityEngine.PlayerPrefs.GetString("FACEBOOK_ID");
        _fbuserProfile.userName = UnityEngine.PlayerPrefs.GetString("USER_NAME");
        _fbuserProfile.emailId = UnityEngine.PlayerPrefs.GetString("EMAIL_ID");
        // Guarantees emailId is an empty string rather than null when no email was stored.
        if (string.IsNullOrEmpty(_fbuserProfile.emailId))
        {
            _fbuserProfile.emailId = string.Empty;
        }

        // Without a Facebook id the photo stays unset; with one, the photo becomes the Graph API
        // large-picture address for that id.
        if (!string.IsNullOrEmpty(_fbuserProfile.facebookid))
        {
            _fbuserProfile.photo = "https://graph.facebook.com/" + _fbuserProfile.facebookid + "/picture?type=large&return_ssl_resources=1";
        }

        return _fbuserProfile;
    }

    /// <summary>
    /// Sets the device token.
    /// </summary>
    /// <param name="DeviceToken">Device token.</param>
    public static void SetDeviceToken(string DeviceToken)
    {
        // The token lives under its own "divice_token" key, separate from the "DEVICE_TOKEN" key
        // that SetUserProfile fills from the profile, so the two values can differ.
        UnityEngine.PlayerPrefs.SetString("divice_token", DeviceToken);
    }

    /// <summary>
    /// Gets the device token.
    /// </summary>
    /// <returns>The device token.</returns>
    public static string GetDeviceToken()
    {
        // Returns an empty string when no token has been stored, since that is GetString's
        // default.
        return UnityEngine.PlayerPrefs.GetString("divice_token");
    }

}
