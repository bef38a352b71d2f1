/*
 * Fetches Facebook friends and buddies from the server and fills two lists with one prefab row per
 * person. A click on the friends button, when online, shows the loader and runs GetFbFreindList.
 * GetFbFreindList and GetBuddyFreindList share one pattern: a connectivity check, then a
 * speed-check coroutine, then a RestClient call whose reply is parsed with JsonUtility and handed
 * to ShowData or ShowDataBuddy. Those methods clear the parent found by tag and instantiate a row
 * per record, and each row's photo is downloaded by its own LoadImage coroutine.
 */
using AssemblyCSharp;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendsActive : MonoBehaviour
{
  [Header("Profile Scripts Use")]
  public RestClient RClient;
  public Button ButtonFriendsActive;
  public Button ButtonClosePopup;
  public GameObject ImagePopupBg;
  public GameObject ImageFriendsActivePopup;
  public GameObject FreindData_Prefab;

  void Start()
  {
    ButtonFriendsActive.onClick.AddListener(() =>
    {
      if (!Constants.Offline)
      {
        OpenFriendsPopup();
      }
      else
      {
        Menu.Instance.GoOnlinePopup.SetActive(true);
      }
    });
    ButtonClosePopup.onClick.AddListener(() =>
    {
      CloseFriendsPopup();
    });
  }

  private void Update()
  {
  }

  private void OpenFriendsPopup()
  {
    Menu.Instance.LoaderPanel.SetActive(true);
    GetFbFreindList();
  }

  private void CloseFriendsPopup()
  {
    ImagePopupBg.SetActive(false);
    ImageFriendsActivePopup.SetActive(false);
  }

  public void GetFbFreindList()
  {
    if (InternetChecker.CheckInternet())
    {
      // The request only starts once CheckConnectionSpeed reports an adequate speed; the second
      // lambda handles a slow link and shows its own message.
      StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
      {
        RClient.GetFacebookFreindList((string JsonResponce) =>
        {
          // The popup is opened and the loader hidden only in this reply callback, before parsing,
          // so the popup also appears when the reply reports failure.
          ImagePopupBg.SetActive(true);
          ImageFriendsActivePopup.SetActive(true);
          Menu.Instance.LoaderPanel.SetActive(false);
          Debug.Log("JsonResponce" + JsonResponce);
          ModelJson.FreindsList friendsList = JsonUtility.FromJson<ModelJson.FreindsList>(JsonResponce);
          // Rows are rebuilt only when success is true and data is present; a successful reply
          // with no data leaves the previous rows in place.
          if (friendsList.success)
          {
            List<ModelJson.FreindListResponseData> FreindDta = friendsList.data;
            if (FreindDta != null)
            {
              ShowData(FreindDta);
            }
          }
          else
          {
            Menu.Instance.ShowMessagePopup("Error");
          }
        }, (string JsonResponce) =>
        {
          Menu.Instance.ShowMessagePopup("Failure");
        });
      }, (string Responce) =>
      {
        Debug.Log("Internet speed is too slow.......");
        Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
      }));
    }
    else
    {
      Debug.Log("Internet not Connected.......");
      Menu.Instance.ShowMessagePopup("No Internet Connection");
    }
  }

  public void ShowBuddies()
  {
    GetBuddyFreindList();
  }

  public void GetBuddyFreindList()
  {
    if (InternetChecker.CheckInternet())
    {
      StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
      {
        // Unlike the friends flow, this path does not open the popup or touch the loader; it only
        // refreshes the Buddy list.
        RClient.BuddyFreindList((string JsonResponce) =>
        {
          Debug.Log("JsonResponce" + JsonResponce);
          ModelJson.BuddyList buddyList = JsonUtility.FromJson<ModelJson.BuddyList>(JsonResponce);
          if (buddyList.success)
          {
            List<ModelJson.BuddyListResponseData> FreindDta = buddyList.data;
            if (FreindDta != null)
            {
              ShowDataBuddy(FreindDta);
            }
          }
          else
          {
            Menu.Instance.ShowMessagePopup("Error");
          }
        }, (string JsonResponce) =>
        {
          Menu.Instance.ShowMessagePopup("Failure");
        });
      }, (string Responce) =>
      {
        Debug.Log("Internet speed is too slow.......");
        Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
      }));
    }
    else
    {
      Debug.Log("Internet not Connected.......");
      Menu.Instance.ShowMessagePopup("No Internet Connection");
    }
  }

  public void ShowDataBuddy(List<ModelJson.BuddyListResponseData> FreindDta)
  {
    // FindGameObjectWithTag runs on each use and must find an active object tagged Buddy;
    // otherwise the .transform access throws a NullReferenceException.
    if (GameObject.FindGameObjectWithTag("Buddy").transform.childCount > 0)
    {
      foreach (Transform child in GameObject.FindGameObjectWithTag("Buddy").transform) //Destroy OLD first
      {
        // Destroy is deferred to the end of the frame, so the old rows still exist while the new
        // ones are added below.
        Destroy(child.gameObject);
      }
    }

    foreach (var CurrentRecorde in FreindDta)
    {
      ShowRecordsBuddyData(FreindData_Prefab, "Buddy", CurrentRecorde);
    }
  }


  public void ShowRecordsBuddyData(GameObject PrefabToBeInstantiated, string ParentTagName, ModelJson.BuddyListResponseData CurrentRecorde)
  {
    GameObject go = Instantiate(PrefabToBeInstantiated);
    // Passing false for worldPositionStays keeps the prefab's local position, scale and anchors
    // under the list parent instead of preserving its world placement.
    go.transform.SetParent(GameObject.FindGameObjectWithTag(ParentTagName).transform, false);
    go.GetComponent<FreinddataFields>().Text_UserName.text = CurrentRecorde.name;
    go.GetComponent<FreinddataFields>().User_ID.text = CurrentRecorde.userId;
    go.GetComponent<FreinddataFields>().FACEBOOK_ID.text = CurrentRecorde.facebookId;
    StartCoroutine(LoadImage(CurrentRecorde.pic, go.GetComponent<FreinddataFields>().Sprite_UserPhoto));
  }

  public void ShowData(List<ModelJson.FreindListResponseData> FreindDta)
  {
    if (GameObject.FindGameObjectWithTag("Freind").transform.childCount > 0)
    {
      foreach (Transform child in GameObject.FindGameObjectWithTag("Freind").transform) //Destroy OLD first
      {
        Destroy(child.gameObject);
      }
    }

    foreach (var CurrentRecorde in FreindDta)
    {
      ShowRecordsData(FreindData_Prefab, "Freind", CurrentRecorde);
    }
  }

  public void ShowRecordsData(GameObject PrefabToBeInstantiated, string ParentTagName, ModelJson.FreindListResponseData CurrentRecorde)
  {
    GameObject go = Instantiate(PrefabToBeInstantiated);
    go.transform.SetParent(GameObject.FindGameObjectWithTag(ParentTagName).transform, false);
    go.GetComponent<FreinddataFields>().Text_UserName.text = CurrentRecorde.name;
    go.GetComponent<FreinddataFields>().User_ID.text = CurrentRecorde.userId;
    go.GetComponent<FreinddataFields>().FACEBOOK_ID.text = CurrentRecorde.facebookId;
    StartCoroutine(LoadImage(CurrentRecorde.pic, go.GetComponent<FreinddataFields>().Sprite_UserPhoto));
  }

  /// <summary>
  /// Downloads Url with the legacy WWW class and, if it loaded without error, replaces the image's
  /// sprite with one covering the whole texture; on error the existing sprite stays. The pivot
  /// Vector2.zero is the sprite's bottom-left corner.
  /// </summary>
  public IEnumerator LoadImage(String Url, Image TargetImage)
  {
    WWW www = new WWW(Url);
    yield return www;
    if (www.error == null)
    {
      Texture2D t = www.texture;
      TargetImage.sprite = Sprite.Create(t, new Rect(0, 0, t.width, t.height), Vector2.zero);
    }
    www.Dispose();
  }
}
