/*
 * Sends the clicked button's name as an emoji message to the other players, then closes the emoji
 * popup.
 */
using UnityEngine;
using UnityEngine.UI;

public class EmojiHandeller : MonoBehaviour
{

    [SerializeField]
    public Button EmojiButton;

    // Start is called before the first frame update
    void Start()
    {
        EmojiButton.onClick.AddListener(() => { SendEmojiMessage(); });
    }

    public void SendEmojiMessage()
    {
        MultiplayerGameController.Instance.RaiseEventSendEmojiMessage(EmojiButton.name);

        // When auto-play is off and it is player index 0's turn, the die collider is turned back
        // on so that player can roll.
        if (!MultiplayerGameController.Instance.AutoPlay && GameBoardSetup.PlayerTurnIndex == 0)
        {
            DiceController.instance.Dice.GetComponent<BoxCollider>().enabled = true;
        }

        GameBoardSetup.instance.EmojiPopup.SetActive(false);
    }
}
