using System.Collections;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The game's sounds, and the challenge popup that a push opens.
/// </summary>
public class GameSoundManger : MonoBehaviour
{
    public static GameSoundManger instance;

    public AudioSource DiceRoll;
    public AudioSource Got6OnDice;
    public AudioSource WinnerScreen;

    [Header("Challenge Push Popup")]
    public GameObject PushNotificationPopup_Prefab;
    public Transform PushNotificationPopupParent;

    void Awake()
    {
        instance = this;
    }

    /// <summary>
    /// Opens a new challenge popup for the push: who challenged, the bet and the table to join.
    /// Later destroys it, so each challenge gets its own copy.
    /// </summary>
    public void PushNotification_PopupShow(ModelJson.ChallengeFreindNotificationResponseData Recorde)
    {
        GameObject popup = Instantiate(PushNotificationPopup_Prefab);
        popup.transform.SetParent(PushNotificationPopupParent, false);
        PushNotificationDataFields fields = popup.GetComponent<PushNotificationDataFields>();
        fields.Username = Recorde.UserName;
        fields.BetAmount = Recorde.BetAmt;
        fields.TableCode = Recorde.TableCode;
        StartCoroutine(LoadPicture(Recorde.Pic, fields.picture));
    }

    /// <summary>The challenger's picture; the popup keeps its own when the download fails.</summary>
    IEnumerator LoadPicture(string Url, Image TargetImage)
    {
        WWW www = new WWW(Url);
        yield return www;
        if (www.error == null)
        {
            Texture2D t = www.texture;
            TargetImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
        }
    }
}
