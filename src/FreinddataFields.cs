/*
 * Backs one friend row in a list. The challenge button records this row's user ID in static fields
 * and then calls the menu's private-table handler. The profile button fetches the friend's details
 * and fills the shared profile popup. From that popup, the buddy icon sends a remove request and
 * destroys this row on success. The flag image is downloaded by a coroutine started on this row,
 * and server errors from either request appear in the menu's message popup.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using static ModelJson;
using AssemblyCSharp;

public class FreinddataFields : MonoBehaviour {

    public Image Sprite_UserPhoto;
    public Text Text_UserName;
    public Text User_ID;
    public Text FACEBOOK_ID;

    public Button Btn_Challenge;
    public Button Btn_PlayerProfile;

    /// <summary>
    /// Both fields are static, so every row shares them and the last challenge click decides their
    /// values.
    /// </summary>
    public static bool FbFreindChallengeActive;
    public static string IdOfFreindToWhomChallenged;

    public RestClient RClient;
    // Use this for initialization
    void Start () {
        // Each row's Start clears the shared flag, so a newly created row resets any earlier
        // challenge state.
        FbFreindChallengeActive = false;
        // we make "isChallenge Active TRUE" only when user click this btn,, In this case "Private Btn Click Method Is Called First" where we Check Fb Freind Status
        Btn_Challenge.onClick.AddListener(() => {
            FbFreindChallengeActive = true;
            // The ID is read from the FreinddataFields on the button's parent object, which is
            // this row when the button sits directly under it.
            IdOfFreindToWhomChallenged = Btn_Challenge.transform.parent.gameObject.GetComponent<FreinddataFields>().User_ID.text;
            // Both statics are set before this call, so they already hold this row's values when
            // the menu handler runs.
            Menu.Instance.OnPrivateTableBtnClicked();
        });

        Btn_PlayerProfile.onClick.AddListener(() =>
        {

            // The profile lookup sends an empty table name.
            string tableName = string.Empty;          
            // After the two callbacks come the empty table name, the logged-in user's ID from
            // PlayerPrefs and this row's user ID, in that order.
            RClient.SendBuddyRequestCheckerData((JsonResponce) =>
            {
                var Response = JsonUtility.FromJson<PlayerGamePlayerResult>(JsonResponce); //Difference Is Player Detail ,[there is difference in name only]          
                var data = Response.data;
                Debug.Log(string.Format("PlayerDetailsGamePlaydata.UserName:::::::::{0}::::", data.userName));
                // The row's own photo sprite is passed along, so the popup shows the same picture
                // as the list row.
                ShowPlayerProfilePopup_GamePlay(data, Sprite_UserPhoto); //This Function Here Located "FreinddataFileds.cs"
              

            }, (JsonResponce) =>
            {
                // Error responses are shown as raw text in the menu popup.
                Menu.Instance.ShowMessagePopup(JsonResponce);

            }, tableName, PlayerPrefs.GetString("USER_ID"), this.User_ID.text.ToString());

        });

    }
    public void ShowPlayerProfilePopup_GamePlay(PlayerDetailsGamePlay PlayerDetailsGamePlay, Image PlayerProfilePic)
    {
        //It is used when Player Click In GamePlay On any Players From List Or in Game
        GameObject PlayerProfilePopup_GamePlay = Menu.Instance.MyPlayerProfile;
        PlayerProfilePopup_GamePlay.SetActive(true);
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().username.text = PlayerDetailsGamePlay.userName;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().level.text = PlayerDetailsGamePlay.level; 
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().total_earning.text = PlayerDetailsGamePlay.totalEarning;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().current_gold.text = PlayerDetailsGamePlay.gold;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().player_id.text = PlayerDetailsGamePlay.playerId;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().league.text = PlayerDetailsGamePlay.league;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().games_won.text = PlayerDetailsGamePlay.gamesWon;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().win_rate.text = PlayerDetailsGamePlay.winRate;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().twoplayer_win.text = PlayerDetailsGamePlay.player2Win;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().fourplayer_win.text = PlayerDetailsGamePlay.player4Win;
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().PlayerProfilePicture.sprite = PlayerProfilePic.sprite;
        // The flag loads on this row's coroutine, while every other field above is filled at once.
        StartCoroutine(LoadImage(PlayerDetailsGamePlay.countryFlag, PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().flag));

        // The popup is shared by all rows, so old listeners are removed first; otherwise a buddy
        // click would also fire removals for rows shown earlier.
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().BuddyIcon.onClick.RemoveAllListeners();
        PlayerProfilePopup_GamePlay.GetComponent<PlayerProfileSetup_GamePlay>().BuddyIcon.onClick.AddListener(() => {
                //Show Players Popup Log
                string tableName = string.Empty;
                // This request takes the user ID and the row's ID first and the table name last,
                // unlike the checker request above.
                RClient.SendBuddyRequestRemoveBuddy((JsonResponce) =>
                {
                    var response = JsonUtility.FromJson<BuddyRemoveResult>(JsonResponce);

                    if (response.success == "true")
                    {
                        // The row is destroyed after a one-second delay, while the popup closes at
                        // once.
                        Destroy(this.gameObject, 1f);
                        PlayerProfilePopup_GamePlay.SetActive(false);
                    }

                }, (JsonResponce) =>
                {
                    Menu.Instance.ShowMessagePopup(JsonResponce);

                }, PlayerPrefs.GetString("USER_ID"), this.User_ID.text.ToString(), tableName);
         
        });
    }

    public IEnumerator LoadImage(string Url, Image TargetImage)
    {
        WWW www = new WWW(Url);
        yield return www;
        // On a download error the target image keeps its current sprite.
        if (www.error == null)
        {
            var texture = www.texture;
            // The sprite spans the whole texture, with its pivot at the bottom-left corner.
            TargetImage.sprite = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), Vector2.zero);
        }
        // Dispose runs after both outcomes, releasing the request.
        www.Dispose();
    }




    // Update is called once per frame
    void Update () {
        
    }
}
