/*
 * Holds references to the profile popup's picture, flag, text fields and buttons, which other code
 * fills in; its only behaviour is hiding the popup when the close button is clicked.
 */
using UnityEngine;
using UnityEngine.UI;
using static ModelJson;

public class PlayerProfileSetup_GamePlay : MonoBehaviour {

    public Button Close_Btn;
    public Button BuddyIcon;
    public Image PlayerProfilePicture;

    public Image flag;
    public Text username;
    public Text level;
    public Text total_earning;
    public Text current_gold;
    public Text player_id;
    public Text league;
    public Text games_won;
    public Text win_rate;
    public Text twoplayer_win;
    public Text fourplayer_win;

    // Use this for initialization
    void Start()
    {
        // Deactivating instead of destroying keeps the popup available for the next profile.
        Close_Btn.onClick.AddListener(() =>
        {
            gameObject.SetActive(false);
        });
    }

    // Update is called once per frame
    void Update () {
		
	}
}
