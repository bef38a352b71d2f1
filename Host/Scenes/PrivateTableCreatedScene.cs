using UnityEngine;
using UnityEngine.UI;

namespace GameHost
{
    /// <summary>
    /// The waiting rooms before an online game. PrivateTableCreated (private table): the table code to
    /// share, the creator's start button (shown by the script once two to four are in), the back
    /// button and its confirmation popup, the league's wait text. PrivateTableCreated_TeamUp: the
    /// share code, the back button, the popup shown when a partner is gone (its button leaves for the
    /// Menu). Both hold the RestClient that their scripts find by name.
    /// </summary>
    public static class PrivateTableCreatedScene
    {
        public static void Build()
        {
            Transform canvas = Canvas();
            PrivateTableCreated room = Ui.Obj("PrivateTableCreated", canvas).AddComponent<PrivateTableCreated>();
            room.Sharecode = Ui.Obj("Sharecode", canvas);
            Ui.Text(room.Sharecode.transform, "TextShare", "Share this code with your friends");
            room.RoomCodeText = Ui.Text(room.Sharecode.transform, "RoomCodeText");
            room.TextWait = Ui.Text(canvas, "TextWait", "Waiting for the league's players...").gameObject;
            room.StartGame = Ui.Button(canvas, "StartGame", "Start");
            room.StartGame.gameObject.SetActive(false);
            room.BackButton = Ui.Button(canvas, "BackButton", "Back");
            room.Popup_Msg = Ui.Obj("Popup_Msg", canvas, false);
            Ui.Text(room.Popup_Msg.transform, "TextMessage", "Leave the table? Everyone goes back to the Menu.");
            room.Yes = Ui.Button(room.Popup_Msg.transform, "Yes", "Yes");
            Ui.Button(room.Popup_Msg.transform, "No", "No").onClick.AddPersistentListener(room.Popup_Msg, "SetActive", false);
        }

        public static void BuildTeamUp()
        {
            Transform canvas = Canvas();
            PrivateTableCreated_TeamUp room = Ui.Obj("PrivateTableCreated_TeamUp", canvas).AddComponent<PrivateTableCreated_TeamUp>();
            Ui.Text(canvas, "TextShare", "Share this code with your partner; the game starts when two teams are in");
            room.RoomCodeText = Ui.Text(canvas, "RoomCodeText");
            room.BackGame = Ui.Button(canvas, "BackGame", "Back");
            room.responsebackpopup = Ui.Obj("responsebackpopup", canvas, false);
            Ui.Text(room.responsebackpopup.transform, "TextMessage", "Your partner is not here. Go back to the Menu.");
            Ui.Button(room.responsebackpopup.transform, "ButtonBack", "Back").onClick.AddPersistentListener(room, "OnClickBackGame");
        }

        static Transform Canvas()
        {
            Ui.RestClient();
            return Ui.Obj("Canvas").transform;
        }
    }
}
