/*
 * Starts OneSignal and registers handlers for received and opened notifications. Received
 * notifications are routed by their additionalData keys: "challengefriend" shows a challenge
 * popup. "data", "datareferral" and "datawithdrawalreject" each overwrite the stored gold total
 * and refresh the profile gold label. Opened notifications are only logged and recorded. Every
 * frame, Update checks for a stored device token; once the device is subscribed, SetDeviceToken
 * saves the OneSignal user id as that token, outside the editor only.
 */
using System.Collections.Generic;
using System.Linq;
using Facebook.MiniJSON;
using OneSignalPush;
using UnityEngine;
using UnityEngine.UI;

public class PushNotificationManger : MonoBehaviour
{
    /// <summary>
    /// Static because both handlers are static; each call overwrites it with the latest
    /// notification text or pressed action id.
    /// </summary>
    static string extraMessage;

    void Start()
    {
        // With the Notification display option, pushes that arrive while the app is in the
        // foreground still appear as system notifications.
        OneSignal.StartInit("YOUR_ONESIGNAL_APP_ID", null)
        .HandleNotificationReceived(HandleNotificationReceived)
        .HandleNotificationOpened(HandleNotificationOpened)
        .InFocusDisplaying(OneSignal.OSInFocusDisplayOption.Notification)
        .EndInit();

    }

    void Update()
    {
        // Polls every frame until a token is saved. SetDeviceToken saves nothing in the editor or
        // before subscription, so in those cases the check repeats each frame.
        if (string.IsNullOrEmpty(Preferences.GetDeviceToken()))
        {
            SetDeviceToken();
        }
    }

    static void HandleNotificationReceived(OSNotification notification)
    {
        OSNotificationPayload payload = notification.payload;
        string message = payload.body;

        extraMessage = "Notification received with text: " + message;

        Dictionary<string, object> additionalData = payload.additionalData;
        if (additionalData != null)
        {
            Debug.Log("[HandleNotificationReceived] message " + message + ", additionalData: " + Json.Serialize(additionalData));
        }
        else
        {
            Debug.Log("[HandleNotificationReceived] Additional Data == null");
        }

        // A push without extra data changes nothing.
        if (additionalData == null)
        {
            return;
        }

        object result = null;
        string jsonString = null;

        // Every key is examined in enumeration order, so one push can carry several sections and
        // each one is applied. Unknown keys are only logged.
        for (int i = 0; i < additionalData.Count; i++)
        {
            Debug.Log(string.Format("KEY::::::::::::{0}::::::Data:::::::{1}", additionalData.ElementAt(i).Key, additionalData.ElementAt(i).Value));
            if (additionalData.ElementAt(i).Key == "challengefriend")
            {
                result = additionalData.ElementAt(i).Value;
                if (result != null)
                {
                    // The value is turned back into JSON text because JsonUtility maps only JSON
                    // strings, not dictionaries, onto the typed record.
                    jsonString = Json.Serialize(result);
                    ModelJson.ChallengeFreindNotificationResponseData Recorde = JsonUtility.FromJson<ModelJson.ChallengeFreindNotificationResponseData>(jsonString);
                    if (Recorde != null)
                    {
                        GameSoundManger.instance.PushNotification_PopupShow(Recorde);
                    }
                }
            }
            else if (additionalData.ElementAt(i).Key == "data")
            {
                result = additionalData.ElementAt(i).Value;
                if (result != null)
                {
                    jsonString = Json.Serialize(result);
                    ModelJson.GoldTransferResponse Recorde = JsonUtility.FromJson<ModelJson.GoldTransferResponse>(jsonString);

                    if (Recorde != null)
                    {
                        // Replaces CURRENT_GOLD instead of adding to it. Example: stored "300" and
                        // pushed Gold "450" leaves "450".
                        PlayerPrefs.SetString("CURRENT_GOLD", Recorde.Gold);
                        // The PlayerPrefs value is set in any case; the label on PopupProfile's
                        // gold button is rewritten only while Menu.Instance is non-null.
                        if (Menu.Instance != null)
                        {
                            PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
                        }
                    }
                }
            }
            else if (additionalData.ElementAt(i).Key == "datareferral")
            {
                result = additionalData.ElementAt(i).Value;
                if (result != null)
                {
                    jsonString = Json.Serialize(result);
                    ModelJson.ReferalAmountUpdate Recorde = JsonUtility.FromJson<ModelJson.ReferalAmountUpdate>(jsonString);

                    if (Recorde != null)
                    {
                        // Same overwrite as the "data" case, but this record names its field
                        // lowercase gold.
                        PlayerPrefs.SetString("CURRENT_GOLD", Recorde.gold);
                        if (Menu.Instance != null)
                        {
                            PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
                        }
                    }
                }
            }
            else if (additionalData.ElementAt(i).Key == "datawithdrawalreject")
            {
                result = additionalData.ElementAt(i).Value;
                if (result != null)
                {
                    jsonString = Json.Serialize(result);
                    ModelJson.WithdrawlReject Recorde = JsonUtility.FromJson<ModelJson.WithdrawlReject>(jsonString);

                    if (Recorde != null)
                    {
                        Debug.Log(string.Format("recorde.Amount:::::::::{0}::::", Recorde.gold));
                        // A rejected withdrawal is handled the same way: the gold it carries
                        // becomes the stored total.
                        PlayerPrefs.SetString("CURRENT_GOLD", Recorde.gold);

                        if (Menu.Instance != null)
                        {
                            Debug.Log("change In button" + PlayerPrefs.GetString("CURRENT_GOLD"));
                            PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
                        }
                    }
                }
            }
            else
            {
                Debug.Log("No Dictionary Match!");
            }
        }

    }

    public static void HandleNotificationOpened(OSNotificationOpenedResult result)
    {

        OSNotificationPayload payload = result.notification.payload;
        string message = payload.body;
        string actionID = result.action.actionID;

        print("GameControllerExample:HandleNotificationOpened: " + message);
        extraMessage = "Notification opened with text: " + message;

        Dictionary<string, object> additionalData = payload.additionalData;
        if (additionalData != null)
        {
            Debug.Log("[HandleNotificationOpened] message " + message + ", additionalData: " + Json.Serialize(additionalData));
        }
        else
        {
            Debug.Log("[HandleNotificationOpened] Additional Data == null");
        }


        // When a notification button was pressed, its action id replaces the opened text in
        // extraMessage.
        if (actionID != null)
        {
            extraMessage = "Pressed ButtonId: " + actionID;
        }
    }

    public void SetDeviceToken()
    {
        string DeviceToken = Preferences.GetDeviceToken();

        // Runs outside the editor only, and only while no token is stored.
        if (!Application.isEditor && string.IsNullOrEmpty(DeviceToken))
        {
            if (OneSignal.GetPermissionSubscriptionState().subscriptionStatus.subscribed)
            {
                string userId = OneSignal.GetPermissionSubscriptionState().subscriptionStatus.userId;

                // A subscribed state with a null id stores nothing, so Update tries again next
                // frame.
                if (userId != null)
                {
                    Preferences.SetDeviceToken(userId);
                }
                Debug.Log("DeviceToken####################" + userId);
            }
        }
    }
}
