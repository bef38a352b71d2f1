/*
 * Sends a preset chat phrase when its button is clicked, then closes the emoji popup. It
 * re-enables the dice under the same autoplay and turn test that ChatHandeller uses.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatTexthandeller : MonoBehaviour
{
    public Button ChatTextButton;
    void Start()
    {
        ChatTextButton.onClick.AddListener(() =>
        {
            SendChatTextMessage();
        });
    }

    public void SendChatTextMessage()
    {
        // The message text is the label on the button's first child.
        MultiplayerGameController.Instance.RaiseEventSendChatMessage(ChatTextButton.transform.GetChild(0).GetComponent<Text>().text);
        if (MultiplayerGameController.Instance.AutoPlay == false && GameBoardSetup.PlayerTurnIndex == 0)
        {
            DiceController.instance.Dice.GetComponent<BoxCollider>().enabled = true;
        }
        GameBoardSetup.instance.EmojiPopup.SetActive(false);
    }
}
