/*
 * Shows that Username declined the player's buddy request, rewriting the text every frame. Close
 * deactivates the notice without destroying it.
 */
using UnityEngine;
using UnityEngine.UI;

public class PushNotificationDataFieldsBuddyRequestDeclined : MonoBehaviour
{
    public string Username;
    public Image picture;
    public Text mSG;
    public GameObject Close_Btn;
    void Start()
    {
        Close_Btn.GetComponent<Button>().onClick.AddListener(() =>
        {
            Debug.Log("Reject Clicked");
            gameObject.SetActive(false);
        });
    }
    void Update()
    {
        mSG.text = Username + " has Declined your buddy request.";
    }
}
