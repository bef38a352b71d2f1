/*
 * Starts a league match from a button. A click with a non-empty TableCode stores the room code for
 * the private-table flow, sets the static LeagueGame flag and opens the private table. Update then
 * waits for Photon to be connected and ready before GameAutoJoin joins or creates the room. A
 * coroutine started on enable hides the button's image and first child after WaitMinutes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartLeagueGame : MonoBehaviour
{

  public string BetAmount;
  public string TableCode;
  public string WinGoldAmt;
  public bool once = false;
  public Button StartBtnLeague;
  public short WaitMinutes;

  public static bool LeagueGame = false;
  // The click listener this enable added, taken off again on disable.
  UnityEngine.Events.UnityAction StartClicked;


  private void OnEnable()
  {
    once = false;
    StartCoroutine(WAITDISABLE());
    // The lambda is kept in StartClicked so OnDisable can remove this exact delegate; otherwise
    // each re-enable would add another listener.
    StartBtnLeague.onClick.AddListener(StartClicked = () =>
    {
      Debug.Log("StartBtnLeague Clicked");
      if (!string.IsNullOrEmpty(TableCode))
      {
        once = true;
        Menu.Instance.LoaderPanel.SetActive(true);
        PopupVariationPrivateTable.RoomCode = TableCode;
        PopupVariationPrivateTable.RoomCodeCreated = true;
        LeagueGame = true;
        CreateORJoinTableChallenege();
      }
    });
  }

  private void OnDisable()
  {
    StartBtnLeague.onClick.RemoveListener(StartClicked);
  }

  private void Update()
  {
    if (PhotonNetwork.connectedAndReady && once)
    {
      // once is cleared before joining, so one click leads to a single join attempt even though
      // Update runs every frame.
      once = false;
      GameAutoJoin();
    }
  }

  private void CreateORJoinTableChallenege()
  {
    Menu.Instance.OnPrivateTableBtnClicked();
  }

  public void GameAutoJoin()
  {
    Debug.Log("GameJoin...............");
    if (InternetChecker.CheckInternet())
    {
      StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
      {
        if (PhotonNetwork.connectedAndReady)
        {
          Debug.Log("Internet speed is good.......");
          if (PhotonNetwork.inRoom)
          {
            PhotonNetwork.LeaveRoom();
          }
          if (PhotonNetwork.insideLobby)
          {
            PhotonNetwork.LeaveLobby();
          }
          Utility.SetProfieToPhotonPlayer();
          Constants.GameMode = "Classic";
          BetAmount = "0";
          PhotonManager.Instance.JoinOrCreateRoom("private_table", TableCode, 4, Constants.GameMode, BetAmount);
        }
      }, (string Responce) =>
      {
        Debug.Log("Internet speed is too slow.......");
        Menu.Instance.ShowMessagePopup("Internet speed is too Slow");
      }));
    }
    else
    {
      Debug.Log("Internet not Connected.......");
      Menu.Instance.ShowMessagePopup("Internet not Connected");
    }
  }

  public IEnumerator WAITDISABLE()
  {
    yield return new WaitForSeconds(0.1f);
    // For example, WaitMinutes 5 gives 300 s, so the button is hidden about 300.1 s after enable.
    // Disabling the object stops the coroutine, and re-enabling restarts the full wait.
    float seconds = WaitMinutes * 60;
    yield return new WaitForSeconds(seconds);
    StartBtnLeague.gameObject.GetComponent<Image>().enabled = false;
    StartBtnLeague.transform.GetChild(0).gameObject.SetActive(false);
  }
}
