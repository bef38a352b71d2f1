/*
 * Shows an incoming buddy request. Accepting raises a Photon accept event to the requester and
 * reports the acceptance to the server with the local USER_ID, the requester's server id and the
 * room name. Rejecting only raises the denied event. Either choice deactivates the popup, and the
 * message is rewritten every frame.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PushNotificationDataFieldsBuddyRequest : MonoBehaviour
{
    public string Username;
    public Image picture;
    public Text mSG;
    public GameObject Accept;
    public GameObject Reject;
    /// <summary>
    /// Matched against the values of MultiplayerGameController.PlayerList to find that player's
    /// key.
    /// </summary>
    public int ResponsePlayerId;

    void Start()
    {
        Accept.GetComponent<Button>().onClick.AddListener(() =>
        {
            AcceptBuddyRequest();
        });
        Reject.GetComponent<Button>().onClick.AddListener(() =>
        {
            RejectBuddyRequest();
        });
    }
    void Update()
    {
        mSG.text = Username + " wants to add you as buddy.";
    }
    /// <summary>
    /// Accept btn clicked then send buddy request to SS server
    /// </summary>
    public void AcceptBuddyRequest()
    {
        Debug.Log("Accept Clicked");
        Debug.Log("RaiseEventSendBuddyRequestdAccepted");
        MultiplayerGameController.Instance.RaiseEventSendBuddyRequestdAccepted(ResponsePlayerId);

        // Assumes the player is in a Photon room whose custom properties hold "room_name".
        string room_name = (string)PhotonNetwork.room.customProperties["room_name"];
        // Reverse lookup from value to key. Example: PlayerList {0:17, 1:42} with ResponsePlayerId
        // 42 gives key 1. With no match, FirstOrDefault gives 0, so ServerPlayerId[0] is used.
        int PlayerKey = (from x in MultiplayerGameController.Instance.PlayerList where x.Value == ResponsePlayerId select x.Key).FirstOrDefault();

        // Success needs no action; a failure response is shown to the player as a popup.
        GameBoardSetup.instance.RClient.SendBuddyRequestAcceptedData((JsonResponce) =>
        {
        }, (JsonResponce) =>
        {
            Menu.Instance.ShowMessagePopup(JsonResponce);
        }, PlayerPrefs.GetString("USER_ID"), GameBoardSetup.instance.ServerPlayerId[PlayerKey].ToString(), room_name);

        gameObject.SetActive(false);
    }
    /// <summary>
    /// Reject btn clicked then send buddy request rejected to opponenet
    /// </summary>
    public void RejectBuddyRequest()
    {
        Debug.Log("Reject Clicked");
        Debug.Log("RaiseEventSendBuddyRequestdDenied");
        MultiplayerGameController.Instance.RaiseEventSendBuddyRequestdDenied(ResponsePlayerId);
        gameObject.SetActive(false);
    }
}
