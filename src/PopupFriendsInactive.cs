/*
 * Toggles the inactive-friends popup together with its background. Start wires only the close
 * button, which deactivates both. Opening and closing always switch the two objects as a pair.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopupFriendsInactive : MonoBehaviour
{
  public Button ButtonFriendsInactive;
  public Button ButtonClosePopup;
  public GameObject ImagePopupBg;
  public GameObject ImageFriendsInactivePopup;

  void Start()
  {
    ButtonClosePopup.onClick.AddListener(() =>
    {
      CloseFriendsInactivePopup();
    });
  }

  private void Update()
  {
  }

  private void OpenFriendsInactivePopup()
  {
    ImagePopupBg.SetActive(true);
    ImageFriendsInactivePopup.SetActive(true);
  }

  private void CloseFriendsInactivePopup()
  {
    ImagePopupBg.SetActive(false);
    ImageFriendsInactivePopup.SetActive(false);
  }
}
