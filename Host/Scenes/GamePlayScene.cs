/*
 * Builds the GamePlay scene in code. It creates the board track, one container per seat with its
 * pins, home column and win box, the player panels, dice, sounds and popups, and sets every
 * component field and button listener before anything runs. Board is registered as the host's text
 * view; it later reads the live state of these objects through GameBoardSetup.instance,
 * PinMovement and DiceController. Each seat's PinPath holds 58 cells: 51 shared track squares,
 * starting 13 squares further round for each seat, then six home-column cells and the win box.
 */
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The GamePlay scene: the board (a 52-square track shared by four pin containers, each with its
    /// home column and win box), the pins, the dice, the player panels, the popups, chat and emoji,
    /// and the MultiplayerGameController (inactive; GameBoardSetup turns it on online). Containers
    /// and pins are named after the colour of their seat, e.g. PinContainer_Red and Red_Pin_1.
    /// </summary>
    public static class GamePlayScene
    {
        /// <summary>
        /// Indexed by colour index, not by seat; GameBoardSetup.GetPlayerColorIndex maps a seat to
        /// its colour.
        /// </summary>
        public static readonly string[] ColorNames = { "Red", "Yellow", "Green", "Blue" };

        /// <summary>Track squares (counted from the Red seat's start square) that are safe.</summary>
        static readonly int[] SafeSquares = { 0, 8, 13, 21, 26, 34, 39, 47 };

        public static void Build()
        {
            // Set first, so show can call Board at any time. Board returns an empty string until
            // GameBoardSetup.instance is set.
            GameHost.ShowBoard = Board;
            Transform canvas = Ui.Obj("Canvas").transform;
            Transform board = Ui.Obj("Board").transform;
            Transform prefabs = Ui.Obj("Prefabs").transform;
            // Two materials per colour, e.g. RedCell and Red_Block, handed to GameBoardSetup in
            // colour-index order.
            Material[] cellColors = new Material[4], blockCells = new Material[4];
            for (int i = 0; i < 4; i++)
            {
                cellColors[i] = new Material(ColorNames[i] + "Cell");
                blockCells[i] = new Material(ColorNames[i] + "_Block");
            }

            GameBoardSetup setup = Ui.Obj("GameBoardSetup").AddComponent<GameBoardSetup>();
            setup.Material_BoardContainerCellColors = cellColors;
            setup.Material_BoardBlockCells = blockCells;

            // Built before the home-column cells, because each cell's Kill1ToEnterHnadeller is
            // given this popup.
            GameObject kill1Popup = Ui.Obj("PopupKill1ToEnter", canvas, false);
            Ui.Text(kill1Popup.transform, "TextMessage", "Capture a pin to enter your home column");
            Ui.Button(kill1Popup.transform, "ButtonOk", "OK").onClick.AddPersistentListener(kill1Popup, "SetActive", false);

            GameObject[] track = new GameObject[52];
            for (int i = 0; i < 52; i++)
            {
                track[i] = Cell(board, "Square_" + i, new Material("WhiteCell"), new Vector3(i, 0, 0));
                // Squares in SafeSquares get the StopPoint tag, which Where reads back to print
                // "safe". The list repeats every 13 squares (0 and 8, 13 and 21, and so on), so
                // every seat meets safe squares at the same steps from its start.
                if (System.Array.IndexOf(SafeSquares, i) >= 0) track[i].tag = "StopPoint";
            }

            // Arrays of four, one slot per seat c, filled by the loop below.
            setup.GameObject_PinContainer = new GameObject[4];
            setup.Text_PlayerName = new Text[4];
            setup.PlayerProfilePhoto = new Image[4];
            setup.PlayerCountryPhoto = new Image[4];
            setup.PlayerTimerImage = new Image[4];
            setup.PlayerChatBox = new GameObject[4];
            setup.PlayerEmojiBox = new GameObject[4];
            setup.LeftPlayerPanel = new GameObject[4];
            GameObject[] ranks = new GameObject[4];
            for (int c = 0; c < 4; c++)
            {
                // Array slots follow the seat c, while names and materials follow the colour this
                // returns.
                int colour = GameBoardSetup.GetPlayerColorIndex(c);
                string name = ColorNames[colour];
                GameObject containerObject = Ui.Obj("PinContainer_" + name, board);
                containerObject.AddComponent<MeshRenderer>().material = cellColors[colour];
                // Seat reads this ColorIndex back to print the colour name.
                containerObject.AddComponent<PlayerContainerHandller>().ColorIndex = colour;
                PinContainerHandller container = containerObject.AddComponent<PinContainerHandller>();
                container.ContanerIndex = c;
                container.PinPath = new GameObject[58];
                // Path steps 0 to 50 walk 51 track squares from this seat's start, wrapping at 52.
                // For seat 1, step 0 is Square_13 and step 50 is Square_11, since 13 + 50 = 63 and
                // 63 mod 52 = 11.
                for (int k = 0; k <= 50; k++) container.PinPath[k] = track[(13 * c + k) % 52];
                for (int k = 51; k <= 56; k++)
                {
                    // Steps 51 to 56 are the colour's six home-column cells, _HomeColumn_1 to
                    // _HomeColumn_6. They are placed at x = 100 + 10c onward, apart from the
                    // track's x range of 0 to 51.
                    GameObject cell = Cell(board, name + "_HomeColumn_" + (k - 50), cellColors[colour], new Vector3(100 + 10 * c + k - 50, 0, 0));
                    cell.AddComponent<BoxCollider>();
                    Kill1ToEnterHnadeller kill1 = cell.AddComponent<Kill1ToEnterHnadeller>();
                    kill1.PopupOpenkill1enter = kill1Popup;
                    kill1.PinContainerHandller = container;
                    kill1.MaterialsCellnormalcolor = cellColors;
                    container.PinPath[k] = cell;
                }
                // Step 57, the last index of PinPath, is the win box.
                container.PinPath[57] = Cell(board, name + "_WinBox", cellColors[colour], new Vector3(100 + 10 * c + 7, 0, 0));

                container.Pins = new GameObject[4];
                for (int j = 0; j < 4; j++)
                {
                    // Each pin has its own home marker at x = 200 + 10c + j and starts on it, with
                    // its collider disabled.
                    Transform home = Ui.Obj(name + "_Home_" + (j + 1), containerObject.transform).transform;
                    home.localPosition = new Vector3(200 + 10 * c + j, 0, 0);
                    GameObject pin = Ui.Obj(name + "_Pin_" + (j + 1), containerObject.transform);
                    pin.tag = "Pin";
                    pin.transform.localPosition = home.localPosition;
                    pin.AddComponent<MeshRenderer>().material = cellColors[colour];
                    pin.AddComponent<BoxCollider>().enabled = false;
                    PinHandeller handeller = pin.AddComponent<PinHandeller>();
                    handeller.PinHomePosition = home;
                    handeller.BaseBoard = Ui.Obj("Base", home);
                    container.Pins[j] = pin;
                }
                setup.GameObject_PinContainer[c] = containerObject;

                Transform panel = Ui.Obj("PlayerPanel_" + name, canvas).transform;
                setup.Text_PlayerName[c] = Ui.Text(panel, "TextPlayerName");
                setup.PlayerProfilePhoto[c] = Ui.Image(panel, "ProfilePhoto");
                // The profile button exists only in multiplayer, and it passes the seat index c to
                // ShowPlayerProfile.
                if (Constants.GamePlay == Constants.GamePlay_MultiPlayer)
                    setup.PlayerProfilePhoto[c].gameObject.AddComponent<Button>().onClick.AddPersistentListener(setup, "ShowPlayerProfile", c);
                setup.PlayerCountryPhoto[c] = Ui.Image(panel, "CountryFlag");
                setup.PlayerTimerImage[c] = Ui.Image(panel, "TimerImage");
                setup.PlayerTimerImage[c].fillAmount = 0;
                setup.PlayerChatBox[c] = Ui.Obj("ChatBox", panel, false);
                Ui.Text(setup.PlayerChatBox[c].transform, "TextChat");
                setup.PlayerEmojiBox[c] = Ui.Obj("EmojiBox", panel, false);
                Ui.Image(setup.PlayerEmojiBox[c].transform, "ImageEmoji");
                setup.LeftPlayerPanel[c] = Ui.Obj("LeftPlayerPanel", panel, false);
                // One hidden rank badge per seat, handed to PinMovement as PlayersToAssignRank.
                ranks[c] = Ui.Obj("Rank", panel, false);
                Ui.Text(ranks[c].transform, "TextRank");
            }

            // GameBoardSetup receives the holder rather than the Dice itself; Board finds the
            // DiceController again as the holder's child 0.
            GameObject diceHolder = Ui.Obj("DiceHolder", board);
            GameObject dice = Ui.Obj("Dice", diceHolder.transform);
            dice.tag = "Dice";
            dice.AddComponent<MeshRenderer>().material = cellColors[0];
            dice.AddComponent<BoxCollider>();
            DiceController diceController = dice.AddComponent<DiceController>();
            diceController.Dice = dice;
            diceController.DiceRollAnimation = dice.AddComponent<Animator>();
            diceController.ParticlesOnSix = Ui.Obj("ParticlesOnSix", diceHolder.transform, false);
            setup.GameObject_Dice = new[] { diceHolder };

            setup.PrefabCircleRoundPin = Ui.Obj("PrefabCircleRoundPin", prefabs);
            setup.PrefabCircleRoundPin.AddComponent<MeshRenderer>().material = new Material("CircleRound");

            PinMovement pinMovement = Ui.Obj("PinMovement").AddComponent<PinMovement>();
            pinMovement.PlayersToAssignRank = ranks;

            GameSoundManger sounds = Ui.Obj("GameSoundManger").AddComponent<GameSoundManger>();
            sounds.DiceRoll = Ui.Obj("DiceRoll", sounds.transform).AddComponent<AudioSource>();
            sounds.Got6OnDice = Ui.Obj("Got6OnDice", sounds.transform).AddComponent<AudioSource>();
            sounds.WinnerScreen = Ui.Obj("WinnerScreen", sounds.transform).AddComponent<AudioSource>();

            BuildWinPopups(canvas, setup);
            BuildChatAndEmoji(canvas, prefabs, setup);
            BuildWinPrize(canvas);

            setup.ResponsePopup = ResponsePopup(canvas);
            setup.LoaderPanel = Ui.LoaderPanel(canvas, out GameObject _);
            setup.PlayerProfilePopup_GamePlay = Filled<PlayerProfileSetup_GamePlay>(canvas, "PlayerProfilePopup");
            setup.BuddyRequestSentNotification = Filled<PushNotificationDataFieldsBuddyRequest>(canvas, "BuddyRequestPopup");
            setup.BuddyRequestAcceptedNotification = Filled<PushNotificationDataFieldsBuddyRequestAccepted>(canvas, "BuddyRequestAcceptedPopup");
            setup.BuddyRequestDeniedNotification = Filled<PushNotificationDataFieldsBuddyRequestDeclined>(canvas, "BuddyRequestDeniedPopup");
            setup.RClient = Ui.RestClient();

            // Built inactive and without a parent, then handed to GameBoardSetup. Board prints its
            // TimeDuration, starting at 30 s and rounded up, as the turn time left online.
            GameObject multiplayer = Ui.Obj("MultiplayerGameController", null, false);
            MultiplayerGameController controller = multiplayer.AddComponent<MultiplayerGameController>();
            controller.ResponsePopup = setup.ResponsePopup;
            controller.TimeDuration = 30f;
            controller.PlayerAutoPlay = Ui.Obj("ToggleAutoPlay", canvas, false).AddComponent<Toggle>();
            setup.GameObject_MultiplayerGameController = multiplayer;
            // Built last, because its Yes button needs this controller.
            BuildExitPopup(canvas, setup, controller);
        }

        /// <summary>Escape opens the exit popup (ExitPopupTeamUp); Yes leaves: offline to the Menu, online through the leave events (team play: 12, then 15).</summary>
        static void BuildExitPopup(Transform canvas, GameBoardSetup setup, MultiplayerGameController controller)
        {
            GameObject popup = Ui.Obj("ExitPopup", canvas, false);
            // ExitPopupTeamUp on EscapeKey is given the popup it opens.
            Ui.Obj("EscapeKey", canvas).AddComponent<ExitPopupTeamUp>().popup = popup;
            Ui.Text(popup.transform, "TextMessage", "Do you want to leave the game?");
            Button yes = Ui.Button(popup.transform, "ButtonYes", "Yes");
            // The listener Yes gets is fixed at build time from Constants.GamePlay, so the game
            // mode has to be set before this scene is built.
            if (Constants.GamePlay == Constants.GamePlay_Local)
                yes.onClick.AddPersistentListener(setup, "GoToLobby");
            else
            {
                // In team play, the leave-team event is added first with PhotonNetwork.player.ID
                // as read now, then RaiseEventPlayerLeftRoom; listeners run in the order they were
                // added.
                if (Constants.IsTeamUpEnabled) yes.onClick.AddPersistentListener(controller, "RaiseEventLeaveTeamup", PhotonNetwork.player.ID);
                yes.onClick.AddPersistentListener(controller, "RaiseEventPlayerLeftRoom");
            }
            Ui.Button(popup.transform, "ButtonNo", "No").onClick.AddPersistentListener(popup, "SetActive", false);
        }

        /// <summary>
        /// Each call creates a child of the board with its own MeshRenderer. Track squares each get
        /// a new WhiteCell material, while home cells share their colour's material.
        /// </summary>
        static GameObject Cell(Transform board, string name, Material material, Vector3 position)
        {
            GameObject cell = Ui.Obj(name, board);
            cell.transform.localPosition = position;
            cell.AddComponent<MeshRenderer>().material = material;
            return cell;
        }

        /// <summary>The win popups; their Lobby buttons go back to the Menu (GameBoardSetup.GoToLobby).</summary>
        static void BuildWinPopups(Transform canvas, GameBoardSetup setup)
        {
            GameObject win = Ui.Obj("WinPopup", canvas, false);
            WinHandeler_PlayOffline offline = win.AddComponent<WinHandeler_PlayOffline>();
            offline.Partical = Ui.Obj("Partical", win.transform);
            offline.WinnerPlayersName = new Text[4];
            offline.WinnerPlayersPhoto = new Image[4];
            for (int i = 0; i < 4; i++)
            {
                // Four place rows, hidden at first, each holding a photo and TextPlace_n; the
                // handler's arrays run from Rank_1 at index 0.
                Transform row = Ui.Obj("Rank_" + (i + 1), win.transform, false).transform;
                offline.WinnerPlayersPhoto[i] = Ui.Image(row, "Photo");
                offline.WinnerPlayersName[i] = Ui.Text(row, "TextPlace_" + (i + 1));
            }
            offline.Button_Lobby = Ui.Button(win.transform, "ButtonLobby", "Lobby");
            offline.Button_Lobby.onClick.AddPersistentListener(setup, "GoToLobby");
            offline.Button_Share = Ui.Button(win.transform, "ButtonShare", "Share");
            setup.WinPopup = win;

            GameObject team = Ui.Obj("TeamUpWinPopup", canvas, false);
            WinHandeler_TeamUpOffline teamUp = team.AddComponent<WinHandeler_TeamUpOffline>();
            teamUp.Partical = Ui.Obj("Partical", team.transform);
            teamUp.WinnerTeamName = Ui.Text(team.transform, "TextWinnerTeam");
            teamUp.WinnerPlayersName = new Text[2];
            teamUp.WinnerPlayersPhoto = new Image[2];
            teamUp.LooserPlayersName = new Text[2];
            teamUp.LooserPlayersPhoto = new Image[2];
            for (int i = 0; i < 2; i++)
            {
                // The team popup's winner and loser rows, two of each, are active within the
                // still-inactive popup.
                Transform row = Ui.Obj("Winner_" + (i + 1), team.transform).transform;
                teamUp.WinnerPlayersPhoto[i] = Ui.Image(row, "Photo");
                teamUp.WinnerPlayersName[i] = Ui.Text(row, "TextWinner_" + (i + 1));
                row = Ui.Obj("Looser_" + (i + 1), team.transform).transform;
                teamUp.LooserPlayersPhoto[i] = Ui.Image(row, "Photo");
                teamUp.LooserPlayersName[i] = Ui.Text(row, "TextLooser_" + (i + 1));
            }
            teamUp.Button_Lobby = Ui.Button(team.transform, "ButtonLobby", "Lobby");
            teamUp.Button_Lobby.onClick.AddPersistentListener(setup, "GoToLobby");
            teamUp.Button_Share = Ui.Button(team.transform, "ButtonShare", "Share");
            setup.WinPopup_TeamUp_Offline = team;
        }

        /// <summary>The win prize button and its popup that an online game shows.</summary>
        static void BuildWinPrize(Transform canvas)
        {
            // The prize button starts hidden and, once shown, calls WinPrizePopup.WinPopup; its
            // popup object is handed over inactive.
            WinPrizePopup prize = Ui.Obj("WinPrize", canvas).AddComponent<WinPrizePopup>();
            Button button = Ui.Button(canvas, "ButtonWinPrize", "Prize");
            button.onClick.AddPersistentListener(prize, "WinPopup");
            button.gameObject.SetActive(false);
            prize.ButtonWinPrize = button.gameObject;
            prize.ButtonWinPrizePopup = Ui.Obj("ButtonWinPrizePopup", canvas, false);
            Ui.Text(prize.ButtonWinPrizePopup.transform, "TextMessage", "Win prize");
        }

        /// <summary>Chat and emoji (online only: their buttons stay hidden offline).</summary>
        static void BuildChatAndEmoji(Transform canvas, Transform prefabs, GameBoardSetup setup)
        {
            ChatHandeller chat = Ui.Obj("ChatHandeller", canvas).AddComponent<ChatHandeller>();
            GameObject chatPopup = Ui.Obj("ChatPopup", canvas, false);
            chat.Message = Ui.Input(chatPopup.transform, "InputMessage");
            chat.ButtonSendMessage = Ui.Button(chatPopup.transform, "ButtonSend", "Send");
            chat.PlayerchatParent = Ui.Obj("ChatList", chatPopup.transform);
            chat.PlayerchatPrefabs = Ui.Obj("PlayerChat", prefabs);
            Ui.Text(chat.PlayerchatPrefabs.transform, "TextChat");
            Button closeChat = Ui.Button(chatPopup.transform, "ButtonCloseChat", "Close");
            closeChat.onClick.AddPersistentListener(chatPopup, "SetActive", false);
            // Closing hides the popup and then calls ChatEmojiPanelOff. Opening, wired below,
            // shows it and then calls ChatEmojiPanelOn.
            closeChat.onClick.AddPersistentListener(chat, "ChatEmojiPanelOff");

            GameObject emojiPopup = Ui.Obj("EmojiPopup", canvas, false);
            // The quick-chat texts sit with the emoji: a text sent closes the emoji popup (ChatTexthandeller).
            foreach (string text in new[] { "Hello!", "Well played!", "Good luck!" })
            {
                // All three quick texts share the name ChatText, so Find, and with it click,
                // reaches only the first one that is active; Show still lists each with its label.
                Button quick = Ui.Button(emojiPopup.transform, "ChatText", text);
                quick.gameObject.AddComponent<ChatTexthandeller>().ChatTextButton = quick;
            }
            for (int i = 1; i <= 3; i++)
            {
                Button emoji = Ui.Button(emojiPopup.transform, "Emoji_" + i);
                emoji.gameObject.AddComponent<EmojiHandeller>().EmojiButton = emoji;
            }
            Button closeEmoji = Ui.Button(emojiPopup.transform, "ButtonCloseEmoji", "Close");
            closeEmoji.onClick.AddPersistentListener(emojiPopup, "SetActive", false);
            closeEmoji.onClick.AddPersistentListener(chat, "ChatEmojiPanelOff");

            chat.ChatButton = Ui.Button(canvas, "ButtonChat", "Chat").gameObject;
            chat.EmojiButton = Ui.Button(canvas, "ButtonEmoji", "Emoji").gameObject;
            // Both opener buttons start hidden. A click shows its popup and then calls
            // ChatEmojiPanelOn.
            foreach (var (button, popup) in new[] { (chat.ChatButton, chatPopup), (chat.EmojiButton, emojiPopup) })
            {
                button.SetActive(false);
                button.GetComponent<Button>().onClick.AddPersistentListener(popup, "SetActive", true);
                button.GetComponent<Button>().onClick.AddPersistentListener(chat, "ChatEmojiPanelOn");
            }
            setup.ChatPopup = chatPopup;
            setup.EmojiPopup = emojiPopup;
        }

        /// <summary>The game's message popup: Panel (child 0) holds the header, the text and, as child 2, the buttons.</summary>
        static GameObject ResponsePopup(Transform canvas)
        {
            GameObject popup = Ui.Obj("ResponsePopup", canvas, false);
            ResponsePopupHandeller handler = popup.AddComponent<ResponsePopupHandeller>();
            Transform panel = Ui.Obj("Panel", popup.transform).transform;
            // Header is created before TextMessage and Buttons, which puts Buttons at child 2 of
            // the panel.
            Ui.Image(panel, "Header");
            handler.TextMsg = Ui.Text(panel, "TextMessage");
            handler.ok = Ui.Button(Ui.Obj("Buttons", panel).transform, "ButtonOk", "OK");
            handler.ok.onClick.AddPersistentListener(popup, "SetActive", false);
            return popup;
        }

        /// <summary>An inactive popup whose Text, Image, Button and GameObject (button) fields get children named after them.</summary>
        static GameObject Filled<T>(Transform canvas, string name) where T : Component
        {
            GameObject popup = Ui.Obj(name, canvas, false);
            T component = popup.AddComponent<T>();
            // GetFields walks only public fields. Each field of type Text, Image or Button gets a
            // child of the same name, and a GameObject field gets the object of a new Button; e.g.
            // a public Text named TextName yields a child TextName.
            foreach (FieldInfo f in typeof(T).GetFields())
            {
                if (f.FieldType == typeof(Text)) f.SetValue(component, Ui.Text(popup.transform, f.Name));
                else if (f.FieldType == typeof(Image)) f.SetValue(component, Ui.Image(popup.transform, f.Name));
                else if (f.FieldType == typeof(Button)) f.SetValue(component, Ui.Button(popup.transform, f.Name));
                else if (f.FieldType == typeof(GameObject)) f.SetValue(component, Ui.Button(popup.transform, f.Name).gameObject);
            }
            return popup;
        }

        /// <summary>The board for `show`: each colour's pins, the dice face and whose turn it is.</summary>
        static string Board()
        {
            GameBoardSetup setup = GameBoardSetup.instance;
            // Until GameBoardSetup.instance exists, show adds only an empty line for the board.
            if (setup == null) return "";
            StringBuilder sb = new StringBuilder();
            // Team play pairs opposite seats, 0 with 2 and 1 with 3.
            sb.AppendLine("Board: " + Constants.GameMode + " mode" + (Constants.IsTeamUpEnabled ? ", team play (" + Seat(0) + " with " + Seat(2) + ", " + Seat(1) + " with " + Seat(3) + ")" : ""));
            for (int c = 0; c < 4; c++)
            {
                PinContainerHandller container = setup.GameObject_PinContainer[c].GetComponent<PinContainerHandller>();
                // Seats whose first pin is inactive are left out of the listing.
                if (!container.Pins[0].activeSelf) continue;
                sb.Append("  " + Seat(c));
                // PlayerWinnerList is keyed by rank with the seat as value, so a seat that has
                // finished gets "rank n".
                foreach (var rank in PinMovement.Instance.PlayerWinnerList)
                    if (rank.Value == c) sb.Append(" rank " + rank.Key);
                // Outside Classic mode, each seat shows OpponentPinBite as [captured] when set, or
                // [home column closed] when not.
                if (Constants.GameMode != Constants.GameMode_Classic) sb.Append(container.OpponentPinBite ? " [captured]" : " [home column closed]");
                // The ?. leaves the name empty when the emoji image has no sprite.
                if (setup.PlayerEmojiBox[c].activeSelf) sb.Append(" [emoji " + setup.PlayerEmojiBox[c].transform.GetChild(0).GetComponent<Image>().sprite?.name + "]");
                sb.Append(":");
                for (int j = 0; j < 4; j++)
                {
                    GameObject pin = container.Pins[j];
                    // A pin that has any child object is marked *, and the Next hint tells the
                    // player to tap such a pin.
                    sb.Append((j == 0 ? " " : ", ") + pin.name + " " + Where(pin.GetComponent<PinHandeller>()) + (pin.transform.childCount > 0 ? " *" : ""));
                }
                sb.AppendLine();
            }
            DiceController dice = setup.GameObject_Dice[0].transform.GetChild(0).GetComponent<DiceController>();
            // Shows "rolling" while a roll is underway and a new roll is not allowed, "-" while
            // DiceNumber is 0, and the number otherwise.
            string face = !DiceController.ValidToRoll && DiceController.IsRolling ? "rolling" : dice.DiceNumber == 0 ? "-" : dice.DiceNumber.ToString();
            bool online = Constants.GamePlay == Constants.GamePlay_MultiPlayer;
            // The first case that holds wins: game over; then tap Dice when rolling is allowed and
            // the dice collider is on; then tap a pin when some pin can move, none is moving and,
            // online, it is seat 0's turn; otherwise wait.
            string next = setup.GameFinished ? "game over"
                : DiceController.ValidToRoll && dice.GetComponent<BoxCollider>().enabled ? "tap Dice"
                : GameBoardSetup.NumberOfMovablePins > 0 && !PinMovement.PinMove && (!online || GameBoardSetup.PlayerTurnIndex == 0) ? "tap a pin marked *" : "wait";
            // Time left online is rounded up and never below zero: 12.3 s shows 13 s, and -0.5 s
            // shows 0 s.
            string timer = online && !setup.GameFinished ? " (" + System.Math.Max(0, (int)System.Math.Ceiling(MultiplayerGameController.Instance.TimeDuration)) + " s left)" : "";
            sb.Append("  Dice: " + face + "   Turn: " + Seat(GameBoardSetup.PlayerTurnIndex) + timer + "   Next: " + next);
            return sb.ToString();
        }

        static string Seat(int c)
        {
            GameBoardSetup setup = GameBoardSetup.instance;
            // Prints the seat's colour, from its container's ColorIndex, followed by the seat's
            // name text in brackets.
            return ColorNames[setup.GameObject_PinContainer[c].GetComponent<PlayerContainerHandller>().ColorIndex] + " (" + setup.Text_PlayerName[c].text + ")";
        }

        static string Where(PinHandeller pin)
        {
            // The index is a path step, not a square number. Below 0 is home, 0 to 50 is the
            // track, 51 to 56 is home column 1 to 6, and 57 is the win box. For seat 1, step 0
            // prints "square 0 [Square_13 safe]", and 53 prints "home column 3".
            int i = pin.CurrentBoardIndex;
            if (i < 0) return "home";
            if (i <= 50) return "square " + i + " [" + pin.CurrentBoardName.name + (pin.CurrentBoardName.tag == "StopPoint" ? " safe" : "") + "]";
            if (i <= 56) return "home column " + (i - 50);
            return "win box";
        }
    }
}
