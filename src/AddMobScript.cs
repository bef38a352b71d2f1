/*
 * Shows a rewarded video ad through Google Mobile Ads and asks the game server to credit bonus
 * gold when the ad reports a reward. Start waits one second, publishes the static instance,
 * attaches handlers to the shared RewardBasedVideoAd singleton and starts the first load, so
 * callers must not use instance before then. StartVideoAdd checks reachability and then connection
 * speed before showing a loaded ad; with no ad ready it shows a message and loads again. A closed
 * ad or a failed load also starts a new load, so an ad can be ready for the next tap. The reward
 * handler sends the redeem call, stores the server's gold total in PlayerPrefs and refreshes the
 * profile labels.
 */
using GoogleMobileAds.Api;
using System;
using System.Collections;
using UnityEngine;

public class AddMobScript : MonoBehaviour
{
    private bool isRewarded;
    private bool isTimeComplet;
    /// <summary>
    /// Set only after the one-second wait in Start, so it stays null for the object's first second.
    /// </summary>
    public static AddMobScript instance;
    private RewardBasedVideoAd rewardBasedVideo;

    public AddMobScript()
    {
    }



    public IEnumerator Start()
    {
        // Handler subscription and the first load are held back by this wait, along with
        // publishing instance.
        yield return new WaitForSeconds(1f);
        instance = this;
        // The handlers attach to a shared singleton and stay attached beyond this component;
        // OnDestroy detaches only the reward handler.
        rewardBasedVideo = RewardBasedVideoAd.Instance;
        rewardBasedVideo.OnAdLoaded += HandleRewardBasedVideoLoaded;
        rewardBasedVideo.OnAdFailedToLoad += HandleRewardBasedVideoFailedToLoad;
        rewardBasedVideo.OnAdOpening += HandleRewardBasedVideoOpened;
        rewardBasedVideo.OnAdStarted += HandleRewardBasedVideoStarted;
        rewardBasedVideo.OnAdRewarded += HandleRewardBasedVideoRewarded;
        rewardBasedVideo.OnAdClosed += HandleRewardBasedVideoClosed;
        rewardBasedVideo.OnAdLeavingApplication += HandleRewardBasedVideoLeftApplication;
        RequestRewardedVideo();
    }

    // The ad is one for the whole app: a Menu opened again must not redeem one video twice.
    private void OnDestroy()
    {
        // The null check covers a destroy that happens before Start's wait has ended and the
        // singleton has been fetched.
        if (rewardBasedVideo != null) rewardBasedVideo.OnAdRewarded -= HandleRewardBasedVideoRewarded;
    }

    private void RequestRewardedVideo()
    {
        string adUnitId = "YOUR_REWARDED_AD_UNIT_ID";
        // Each call starts a new load with a default request; the close and failure handlers both
        // call it again.
        rewardBasedVideo.LoadAd(new AdRequest.Builder().Build(), adUnitId);
    }

    public void StartVideoAdd()
    {
        // Two gates run in order: an immediate connectivity check, then a speed-test coroutine
        // whose success callback is the only path that touches the ad.
        if (InternetChecker.CheckInternet())
        {
            StartCoroutine(new InternetChecker().CheckConnectionSpeed(delegate (string Responce) {
                if (rewardBasedVideo.IsLoaded())
                {
                    isRewarded = false;
                    Debug.Log("rewardBasedVideo.Show();");
                    // The loader panel is hidden only on the path that actually shows an ad.
                    Menu.Instance.LoaderPanel.SetActive(false);
                    rewardBasedVideo.Show();
                    Debug.Log("Video Loaded");
                }
                else
                {
                    isRewarded = false;
                    Menu.Instance.ShowMessagePopup("Video not loaded, Please wait and Try Again!");
                    // A fresh load starts here, so the user can tap again once it finishes.
                    RequestRewardedVideo();
                }
            }, delegate (string Responce) {
                Menu.Instance.ShowMessagePopup("Internet speed is too slow");
            }));
        }
        else
        {
            Menu.Instance.ShowMessagePopup("No internet connection");
        }
    }


    public IEnumerator ThisWillBeExecutedOnTheMainThread()
    {
        yield return null;
    }

    public void HandleRewardBasedVideoLeftApplication(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoClosed(object sender, EventArgs args)
    {
        // Starting a load as soon as the ad closes lets the next StartVideoAdd find a ready ad.
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoStarted(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoOpened(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoFailedToLoad(object sender, AdFailedToLoadEventArgs args)
    {
        // The load is retried at once; nothing in this class delays or counts the retries.
        RequestRewardedVideo();
    }

    public void HandleRewardBasedVideoLoaded(object sender, EventArgs args)
    {
    }

    public void HandleRewardBasedVideoRewarded(object sender, Reward args)
    {
        // The client only reports that the reward fired; the server response decides the bonus
        // amount and the new total.
        ReedemVideoBonusCall();
    }

    public void ReedemVideoBonusCall()
    {
        PopupProfile.Instance.RClient.ReedemVideoBonus(delegate (string JsonResponce) {
            ModelJson.ReedemVideoBonus json = JsonUtility.FromJson<ModelJson.ReedemVideoBonus>(JsonResponce);
            // success is compared as the string "true", so any other value, including a missing
            // one, takes the message branch.
            if (json.success == "true")
            {
                ModelJson.ReedemVideoBonusData data = json.data;
                // The server's total replaces the stored gold instead of the bonus being added
                // locally, so both labels below show the server's figure.
                PlayerPrefs.SetString(Constants.CURRENT_GOLD, data.totalGold);
                // The gold button shows its amount through the Text component on its first child.
                PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<UnityEngine.UI.Text>().text = PlayerPrefs.GetString(Constants.CURRENT_GOLD);
                PopupProfile.Instance.CurrentGold.text = PlayerPrefs.GetString(Constants.CURRENT_GOLD);
                Menu.Instance.ShowMessagePopup("Congratulations! You have been Rewarded by " + data.bonusGold + " Gold");
            }
            else
            {
                Menu.Instance.ShowMessagePopup(json.message);
            }
        }, delegate (string JsonResponce) {
            // A failed request hands on the error text, not JSON.
            Menu.Instance.ShowMessagePopup(JsonResponce);
        });
    }
}
