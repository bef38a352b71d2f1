using UnityEngine;
using UnityEngine.UI;

public class PopupFriendsInactive : MonoBehaviour
{
  public Button ButtonFriendsInactive;
  public Button ButtonClosePopup;
  public GameObject ImagePopupBg;
  public GameObject ImageFriendsInactivePopup;

  /// <summary>
  /// Only the close button gets a listener here; closing hides both the background and the popup.
  /// </summary>
  void Start()
  {
    ButtonClosePopup.onClick.AddListener(() =>
    {
      CloseProfilePopup();
    });
  }

  private void Update()
  {
  }

  private void OpenProfilePopup()
  {
    ImagePopupBg.SetActive(true);
    ImageFriendsInactivePopup.SetActive(true);
  }

  private void CloseProfilePopup()
  {
    ImagePopupBg.SetActive(false);
    ImageFriendsInactivePopup.SetActive(false);
  }
}
