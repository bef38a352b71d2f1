/*
 * Plays a one-on-one online game and sends chat both ways. A typed line, a quick-chat text and an
 * emoji from the other device must show in that player's slot 2 of PlayerChatBox and
 * PlayerEmojiBox on this board. Every typed line is also added to the chat list as "name : text".
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

namespace Tests
{
    /// <summary>Chat in an online game.</summary>
    public class InGameChatTests : OneOnOneGameTest
    {
        static Transform ChatList { get { return ChatHandeller.Instance.PlayerchatParent.transform; } }

        /// <summary>
        /// Null while the bubble is hidden, so a wait for a given text keeps going until the bubble
        /// is shown with it.
        /// </summary>
        static string Bubble(GameObject box) { return box.activeSelf ? box.transform.GetChild(0).GetComponent<Text>().text : null; }

        [Fact]
        public void ATypedMessageAQuickChatTextAndAnEmojiReachTheOtherAndAnEmptyMessageIsNotSent()
        {
            PlayOneOnOne();
            Do("click ButtonChat");
            Do("type InputMessage Hello from Red");
            Do("click ButtonSend");
            Assert.Null(Find("ChatPopup"));
            Until(() => ChatList.childCount == 1, "this player's line in the chat list");
            Assert.Equal(MyName + " : Hello from Red", ChatList.GetChild(0).GetChild(0).GetComponent<Text>().text);
            Other.Send("click ButtonChat");
            Other.WaitForScreen("TextChat: \"" + MyName + " : Hello from Red\"", Wait, Host);

            Other.Send("type InputMessage Hi there", "click ButtonSend");
            Until(() => Bubble(GameBoardSetup.instance.PlayerChatBox[2]) == "Hi there", "the other's message by its name");
            Until(() => ChatList.childCount == 2, "the other's line in the chat list");
            Assert.Equal(OtherName + " : Hi there", ChatList.GetChild(1).GetChild(0).GetComponent<Text>().text);
            Other.Send("click ButtonEmoji", "click ChatText");
            Until(() => Bubble(GameBoardSetup.instance.PlayerChatBox[2]) == "Hello!", "the other's quick-chat text");
            Other.Send("click ButtonEmoji", "click Emoji_2");
            Until(() => GameBoardSetup.instance.PlayerEmojiBox[2].activeSelf, "the other's emoji");
            Assert.Equal("Emoji_2", GameBoardSetup.instance.PlayerEmojiBox[2].transform.GetChild(0).GetComponent<Image>().sprite.name);
            Assert.Contains("[emoji Emoji_2]", Host.Show());

            Do("click ButtonChat");
            Do("click ButtonSend");
            Assert.NotNull(Find("ChatPopup"));
            // Runs a full second of real time, since the condition never holds, to give a wrongly
            // sent empty message time to arrive before the list is counted.
            HostProcess.RunInRealTime(Host, () => false, 1);
            Assert.Equal(2, ChatList.childCount);
            Assert.Empty(Engine.Errors);
        }
    }
}
