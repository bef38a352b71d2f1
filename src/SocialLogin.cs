/*
 * Runs the Facebook sign-in. Awake sets up the SDK, and FacebookLogin stores the caller's
 * callbacks and asks for profile, email and friends permissions. After a successful login the
 * friends list is fetched first and joined into a comma-separated id string. Only then is the
 * user's profile requested, so the profile built in FBAPICallback can carry those ids. A failed
 * login shows a popup and invokes neither callback.
 */
using System;
using System.Collections.Generic;
using Facebook.Unity;
using UnityEngine;

/// <summary>
/// Serializable so JsonUtility can fill it from a friends-list entry; the field names must match
/// the JSON keys.
/// </summary>
[Serializable]
public class FacebookFriendsInfo
{
    public string name;
    public string id;
}

[Serializable]
public class FacebookFriendsList
{
    /// <summary>
    /// Named data to match the array key of the friends response.
    /// </summary>
    public FacebookFriendsInfo[] data;
}

public class SocialLogin : MonoBehaviour
{
    public static SocialLogin Instance;
    /// <summary>
    /// FacebookLogin stores both callbacks; FBAPICallback invokes one of them once the profile
    /// request returns.
    /// </summary>
    private Action<ModelSocialProfile.FbUserProfile> FbLoginSuccess;
    private Action<ModelSocialProfile.FbUserProfile> FbLoginFailed;
    /// <summary>
    /// Comma-separated friend ids, or empty when the fetch found none.
    /// </summary>
    private string MyFBFriendsIds;

    private void Awake()
    {
        Instance = this;
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallback, OnHideUnity, null);
        }
        else
        {
            FB.ActivateApp();
        }
    }
    private void InitCallback()
    {
        if (FB.IsInitialized)
        {
            FB.ActivateApp();
        }
        else
        {
            Debug.Log("Failed to Initialize the Facebook SDK");
        }
    }
    private void OnHideUnity(bool isGameShown)
    {
        // Pauses game time while Facebook UI covers the game and resumes it when the game shows
        // again.
        Time.timeScale = (!isGameShown) ? 0f : 1f;
    }

    #region Facebook
    private void AuthCallback(ILoginResult result)
    {
        if (FB.IsLoggedIn)
        {
            FbUserFriendsDataRequest(); 
        }
        else
        {
            // No callback is invoked here, so the caller hears nothing about a failed login.
            Login.Instance.ShowMessagePopup("Facebook Login Failed");
            Debug.Log("User cancelled login");
        }
    }

    public void FBLogout()
    {
        FB.LogOut();
    }
    public void FacebookLogin(Action<ModelSocialProfile.FbUserProfile> FbLoginSuccess, Action<ModelSocialProfile.FbUserProfile> FbLoginFailed)
    {

        this.FbLoginSuccess = FbLoginSuccess;
        this.FbLoginFailed = FbLoginFailed;
        List<string> permissions = new List<string>();
        permissions.Add("public_profile");
        permissions.Add("email");
        permissions.Add("user_friends");
        FB.LogInWithReadPermissions(permissions, this.AuthCallback);

    }
    private void FBAPICallback(IGraphResult result)
    {
        if (!string.IsNullOrEmpty(result.Error))
        {
            Debug.Log("Login Failed");
            // The failure callback gets null rather than a partial profile.
            FbLoginFailed.Invoke(null);
            return;
        }
        //information about user who is logged in
        Debug.Log("Login Successfull");
        ModelSocialProfile.FbUserProfile UserData = new ModelSocialProfile.FbUserProfile();
        UserData.facebookid = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "id", false);
        UserData.userName = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "first_name", false) + " " + Utilities.GetValueOrDefault<string>(result.ResultDictionary, "last_name", false);
        UserData.emailId = Utilities.GetValueOrDefault<string>(result.ResultDictionary, "email", false);
        // A missing email becomes an empty string instead of null.
        if (string.IsNullOrEmpty(UserData.emailId)) { UserData.emailId = string.Empty; }
        if (!string.IsNullOrEmpty(UserData.facebookid))
        {
            // The photo URL is built only when an id was returned.
            UserData.photo = "https://graph.facebook.com/" + UserData.facebookid + "/picture?type=large&return_ssl_resources=1";
        }

        // fbFriends stays unset when no ids were collected.
        if (!string.IsNullOrEmpty(MyFBFriendsIds))
        {
            Debug.Log(MyFBFriendsIds);
            UserData.fbFriends = MyFBFriendsIds;
        }
        FbLoginSuccess.Invoke(UserData);
    }

    //NEW code for getting facebook friend list
    private void FbUserFriendsDataRequest()
    {
        FB.API("/me/friends?limit=5000,fields=id,name", HttpMethod.GET, GetFbUserFriendsData);
    }

    public void GetFbUserFriendsData(IResult result)
    {
        if (result.Error == null)
        {
            // Reset before appending, so the string holds only this response. Example: ids 11 and
            // 22 build "11,22,", and the trailing comma is then removed to give "11,22".
            MyFBFriendsIds = string.Empty;
            FacebookFriendsList FriendsData = JsonUtility.FromJson<FacebookFriendsList>(result.RawResult);
            foreach (FacebookFriendsInfo data in FriendsData.data)
            {
                Debug.Log("ID is :: " + data.id);
                MyFBFriendsIds = MyFBFriendsIds + data.id + ",";
            }

            // The comma after the last id goes.
            int index = MyFBFriendsIds.LastIndexOf(",");
            Debug.Log("index" + index);
            // LastIndexOf gives -1 when there are no friends, and the string stays empty.
            if (index >= 0)
            {
                MyFBFriendsIds = MyFBFriendsIds.Remove(index, 1);
            }
        }
        else
        {
            Debug.Log("Not Found Fb Friends:::::::::::::::::::::::::::::::");
        }

        AccessToken aToken = AccessToken.CurrentAccessToken;
        // The profile request is sent whether or not the friends request succeeded, so login still
        // completes without a friends list.
        FB.API("/me?fields=id,first_name,last_name,email", HttpMethod.GET, this.FBAPICallback, null);
        Debug.Log(aToken.UserId);
        int ctr = 1;
        foreach (string perm in aToken.Permissions)
        {
            Debug.Log("Facebook Permissions " + ctr + " " + perm);
            ctr++;
        }

    }
    #endregion//End Facebook
}
