/*
 * Shows the chat and emoji controls in multiplayer games and sends typed chat text through
 * MultiplayerGameController. While the chat or emoji panel is open, the dice collider is switched
 * off. It is switched back on only for a human player whose PlayerTurnIndex is 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChatHandeller : MonoBehaviour
{
    public static ChatHandeller Instance;
    public Button ButtonSendMessage;
    public InputField Message;
    public GameObject PlayerchatPrefabs;
    public GameObject PlayerchatParent;

    public GameObject EmojiButton;
    public GameObject ChatButton;
    void Start()
    {
        if (Constants.GamePlay == "GamePlay_MultiPlayer")
        {
            EmojiButton.SetActive(true);
            // GetInt returns 0 for a key that was never stored, so the chat button shows until
            // "GameChatOn" holds a nonzero value.
            if (PlayerPrefs.GetInt("GameChatOn") == 0)
            {
                ChatButton.SetActive(true);
            }
        }
        Instance = this;
        ButtonSendMessage.onClick.AddListener(() =>
        {
            // Empty input is ignored, so no blank message is raised.
            if (!string.IsNullOrEmpty(Message.text))
            {
                SendMessage();
            }
        });
    }

    void SendMessage()
    {
        MultiplayerGameController.Instance.RaiseEventSendMessage(Message.text);
        Message.text = null;
        ChatEmojiPanelOff();
        GameBoardSetup.instance.ChatPopup.SetActive(false);
    }

    public void ChatEmojiPanelOn()
    {
        // With the collider disabled, the dice can't be clicked while the panel is open.
        DiceController.instance.Dice.GetComponent<BoxCollider>().enabled = false;
    }

    public void ChatEmojiPanelOff()
    {
        // In any other case the collider stays disabled after the panel closes.
        if (MultiplayerGameController.Instance.AutoPlay == false && GameBoardSetup.PlayerTurnIndex == 0)
        {
            DiceController.instance.Dice.GetComponent<BoxCollider>().enabled = true;
        }
    }
}
