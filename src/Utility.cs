using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Game-wide player setup: how many play, each seat's colour and name, and the profile that online
/// players carry in their Photon properties.
/// </summary>
public class Utility
{
    public enum ColorIndex { Red, Yellow, Green, Blue }

    public static int NumberOfPlayersPlaying = 2;

    /// <summary>(seat, colour) pairs chosen in the offline popup.</summary>
    public static List<KeyValuePair<int, int>> _PlayerSeletedColorList = new List<KeyValuePair<int, int>>();

    /// <summary>(seat, name) pairs typed in the offline popup.</summary>
    public static List<KeyValuePair<int, string>> _PlayerNameList = new List<KeyValuePair<int, string>>();

    public static void SetPlayerSeletedColorList(List<KeyValuePair<int, int>> ColorList)
    {
        _PlayerSeletedColorList = ColorList;
    }

    public static List<KeyValuePair<int, int>> GetPlayerSeletedColorList()
    {
        return _PlayerSeletedColorList;
    }

    public static void SetPlayerNameList(List<KeyValuePair<int, string>> NameList)
    {
        _PlayerNameList = NameList;
    }

    public static List<KeyValuePair<int, string>> GetPlayerNameList()
    {
        return _PlayerNameList;
    }

    /// <summary>Puts the signed-in player's name, id, photo and flag on the local Photon player.</summary>
    public static void SetProfieToPhotonPlayer()
    {
        ExitGames.Client.Photon.Hashtable hash = new ExitGames.Client.Photon.Hashtable();
        hash.Add("user_name", PlayerPrefs.GetString(Constants.USER_NAME));
        hash.Add("user_id", PlayerPrefs.GetString(Constants.USER_ID));
        hash.Add("photo", PlayerPrefs.GetString(Constants.PHOTO));
        hash.Add("country_flag", PlayerPrefs.GetString(Constants.COUNTRY_FLAG));
        PhotonNetwork.player.SetCustomProperties(hash);
    }

    public static string GetUserName(PhotonPlayer player)
    {
        return (string)player.customProperties["user_name"];
    }

    public static string GetUserID(PhotonPlayer player)
    {
        return (string)player.customProperties["user_id"];
    }

    public static string GetPhoto(PhotonPlayer player)
    {
        return (string)player.customProperties["photo"];
    }

    public static string GetCountryFlag(PhotonPlayer player)
    {
        return (string)player.customProperties["country_flag"];
    }
}
