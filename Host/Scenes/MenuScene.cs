/*
 * Builds the whole Menu scene in code and fills every reference its scripts read. One RestClient
 * is made first and shared with PopupProfile, PopupFriendsActive, PopupVariationPrivateTable and
 * the friend row prefab. Every script component goes on the single Menu object. Each popup is an
 * inactive child of the canvas made by Popup, then filled by small helpers and stored both in its
 * own popup script and, for the mode popups, in Menu. Rows and popups that code creates later are
 * built under an inactive Prefabs root outside the canvas. Most clicks are wired as persistent
 * listeners that name a target and a method, so those method names must match the scripts' public
 * methods.
 */
using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The Menu scene: the menu buttons, the popups that the Menu and its popup scripts open (all
    /// inactive at start), the message popup and loader, and PhotonManager, RestClient, LatLongUnity,
    /// SocialLogin, AddMobScript and PushNotificationManger. The popup scripts sit on the Menu
    /// object, which stays active, so their Start runs when the scene opens.
    /// </summary>
    public static class MenuScene
    {
        /// <summary>
        /// Order matters where later steps use earlier ones: the RestClient exists before it is
        /// handed out, and buttonProfile, buttonRules and the shared background stay in locals
        /// because listeners added further down need them.
        /// </summary>
        public static void Build()
        {
            // The one RestClient this scene uses; every script given RClient below gets this same
            // object.
            AssemblyCSharp.RestClient rest = Ui.RestClient();
            Ui.Obj("PhotonManager").AddComponent<PhotonManager>();
            Ui.Obj("LatLongUnity").AddComponent<LatLongUnity>();
            Ui.Obj("SocialLogin").AddComponent<SocialLogin>();
            Ui.Obj("AddMobScript").AddComponent<AddMobScript>();
            Ui.Obj("PushNotificationManger").AddComponent<PushNotificationManger>();

            Transform canvas = Ui.Obj("Canvas").transform;
            // All popup scripts share this object, so their fields are filled here rather than on
            // the popups themselves.
            GameObject scripts = Ui.Obj("Menu", canvas);
            Menu menu = scripts.AddComponent<Menu>();
            PopupProfile profile = scripts.AddComponent<PopupProfile>();
            profile.RClient = rest;

            // The menu screen.
            profile.ButtonPurchaseGold = Ui.Button(canvas, "ButtonPurchaseGold", "");
            Button buttonProfile = Ui.Button(canvas, "ButtonProfile", "Profile");
            menu.Button1On1 = Ui.Button(canvas, "Button1On1", "1 on 1");
            menu.ButtonTeamUp = Ui.Button(canvas, "ButtonTeamUp", "Team Up");
            menu.Button4Players = Ui.Button(canvas, "Button4Players", "4 Players");
            menu.ButtonPrivateTable = Ui.Button(canvas, "ButtonPrivateTable", "Private Table");
            menu.ButtonPlayOffline = Ui.Button(canvas, "ButtonPlayOffline", "Play Offline");
            PopupSettings settings = scripts.AddComponent<PopupSettings>();
            // Each menu button is made on the canvas and stored in the script that reacts to it;
            // ButtonProfile stays a local because only listeners use it.
            settings.ButtonSettings = Ui.Button(canvas, "ButtonSettings", "Settings");
            PopupWatchVideo video = scripts.AddComponent<PopupWatchVideo>();
            video.ButtonWatchFreeVideo = Ui.Button(canvas, "ButtonWatchFreeVideo", "Free Gold");
            // Nothing here sets fields on ButtonsAniamtion or RotateRound, so they run with their
            // defaults on the button and its Coin image.
            video.ButtonWatchFreeVideo.gameObject.AddComponent<ButtonsAniamtion>();
            Ui.Image(video.ButtonWatchFreeVideo.transform, "Coin").gameObject.AddComponent<RotateRound>();
            PopupFriendsActive friends = scripts.AddComponent<PopupFriendsActive>();
            friends.RClient = rest;
            friends.ButtonFriendsActive = Ui.Button(canvas, "ButtonFriendsActive", "Friends");
            PopupFriendsInactive noFriends = scripts.AddComponent<PopupFriendsInactive>();
            // The Facebook Friends button belongs to PopupFriendsInactive; its opening listeners
            // are added further down, once its popup exists.
            noFriends.ButtonFriendsInactive = Ui.Button(canvas, "ButtonFriendsInactive", "Facebook Friends");

            // The mode popups.
            PopupVariation1On1 v1 = scripts.AddComponent<PopupVariation1On1>();
            // Popup hands its close button through out straight into the script's
            // ButtonClosePopup, and the same panel is then stored in Menu and in the script, so
            // whichever opens it and whichever closes it act on one object.
            Transform p = Popup(canvas, "ImagePopupVariation1On1", out v1.ButtonClosePopup);
            menu.ImagePopupVariation1On1 = v1.Popup1On1 = p.gameObject;
            Modes(p, out v1.ClassicMode, out v1.ClassicQuick, out v1.ClassicMaster);
            // Bet fills five fields at once: minus, amount text, plus, the dropdown, and the
            // dropdown's caption Text as BetAmount, so the bet read is the option the dropdown
            // shows.
            Bet(p, out v1.MinusGoldAmount, out v1.TextGoldAmount, out v1.AddGoldAmount, out v1.BetDropDownList, out v1.BetAmount);
            v1.ButtonPlay = Ui.Button(p, "ButtonPlay", "Play");

            PopupVariationTeamUp team = scripts.AddComponent<PopupVariationTeamUp>();
            p = Popup(canvas, "ImagePopupVariationTeamUp", out team.ButtonClosePopup);
            menu.ImagePopupVariationTeamUp = team.PopupTeamUp = p.gameObject;
            Modes(p, out team.ClassicMode, out team.ClassicQuick, out team.ClassicMaster);
            Bet(p, out team.MinusGoldAmount, out team.TextGoldAmount, out team.AddGoldAmount, out team.BetDropDownList, out team.BetAmount);
            // Team Up and Private Table get the create and join controls instead of a Play button;
            // 1 on 1 and 4 Players get Play and no table controls.
            Table(p, out team.CreateTable, out team.InputFieldRoomCode, out team.JoinTable);

            PopupVariation4Players v4 = scripts.AddComponent<PopupVariation4Players>();
            p = Popup(canvas, "ImagePopupVariation4Players", out v4.ButtonClosePopup);
            menu.ImagePopupVariation4Players = v4.Popup4Players = p.gameObject;
            Modes(p, out v4.ClassicMode, out v4.ClassicQuick, out v4.ClassicMaster);
            Bet(p, out v4.MinusGoldAmount, out v4.TextGoldAmount, out v4.AddGoldAmount, out v4.BetDropDownList, out v4.BetAmount);
            v4.ButtonPlay = Ui.Button(p, "ButtonPlay", "Play");

            PopupVariationPrivateTable table = scripts.AddComponent<PopupVariationPrivateTable>();
            // Private Table also talks to the back end, so it gets the shared RestClient like the
            // profile and friends scripts.
            table.RClient = rest;
            p = Popup(canvas, "ImagePopupVariationPrivateTable", out table.ButtonClosePopup);
            menu.ImagePopupVariationPrivateTable = table.PopupPrivateTable = p.gameObject;
            Modes(p, out table.ClassicMode, out table.ClassicQuick, out table.ClassicMaster);
            Bet(p, out table.MinusGoldAmount, out table.TextGoldAmount, out table.AddGoldAmount, out table.BetDropDownList, out table.BetAmount);
            Table(p, out table.CreateTable, out table.InputFieldRoomCode, out table.JoinTable);

            // PlayOffline builds and fills the offline popup on its own script and returns the
            // panel for Menu to open.
            menu.ImagePopupVariationPlayOffline = PlayOffline(canvas, scripts.AddComponent<PopupVariationPlayOffline>());

            // Profile and gold.
            p = Popup(canvas, "ImageProfilePopup", out Button close);
            // The profile panel has no script field, so both ends are wired here: X hides it, and
            // ButtonProfile activates it first and then calls ShowProfile to load the name,
            // avatars and countries.
            close.onClick.AddPersistentListener(p.gameObject, "SetActive", false);
            buttonProfile.onClick.AddPersistentListener(p.gameObject, "SetActive", true);
            buttonProfile.onClick.AddPersistentListener(profile, "ShowProfile");
            // These Text names match the PopupProfile fields that Start fills from PlayerPrefs.
            profile.Level = Ui.Text(p, "Level");
            profile.TotalEarning = Ui.Text(p, "TotalEarning");
            profile.CurrentGold = Ui.Text(p, "CurrentGold");
            profile.League = Ui.Text(p, "League");
            profile.GamesWon = Ui.Text(p, "GamesWon");
            profile.WinRate = Ui.Text(p, "WinRate");
            profile.Player2Win = Ui.Text(p, "Player2Win");
            profile.Player4Win = Ui.Text(p, "Player4Win");
            profile.UserNameEditProfile = Ui.Input(p, "UserNameEditProfile");
            profile.EditConfirmButton = Ui.Button(p, "EditConfirmButton", "Confirm");
            // Confirm sends only the country; Save below sends the name and picture.
            profile.EditConfirmButton.onClick.AddPersistentListener(profile, "ConfirmCountry");
            Ui.Button(p, "ButtonSaveProfile", "Save").onClick.AddPersistentListener(profile, "SaveProfile");
            // Empty parents that ShowProfile clears and refills with rows copied from the prefabs
            // built at the end of Build.
            profile.AvatarList = Ui.Obj("AvatarList", p).transform;
            profile.CountryList = Ui.Obj("CountryList", p).transform;

            p = Popup(canvas, "ImageGoldPopup", out close);
            close.onClick.AddPersistentListener(p.gameObject, "SetActive", false);
            // The gold button on the menu screen opens the gold popup; the popup has no script of
            // its own.
            profile.ButtonPurchaseGold.onClick.AddPersistentListener(p.gameObject, "SetActive", true);
            // One button per store key, the key used as both its name and label and stored with
            // the button in its own PucahaseGoldPlan.
            foreach (string key in new[] { "gold_pouch", "gold_bag", "gold_chest", "gold_vault" })
            {
                Button b = Ui.Button(p, key, key);
                PucahaseGoldPlan plan = b.gameObject.AddComponent<PucahaseGoldPlan>();
                plan.StoreKey = key;
                plan.Button = b;
            }
            // SelectOptionPopup is the payment choice; PurchaseInApp and PurchaseOnWeb hide it
            // themselves, so only its X needs a hiding listener here.
            profile.SelectOptionPopup = Popup(canvas, "SelectOptionPopup", out close).gameObject;
            close.onClick.AddPersistentListener(profile.SelectOptionPopup, "SetActive", false);
            Ui.Button(profile.SelectOptionPopup.transform, "ButtonInApp", "In-App Store").onClick.AddPersistentListener(profile, "PurchaseInApp");
            Ui.Button(profile.SelectOptionPopup.transform, "ButtonWebPayment", "Web Payment").onClick.AddPersistentListener(profile, "PurchaseOnWeb");

            // League tables.
            p = Popup(canvas, "ImageLeaguePopup", out close);
            close.onClick.AddPersistentListener(p.gameObject, "SetActive", false);
            // ButtonLeague is another canvas button; each click activates the league popup and
            // then calls ShowLeagues, which rebuilds LeagueList from the back end every time.
            Button buttonLeague = Ui.Button(canvas, "ButtonLeague", "League");
            buttonLeague.onClick.AddPersistentListener(p.gameObject, "SetActive", true);
            buttonLeague.onClick.AddPersistentListener(profile, "ShowLeagues");
            profile.LeagueList = Ui.Obj("LeagueList", p).transform;

            // Settings, rules, video and friends, over a shared background.
            GameObject bg = Ui.Obj("ImagePopupBg", canvas, false);
            settings.ImagePopupBg = video.ImagePopupBg = friends.ImagePopupBg = noFriends.ImagePopupBg = bg;
            // The settings popup's X goes into PopupSettings, and the Rules button inside it stays
            // a local for the listener added once the rules prefab exists.
            p = Popup(canvas, "ImageSettingsPopup", out settings.ButtonClosePopup);
            settings.ImageSettingsPopup = p.gameObject;
            p.gameObject.AddComponent<ButtonsAniamtion>();
            Button buttonRules = Ui.Button(p, "ButtonRules", "Rules");

            // The video popup's bonus text and watch button go to PopupWatchVideo; nothing here
            // wires their clicks.
            p = Popup(canvas, "ImageWatchFreeVideoPopup", out video.ButtonClosePopup);
            video.ImageWatchFreeVideoPopup = p.gameObject;
            video.BonusGoldAmount = Ui.Text(p, "BonusGoldAmount");
            video.ButtonWatchAddVideo = Ui.Button(p, "ButtonWatchAddVideo", "Watch Video");

            p = Popup(canvas, "ImageFriendsActivePopup", out friends.ButtonClosePopup);
            friends.ImageFriendsActivePopup = p.gameObject;
            // Friends adds the two tabs and lists to the popup and wires them to
            // friends.ShowBuddies.
            Friends(p, friends);

            p = Popup(canvas, "ImageFriendsInactivePopup", out noFriends.ButtonClosePopup);
            noFriends.ImageFriendsInactivePopup = p.gameObject;
            Ui.Text(p, "TextMessage", "Log in with Facebook to play with your friends");
            // Opening the friends-inactive popup is wired here: the shared background is activated
            // first, then the popup.
            noFriends.ButtonFriendsInactive.onClick.AddPersistentListener(bg, "SetActive", true);
            noFriends.ButtonFriendsInactive.onClick.AddPersistentListener(p.gameObject, "SetActive", true);

            // Built apart from Popup because this panel's close is Close_Btn on
            // PlayerProfileSetup_GamePlay rather than a ButtonClosePopup.
            menu.MyPlayerProfile = PlayerProfile(canvas);

            // Only the X is wired here; GoOnlineButton goes to Menu, which decides what going
            // online does.
            p = Popup(canvas, "GoOnlinePopup", out close);
            close.onClick.AddPersistentListener(p.gameObject, "SetActive", false);
            menu.GoOnlinePopup = p.gameObject;
            Ui.Text(p, "TextMessage", "You are playing offline. Go online to play with others?");
            menu.GoOnlineButton = Ui.Button(p, "GoOnlineButton", "Go Online");

            // Menu gets its own loader and message popup, separate from Login's, and PopupProfile
            // shows its messages through Menu.Instance.
            menu.LoaderPanel = Ui.LoaderPanel(canvas, out GameObject loaderImage);
            menu.LoaderImage = loaderImage;
            menu.ResponsePopup = Ui.ResponsePopup(canvas, out Text message);
            menu.TextMessage = message;

            // Prefabs, out of the scene until code instantiates them.
            Transform prefabs = Ui.Obj("Prefabs", null, false).transform;
            // The friend row carries the shared RestClient, and copies made from it keep that same
            // reference.
            friends.FreindData_Prefab = FriendRow(prefabs, rest);
            // Rows puts the country, avatar and league row prefabs into PopupProfile, which copies
            // them into its lists.
            Rows(prefabs, profile);
            // Each Rules click opens a fresh copy: the popup's close destroys it.
            GameObject rules = Rules(prefabs);
            // A plain AddListener with a lambda here, because Instantiate needs the captured rules
            // prefab and canvas; each click adds one copy under the canvas.
            buttonRules.onClick.AddListener(() => Object.Instantiate(rules, canvas));
            GameSoundManger sounds = Ui.Obj("GameSoundManger").AddComponent<GameSoundManger>();
            sounds.PushNotificationPopupParent = canvas;
            // GameSoundManger gets the canvas as the parent and the challenge popup prefab to copy
            // there.
            sounds.PushNotificationPopup_Prefab = ChallengePopup(prefabs);
        }

        /// <summary>The challenge popup that a push opens (GameSoundManger): the message, the challenger's picture, Join now and Later.</summary>
        static GameObject ChallengePopup(Transform prefabs)
        {
            // Field names such as picture and mSG match PushNotificationDataFields; JoinNow and
            // LaterJoin are stored as GameObjects, not Buttons.
            GameObject popup = Ui.Obj("ChallengePopup", prefabs);
            PushNotificationDataFields fields = popup.AddComponent<PushNotificationDataFields>();
            fields.picture = Ui.Image(popup.transform, "picture");
            fields.mSG = Ui.Text(popup.transform, "mSG");
            fields.JoinNow = Ui.Button(popup.transform, "JoinNow", "Join now").gameObject;
            fields.LaterJoin = Ui.Button(popup.transform, "LaterJoin", "Later").gameObject;
            return popup;
        }

        /// <summary>An inactive popup with its close button.</summary>
        static Transform Popup(Transform parent, string name, out Button close)
        {
            // Created inactive, so every popup made here stays hidden until a listener or script
            // activates it.
            Transform p = Ui.Obj(name, parent, false).transform;
            // Every popup's close is a child named ButtonClosePopup labelled X, handed back so the
            // caller can store or wire it.
            close = Ui.Button(p, "ButtonClosePopup", "X");
            return p;
        }

        /// <summary>
        /// The same three mode buttons, named as the popup scripts' fields, so every variation
        /// popup has the same Classic, Quick and Master layout.
        /// </summary>
        static void Modes(Transform p, out Button classic, out Button quick, out Button master)
        {
            classic = Ui.Button(p, "ClassicMode", "Classic");
            quick = Ui.Button(p, "ClassicQuick", "Quick");
            master = Ui.Button(p, "ClassicMaster", "Master");
        }

        /// <summary>The bet stepper and the bet dropdown, whose shown option is the bet amount.</summary>
        static void Bet(Transform p, out Button minus, out Text amount, out Button plus, out Dropdown list, out Text bet)
        {
            minus = Ui.Button(p, "MinusGoldAmount", "-");
            amount = Ui.Text(p, "TextGoldAmount");
            plus = Ui.Button(p, "AddGoldAmount", "+");
            // The dropdown goes on a plain object whose only child is Label.
            GameObject go = Ui.Obj("BetDropDownList", p);
            list = go.AddComponent<Dropdown>();
            // captionText and the bet Text are one object, so when GetBetData refreshes the
            // dropdown, the caption it rewrites is what the popup reads as its bet.
            list.captionText = bet = Ui.Text(go.transform, "Label");
        }

        static void Table(Transform p, out Button create, out Text code, out Button join)
        {
            create = Ui.Button(p, "CreateTable", "Create Table");
            // The room code field hands out the input's child Text rather than the InputField, so
            // the code is read from the displayed text; this needs Ui.Input to create a child
            // named Text.
            code = Ui.Input(p, "InputFieldRoomCode").transform.Find("Text").GetComponent<Text>();
            join = Ui.Button(p, "JoinTable", "Join Table");
        }

        /// <summary>Names, seats and colours for 2 to 4 players on one device: two seats at start, as Player2UntickCall leaves them.</summary>
        static GameObject PlayOffline(Transform canvas, PopupVariationPlayOffline off)
        {
            Transform p = Popup(canvas, "ImagePopupVariationPlayOffline", out off.ButtonClosePopup);
            off.PopupPlayOffline = p.gameObject;
            // Index i stands for i + 2 players, so slots 0, 1 and 2 mean 2, 3 and 4 players.
            off.ButtonPlayerUntick = new Button[3];
            off.ButtonPlayertick = new Button[3];
            for (int i = 0; i < 3; i++)
            {
                off.ButtonPlayerUntick[i] = Ui.Button(p, "ButtonPlayerUntick" + i, (i + 2) + " Players");
                off.ButtonPlayertick[i] = Ui.Button(p, "ButtonPlayertick" + i, (i + 2) + " Players (chosen)");
                // Only i = 0 shows its chosen button, and i = 1 and 2 show their plain ones, so 2
                // Players starts chosen.
                off.ButtonPlayerUntick[i].gameObject.SetActive(i != 0);
                off.ButtonPlayertick[i].gameObject.SetActive(i == 0);
            }
            // Four seats: every seat gets a name field with its placeholder and text, a pin button
            // and a colour panel.
            off.InputFieldPlayerNames = new InputField[4];
            off.PlaceHolderPlayerNames = new GameObject[4];
            off.TextPlayerNames = new Text[4];
            off.ButtonPinPlayers = new Button[4];
            off.PanelColorsToSelect = new GameObject[4];
            for (int i = 0; i < 4; i++)
            {
                InputField name = off.InputFieldPlayerNames[i] = Ui.Input(p, "InputFieldPlayerNames" + i);
                // Only seats 0 and 1 start usable; for i = 2 the name field rejects typing and the
                // pin below is hidden, matching the 2-player start.
                name.interactable = i < 2;
                // Placeholder and Text are children of the input, found by name; the placeholder
                // reads Player 1 to Player 4 from i + 1.
                off.PlaceHolderPlayerNames[i] = name.transform.Find("Placeholder").gameObject;
                off.PlaceHolderPlayerNames[i].GetComponent<Text>().text = "Player " + (i + 1);
                off.TextPlayerNames[i] = name.transform.Find("Text").GetComponent<Text>();
                off.ButtonPinPlayers[i] = Ui.Button(p, "ButtonPinPlayers" + i, "Pin " + (i + 1));
                off.ButtonPinPlayers[i].gameObject.SetActive(i < 2);
                // Each colour panel starts inactive, and its MenuColorSetup knows its seat from
                // SelectedPlayerIndex, 0 to 3.
                GameObject panel = off.PanelColorsToSelect[i] = Ui.Obj("PanelColorsToSelect" + i, p, false);
                MenuColorSetup setup = panel.AddComponent<MenuColorSetup>();
                setup.SelectedPlayerIndex = i;
                setup.ButtonRedColor = Ui.Button(panel.transform, "ButtonRedColor", "Red");
                setup.ButtonYellowColor = Ui.Button(panel.transform, "ButtonYellowColor", "Yellow");
                setup.ButtonGreenColor = Ui.Button(panel.transform, "ButtonGreenColor", "Green");
                setup.ButtonBlueColor = Ui.Button(panel.transform, "ButtonBlueColor", "Blue");
            }
            // The offline mode buttons are named differently from the online popups' ClassicMode,
            // ClassicQuick and ClassicMaster because PopupVariationPlayOffline has its own fields.
            off.ButtonClassicMode = Ui.Button(p, "ButtonClassicMode", "Classic");
            off.ButtonQuickMode = Ui.Button(p, "ButtonQuickMode", "Quick");
            off.ButtonMasterMode = Ui.Button(p, "ButtonMasterMode", "Master");
            // Team play is a pair of buttons like the seat ticks; only the off one shows at start.
            off.ButtonTeamUpModeDisable = Ui.Button(p, "ButtonTeamUpModeDisable", "Team Play: off");
            off.ButtonTeamUpModeEnable = Ui.Button(p, "ButtonTeamUpModeEnable", "Team Play: on");
            off.ButtonTeamUpModeEnable.gameObject.SetActive(false);
            off.ButtonPlay = Ui.Button(p, "ButtonPlay", "Play");
            return p.gameObject;
        }

        /// <summary>The rules popup: a tab button (label as child 0) and a page per mode.</summary>
        static GameObject Rules(Transform prefabs)
        {
            // Lives under Prefabs and is copied onto the canvas by the Rules button; the copy's
            // own close removes it.
            GameObject popup = Ui.Obj("PopupRules", prefabs);
            PopupRules rules = popup.AddComponent<PopupRules>();
            Transform p = popup.transform;
            rules.ButtonClassic = Ui.Button(p, "ButtonClassic", "Classic");
            rules.ButtonMaster = Ui.Button(p, "ButtonMaster", "Master");
            rules.ButtonQuick = Ui.Button(p, "ButtonQuick", "Quick");
            rules.ButtonTeamUp = Ui.Button(p, "ButtonTeamUp", "Team Up");
            // Every page starts inactive through Page, so no rules text shows until PopupRules
            // picks a tab.
            rules.PanelClassic = Page(p, "PanelClassic", "Classic rules");
            rules.PanelMaster = Page(p, "PanelMaster", "Master rules");
            rules.PanelQuick = Page(p, "PanelQuick", "Quick rules");
            rules.PanelTeamUp = Page(p, "PanelTeamUp", "Team Up rules");
            rules.ButtonClose = Ui.Button(p, "ButtonClose", "X");
            return popup;
        }

        static GameObject Page(Transform parent, string name, string text)
        {
            GameObject page = Ui.Obj(name, parent, false);
            // One Text child per page holds its rules text.
            Ui.Text(page.transform, "Text", text);
            return page;
        }

        /// <summary>Facebook friends and buddies tabs, each list under its tagged parent, and the inspector's tab wiring.</summary>
        static void Friends(Transform p, PopupFriendsActive friends)
        {
            ButtonsFreindsSpriteChange tabs = p.gameObject.AddComponent<ButtonsFreindsSpriteChange>();
            // Green and red are new Sprite objects that hold only a name; no texture is set here.
            tabs.Green = new Sprite { name = "Green" };
            tabs.red = new Sprite { name = "red" };
            tabs.FbFreind = Ui.Button(p, "FbFreind", "Facebook Friends");
            tabs.Buddy = Ui.Button(p, "Buddy", "Buddies");
            // Tags can be set only when the project defines them, so Freind and Buddy must exist
            // in the tag list or setting them raises an error.
            GameObject fbList = Ui.Obj("FreindList", p);
            fbList.tag = "Freind";
            // The Facebook list starts shown and the buddy list hidden, so the Facebook tab is the
            // opening view.
            GameObject buddyList = Ui.Obj("BuddyList", p, false);
            buddyList.tag = "Buddy";
            // Each tab first lets ButtonsFreindsSpriteChange swap the sprites, then hides the
            // other list and shows its own; Buddies also calls ShowBuddies to load its rows.
            tabs.FbFreind.onClick.AddPersistentListener(tabs, "clickFbBtn");
            tabs.FbFreind.onClick.AddPersistentListener(buddyList, "SetActive", false);
            tabs.FbFreind.onClick.AddPersistentListener(fbList, "SetActive", true);
            tabs.Buddy.onClick.AddPersistentListener(tabs, "clickBuddyBtn");
            tabs.Buddy.onClick.AddPersistentListener(fbList, "SetActive", false);
            tabs.Buddy.onClick.AddPersistentListener(buddyList, "SetActive", true);
            tabs.Buddy.onClick.AddPersistentListener(friends, "ShowBuddies");
        }

        /// <summary>A friend list row: the challenge button is a direct child, as FreinddataFields reads it.</summary>
        static GameObject FriendRow(Transform prefabs, AssemblyCSharp.RestClient rest)
        {
            // The row's controls are its direct children, in the order below.
            GameObject row = Ui.Obj("FreindData_Prefab", prefabs);
            FreinddataFields fields = row.AddComponent<FreinddataFields>();
            fields.RClient = rest;
            fields.Sprite_UserPhoto = Ui.Image(row.transform, "Sprite_UserPhoto");
            fields.Text_UserName = Ui.Text(row.transform, "Text_UserName");
            fields.User_ID = Ui.Text(row.transform, "User_ID");
            fields.FACEBOOK_ID = Ui.Text(row.transform, "FACEBOOK_ID");
            // Challenge and profile buttons are left unwired here; FreinddataFields handles them.
            fields.Btn_Challenge = Ui.Button(row.transform, "Btn_Challenge", "Challenge");
            fields.Btn_PlayerProfile = Ui.Button(row.transform, "Btn_PlayerProfile", "Profile");
            return row;
        }

        /// <summary>
        /// Country, avatar and league rows for the lists that the back end fills: each row button
        /// calls Prefabs with itself (country id as child 0 and tick mark as child 3; picture URL as
        /// child 1 and tick mark as child 2), and a league row's start button (its label as child 0) is
        /// child 0, its name, prize and wait texts children 1 to 3.
        /// </summary>
        static void Rows(Transform prefabs, PopupProfile profile)
        {
            // Child order matters: country children are CountryId, CountryName, CountryFlag and
            // TickMark (0 to 3), avatar children Picture, PictureUrl and TickMark (0 to 2), which
            // are the indexes ShowProfile writes and ticks, so reordering these lines breaks those
            // reads.
            Button country = RowButton(prefabs, "CountryRow_Prefab", "OnSelectCountry");
            Ui.Text(country.transform, "CountryId");
            Ui.Text(country.transform, "CountryName");
            Ui.Image(country.transform, "CountryFlag");
            // Tick marks start hidden; ShowProfile shows only the one matching the saved choice.
            Ui.Text(country.transform, "TickMark", "✓").gameObject.SetActive(false);
            profile.CountryRow_Prefab = country.gameObject;
            Button avatar = RowButton(prefabs, "AvatarRow_Prefab", "OnSelectProfiolePic");
            Ui.Image(avatar.transform, "Picture");
            Ui.Text(avatar.transform, "PictureUrl");
            Ui.Text(avatar.transform, "TickMark", "✓").gameObject.SetActive(false);
            profile.AvatarRow_Prefab = avatar.gameObject;
            // StartBtnLeague is added first so it is child 0, and League, Prize and Wait follow as
            // children 1 to 3, the indexes ShowLeagues writes.
            StartLeagueGame league = Ui.Obj("LeagueRow_Prefab", prefabs).AddComponent<StartLeagueGame>();
            league.StartBtnLeague = Ui.Button(league.transform, "StartBtnLeague", "Start");
            Ui.Text(league.transform, "League");
            Ui.Text(league.transform, "Prize");
            Ui.Text(league.transform, "Wait");
            profile.LeagueRow_Prefab = league.gameObject;
        }

        /// <summary>
        /// The row itself is the Button, with an Image added first as its graphic.
        /// </summary>
        static Button RowButton(Transform prefabs, string name, string method)
        {
            GameObject row = Ui.Obj(name, prefabs);
            row.AddComponent<Image>();
            Button b = row.AddComponent<Button>();
            // The persistent listener calls the named method on the row's own Prefabs with the
            // Button as argument, so the handler receives the clicked row.
            b.onClick.AddPersistentListener(row.AddComponent<Prefabs>(), method, b);
            return b;
        }

        /// <summary>Another player's profile (MyPlayerProfile), filled by FreinddataFields.</summary>
        static GameObject PlayerProfile(Transform canvas)
        {
            // Starts inactive like the popups, but sits directly on the canvas without a
            // ButtonClosePopup.
            GameObject popup = Ui.Obj("MyPlayerProfile", canvas, false);
            PlayerProfileSetup_GamePlay view = popup.AddComponent<PlayerProfileSetup_GamePlay>();
            Transform p = popup.transform;
            view.Close_Btn = Ui.Button(p, "Close_Btn", "X");
            // Close_Btn and BuddyIcon are only created and stored here; their clicks are handled
            // by PlayerProfileSetup_GamePlay.
            view.BuddyIcon = Ui.Button(p, "BuddyIcon", "Buddy");
            view.PlayerProfilePicture = Ui.Image(p, "PlayerProfilePicture");
            view.flag = Ui.Image(p, "flag");
            view.username = Ui.Text(p, "username");
            view.level = Ui.Text(p, "level");
            view.total_earning = Ui.Text(p, "total_earning");
            view.current_gold = Ui.Text(p, "current_gold");
            view.player_id = Ui.Text(p, "player_id");
            view.league = Ui.Text(p, "league");
            view.games_won = Ui.Text(p, "games_won");
            view.win_rate = Ui.Text(p, "win_rate");
            view.twoplayer_win = Ui.Text(p, "twoplayer_win");
            view.fourplayer_win = Ui.Text(p, "fourplayer_win");
            return popup;
        }
    }
}
