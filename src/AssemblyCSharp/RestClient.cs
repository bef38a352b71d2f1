/*
 * Sends form-encoded HTTP requests to server endpoints held in Constants and passes each reply
 * back through callbacks supplied by the caller. Each public method builds a WWWForm from its
 * arguments, the USER_ID stored in PlayerPrefs or the current PopupProfile state, or uses a
 * one-byte body, then creates a WWW request and starts WaitForRequest as a coroutine on this
 * component. WaitForRequest waits for the request to finish, then calls the success delegate with
 * the response text or the failure delegate with the error string, and disposes the request.
 * Because requests run as coroutines, callbacks fire on a later frame, never before the calling
 * method returns. SendGoldPurchaseRequest is the exception: it makes no request, storing a URL in
 * PlayerPrefs and loading another scene instead.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Security.Cryptography;
using System.Text;
using UnityEngine.Networking;

namespace AssemblyCSharp
{
    /// <summary>
    /// Requests run as coroutines on this component, so it must sit on an active GameObject for
    /// WaitForRequest to advance.
    /// </summary>
    public class RestClient : MonoBehaviour
    {
        /// <summary>
        /// Unity creates MonoBehaviour instances itself, so this constructor does nothing and
        /// instances come from AddComponent or a scene object rather than from new.
        /// </summary>
        public RestClient()
        {
        }

        public void GetCountryList(OnApiSuccess Success, OnApiFailure Failure)
        {
            // A non-null body makes WWW send a POST, so this endpoint gets a one-byte POST body
            // instead of a GET even though no fields are needed.
            WWW www = new WWW(Constants.COUNTRY_URL, new byte[1]);
            // StartCoroutine returns at once; Success or Failure runs on a later frame once the
            // response arrives.
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetVideoBonusGold(OnApiSuccess Success, OnApiFailure Failure)
        {
            WWW www = new WWW(Constants.VIDEO_BONUS_GOLD, new byte[1]);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetProfilePicList(OnApiSuccess Success, OnApiFailure Failure)
        {
            // If USER_ID was never stored, GetString returns an empty string, so the request still
            // goes out, with an empty userId.
            string userId = PlayerPrefs.GetString("USER_ID");

            WWWForm form = new WWWForm();
            form.AddField("userId", userId);

            WWW www = new WWW(Constants.AVATAR_IMAGES_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void GetFacebookFreindList(OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            Debug.Log("userid" + userId);
            WWW www = new WWW(Constants.SEND_REQUEST_FOR_FBFREINDLIST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// The amount, message and payment method are forwarded as strings without parsing; the
        /// server receives them under the keys gold, msg and paymentMethod.
        /// </summary>
        public void SendGoldWithdrawRequest(string GoldAmount, string Message, string PaymentMethod, OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            form.AddField("gold", GoldAmount);
            form.AddField("msg", Message);
            form.AddField("paymentMethod", PaymentMethod);
            WWW www = new WWW(Constants.GOLD_WITHDRAW_REQUEST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void SendTeamUpPlayRequest(string lobby, string gameVeriation, string bet, string playerAction, OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("lobby", lobby);
            form.AddField("gameVariation", gameVeriation);
            form.AddField("bet", bet);
            form.AddField("playerAction", playerAction);
            form.AddField("userId", userId);

            // Play and join requests both post to TEAM_UP_ROOM, so the two are told apart only by
            // playerAction and by which fields are present.
            WWW www = new WWW(Constants.TEAM_UP_ROOM, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void SendTeamUpJoinRequest( string playerAction, string shareCode, OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
 
            form.AddField("playerAction", playerAction);
            form.AddField("userId", userId);
            form.AddField("shareCode", shareCode);

            // Unlike SendTeamUpPlayRequest, this sends no lobby, variation or bet, only the
            // action, the stored user id and the share code.
            WWW www = new WWW(Constants.TEAM_UP_ROOM, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void SendGoldPurcahseData(string planId, string receipt, OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            form.AddField("planId", planId);
            // The store receipt is forwarded unchanged with the plan id.
            form.AddField("receipt", receipt);

            WWW www = new WWW(Constants.PLAN_PURCHASE, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void SendClaimRequest(string ReferCode, OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            // Key names are part of the request format, so this key must stay spelled exactly as
            // written for the server to receive the code.
            form.AddField("refferCode", ReferCode);

            WWW www = new WWW(Constants.CLAIM_REQUEST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void BuddyFreindList(OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            Debug.Log("userid" + userId);
            WWW www = new WWW(Constants.SEND_REQUEST_FOR_BUDDYLIST, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void UpadteCountryData(OnApiSuccess Success, OnApiFailure Failure)
        {
            // Requires PopupProfile.Instance to exist and its country selection to be set before
            // the call; the keys here are capitalised, unlike most other requests.
            string countryId = PopupProfile.Instance.SelectedCountryID;
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("CountryID", countryId);
            form.AddField("UserId", userId);
            WWW www = new WWW(Constants.UPDATE_COUNTRY, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }


        public void SendUserBetData(OnApiSuccess Success, OnApiFailure Failure, string GameLobby, string GameRoom)
        {

        
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            form.AddField("userId", userId);
            // UserBetAmount and GameMode are read from Constants at call time, so they must be set
            // before this runs.
            form.AddField("bet", Constants.UserBetAmount);
            form.AddField("gameVariation", Constants.GameMode);
            form.AddField("gameLobby", GameLobby);
            form.AddField("gameRoom", GameRoom);
            // winningBet is fixed at "0" here, while SendGameWinnerUserData sends bet "0" with the
            // real winning amount, so the two calls form a mirrored pair.
            form.AddField("winningBet", "0");
            WWW www = new WWW(Constants.GAME_BET_DETECT, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

   

        public void CheckUserStatus(OnApiSuccess Success, OnApiFailure Failure, string GameRoom)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            // This endpoint uses the lowercase keys userid and roomno.
            form.AddField("userid", userId);
            form.AddField("roomno", GameRoom);
            WWW www = new WWW(Constants.TEAM_UP_PRESENCE, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        /// <summary>
        /// Takes UserId as an argument instead of reading USER_ID, so the reported winner can be a
        /// player other than the local one.
        /// </summary>
        public void SendGameWinnerUserData(OnApiSuccess Success, OnApiFailure Failure, string UserId, string WinningAmount, string GameLobby, string GameRoom)
        {
            Debug.Log("SendGameWinnerUserData!!!!!!!!!!!!!!!!!!!!!!!!");
            WWWForm form = new WWWForm();
            form.AddField("userId", UserId);
            form.AddField("bet", "0");
            form.AddField("gameVariation", Constants.GameMode);
            form.AddField("gameLobby", GameLobby);
            form.AddField("gameRoom", GameRoom);
            form.AddField("winningBet", WinningAmount);
    

            WWW www = new WWW(Constants.GAME_WINNER, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void UpdateProfilePicNameData(OnApiSuccess Success, OnApiFailure Failure)
        {
            
            // Reads the picture and name currently selected in the edit-profile popup, so
            // PopupProfile.Instance must exist and hold those values.
            string profilePicUrl = PopupProfile.Instance.SelectedProfilePicUrl;
            string profileName = PopupProfile.Instance.UserNameEditProfile.text;
            string userID = PlayerPrefs.GetString("USER_ID");

            WWWForm form = new WWWForm();

            


            form.AddField("Photo", profilePicUrl);
            form.AddField("UserName", profileName);
            form.AddField("UserId", userID);

            WWW www = new WWW(Constants.UPDATE_USER_DETAILS_URL, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void ReedemVideoBonus( OnApiSuccess Success, OnApiFailure Failure)
        {
            string userId = PlayerPrefs.GetString("USER_ID");
            WWWForm form = new WWWForm();
            // spAction carries a fixed value identifying the completed video watch.
            form.AddField("spAction", "VideoWatchedSuccessfully");
            form.AddField("userId", userId);
            WWW www = new WWW(Constants.REEDEM_VIDEO_BONUS, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }


        public  void GetLeaguePlayersList(OnApiSuccess Success, OnApiFailure Failure)
        {
            // Same one-byte POST pattern as GetCountryList, with no user data attached.
            WWW www = new WWW(Constants.LEAGUE_PLAYERS_LIST, new byte[1]);
            StartCoroutine(WaitForRequest(www, Success, Failure));


        }

        public void GetInAppGoldPurchaseList(OnApiSuccess Success, OnApiFailure Failure)
        {
            WWW www = new WWW(Constants.GOLD_PURCHASE_LIST, new byte[1]);
            StartCoroutine(WaitForRequest(www, Success, Failure));

        }

        public void SendGoldPurchaseRequest(string PlanId, OnApiSuccess Success, OnApiFailure Failure)
        {

            // Parameters are appended straight after SEND_REQUEST_FOR_GOLD_PURCHASE, so that
            // constant has to end where a query parameter can begin.
            string url = Constants.SEND_REQUEST_FOR_GOLD_PURCHASE + "planid=" + PlanId + "&userid=" + PlayerPrefs.GetString("USER_ID") + "&devicetype=" + PlayerPrefs.GetString("DEVICE_TYPE") + "&desc=Welcome Jordan";
            // The URL is handed on through PlayerPrefs under the key "Url" rather than requested
            // here, so Success and Failure are never called by this method.
            PlayerPrefs.SetString("Url", url);
            // Loads the scene named "Sample" by name.
            Application.LoadLevel("Sample");

        }



        public void RegisterOrUpdateUser(ModelSocialProfile.FbUserProfile fbUserProfile, OnApiSuccess Success, OnApiFailure Failure)
        {
            string facebookid = fbUserProfile.facebookid;
            string countryId = fbUserProfile.countryId;
            string countryName = fbUserProfile.countryName;
            string countryFlag = fbUserProfile.countryFlag;
            string userName = fbUserProfile.userName;
            // registerType comes from Constants.User_Type rather than from the profile, so every
            // registration sends the same type.
            string usertype = Constants.User_Type;
            string emailId = fbUserProfile.emailId;
            string photo = fbUserProfile.photo;
           

            string deviceId = fbUserProfile.deviceId;
            string deviceType = fbUserProfile.deviceType;
            string devicetoken = fbUserProfile.devicetoken;
            string longitude = fbUserProfile.longitude;
            string latitude = fbUserProfile.latitude;
            string fbFriends = fbUserProfile.fbFriends;


            WWWForm form = new WWWForm();

            form.AddField("facebookid", facebookid);
            form.AddField("countryName", countryName);
            form.AddField("countryFlag", countryFlag);
            form.AddField("emailId", emailId);
            form.AddField("photo", photo);
            form.AddField("countryId", countryId);
            form.AddField("userName", userName);
            form.AddField("registerType", usertype);
            form.AddField("deviceId", deviceId);
            form.AddField("deviceType", deviceType);
            form.AddField("devicetoken", devicetoken);
            form.AddField("latitude", latitude);
            form.AddField("longitude", longitude);
            // fbFriends is sent as the single string held in the profile, with no processing here.
            form.AddField("fbFriends", fbFriends);

            // Each profile field is posted under its own key; a null field is passed straight to
            // AddField.
            WWW www = new WWW(Constants.MANAGE_USER_USER, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }
 

        public void SendChallengeFreindData(OnApiSuccess Success, OnApiFailure Failure,string TableCode,string BetAmt ,string UserId,string FromUserId)
        {
            WWWForm form = new WWWForm();

            // All ids and the table code come from the caller; nothing is read from PlayerPrefs.
            form.AddField("TableCode", TableCode);
            form.AddField("BetAmt", BetAmt);
            form.AddField("UserId", UserId);
            form.AddField("FromUserId", FromUserId);


            WWW www = new WWW(Constants.SEND_REQUEST_FOR_ChallengeFreind, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }
        /// <summary>
        /// The three buddy methods post the same three fields to different endpoints, but this one
        /// takes TableName first while the other two take it last, so positional string arguments
        /// must follow each signature.
        /// </summary>
        public void SendBuddyRequestCheckerData(OnApiSuccess Success, OnApiFailure Failure, string TableName, string UserID, string BuddyID)
        {
            WWWForm form = new WWWForm();


            form.AddField("TableName", TableName);
            form.AddField("UserID", UserID);
            form.AddField("BuddyID", BuddyID);


            WWW www = new WWW(Constants.Send_BuddyRequest_Checker_Data, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }

        public void SendBuddyRequestAcceptedData(OnApiSuccess Success, OnApiFailure Failure, string UserID, string BuddyID, string TableName)
        {
            WWWForm form = new WWWForm();

            form.AddField("TableName", TableName);
            form.AddField("UserID", UserID);
            form.AddField("BuddyID", BuddyID);


            // Same fields as the checker request; only the endpoint differs.
            WWW www = new WWW(Constants.Send_BuddyRequest_Accepted_Data, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }
        public void SendBuddyRequestRemoveBuddy(OnApiSuccess Success, OnApiFailure Failure, string UserID, string BuddyID, string TableName)
        {
            WWWForm form = new WWWForm();


            form.AddField("TableName", TableName);
            form.AddField("UserID", UserID);
            form.AddField("BuddyID", BuddyID);


            // Same fields again, posted to the buddy-removal endpoint.
            WWW www = new WWW(Constants.SEND_REQUEST_FOR_REMOVEBUDDY, form);
            StartCoroutine(WaitForRequest(www, Success, Failure));
        }
   

        /// <summary>
        /// Shared completion handler for every request above; it owns the WWW object after
        /// StartCoroutine and is the only place it is disposed.
        /// </summary>
        IEnumerator WaitForRequest(WWW www, OnApiSuccess SuccessDelegate, OnApiFailure FailureDelegate)
        {

        

            // Yielding a WWW suspends the coroutine until the request has finished, successfully
            // or not.
            yield return www;

            // Only a null error counts as success; the body is not inspected, so a failure
            // reported inside the response text still reaches SuccessDelegate.
            if (www.error == null)
            {
                string response = www.text;
                Debug.Log("Response" + response);
                SuccessDelegate(response);

            }
            else
            {
                // The failure delegate receives only the error string, not the response body.
                FailureDelegate(www.error);

            }
            // Dispose runs after whichever callback returns, releasing the request; callbacks
            // receive plain strings and hold no reference to it.
            www.Dispose();
        }

        public void GetBetList(OnApiSuccess Success, OnApiFailure Failure)
        {
            // Fetches the bet list with the same one-byte POST body used by the other list
            // requests.
            WWW www = new WWW(Constants.BET_LIST, new byte[1]);
            StartCoroutine(WaitForRequest(www, Success, Failure));

        }

    }


}
