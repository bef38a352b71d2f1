/*
 * Drives the offline-play setup popup: choosing two to four players, editing their names, picking
 * pin colours, game mode and team-up, then starting the game. Start wires every button to a
 * handler and resets shared state in Utility and Constants to two players with team-up off. The
 * player-count handlers toggle the tick/untick buttons, name fields, dimmed labels and pins
 * together, and reset each active pin to its default colour. The Play button checks name lengths,
 * stores the resolved names through Utility and loads the GamePlay scene.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class PopupVariationPlayOffline : MonoBehaviour
{

    [Header("PopupVariationPlayOffline Components")]
    public Button ButtonClosePopup;
    public GameObject PopupPlayOffline;
    public Button ButtonPlay;

    [Header("ChooseNameAndColor Components")]
    public Button[] ButtonPlayerUntick;
    public Button[] ButtonPlayertick;
    public InputField[] InputFieldPlayerNames;
    public GameObject[] PlaceHolderPlayerNames;
    public Text[] TextPlayerNames;

    public Button[] ButtonPinPlayers;

    public GameObject[] PanelColorsToSelect;

    [Header("ChooseGameMode Components")]
    public Button ButtonClassicMode;
    public Button ButtonQuickMode;
    public Button ButtonMasterMode;

    public Button ButtonTeamUpModeDisable;
    public Button ButtonTeamUpModeEnable;

    /// <summary>
    /// Static handle to the popup in the scene, assigned in Start; Start itself calls
    /// PlayerColorSetup through it, so it must be set before that call.
    /// </summary>
    public static PopupVariationPlayOffline instance = null;

    // Use this for initialization
    void Start()
    {
        instance = this;

        // Shared defaults match the UI's starting layout: two players and team-up off, whatever a
        // previous visit left behind.
        Utility.NumberOfPlayersPlaying = 2;
        Constants.IsTeamUpEnabled = false;

        ButtonClosePopup.onClick.AddListener(() =>
        {
            PopupPlayOffline.SetActive(false);
        });


        // The untick buttons are offset from the player counts: index 0 selects two players, index
        // 1 three players, index 2 four players.
        ButtonPlayerUntick[0].onClick.AddListener(() =>
        {
            Player2UntickCall();
        });

        ButtonPlayerUntick[1].onClick.AddListener(() =>
        {
            Player3UntickCall();

        });

        ButtonPlayerUntick[2].onClick.AddListener(() =>
        {
            Player4UntickCall();
        });

        // Each pin button only shows or hides that player's colour panel; the colour itself is
        // applied later through PlayerSpriteChange.
        ButtonPinPlayers[0].onClick.AddListener(() =>
        {
            ButtonPinPlayer1Click();
        });

        ButtonPinPlayers[1].onClick.AddListener(() =>
        {
            ButtonPinPlayer2Click();
        });

        ButtonPinPlayers[2].onClick.AddListener(() =>
        {
            ButtonPinPlayer3Click();
        });

        ButtonPinPlayers[3].onClick.AddListener(() =>
        {
            ButtonPinPlayer4Click();
        });

        ButtonPlay.onClick.AddListener(() =>
        {
            // Every field is counted, including fields greyed out for inactive players, so a long
            // leftover name in a disabled field still blocks Play.
            int ValidNameCount = 0;
            for (int i = 0; i < InputFieldPlayerNames.Length; i++)
            {
                if (InputFieldPlayerNames[i].text.Length <= 15)
                {
                    ValidNameCount += 1;
                }
            }

            // Play needs all four fields to pass. For example, if one name is 16 characters the
            // count is 3 and the error popup shows instead of loading.
            if (ValidNameCount == 4)
            {
                Menu.Instance.LoaderPanel.SetActive(true);

                // Names must be stored before LoadScene, because this popup is destroyed with the
                // menu scene.
                Utility.SetPlayerNameList(_GetPlayerNameList());
                SceneManager.LoadScene("GamePlay");

            }
            else {

                Menu.Instance.ShowMessagePopup("Invalid name, maximum 15 characters are allowed");

            }

        });


        ButtonClassicMode.onClick.AddListener(() =>
        {
            // The chosen mode is passed to Menu; the three sprite swaps only highlight the pressed
            // button dark green and reset the other two to light green.
            Menu.Instance.GameMode("Classic");

            ButtonClassicMode.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Common/btn_darkgreen");
            ButtonQuickMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");
            ButtonMasterMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");


        });
        ButtonQuickMode.onClick.AddListener(() =>
        {

            Menu.Instance.GameMode("Quick");

            ButtonQuickMode.GetComponent<Image>().sprite =
             Resources.Load<Sprite>("Common/btn_darkgreen");
            ButtonClassicMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");
            ButtonMasterMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");


        });
        ButtonMasterMode.onClick.AddListener(() =>
        {

            Menu.Instance.GameMode("Master");

            ButtonMasterMode.GetComponent<Image>().sprite =
             Resources.Load<Sprite>("Common/btn_darkgreen");
            ButtonQuickMode.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Common/btn_lightgreen");
            ButtonClassicMode.GetComponent<Image>().sprite =
               Resources.Load<Sprite>("Common/btn_lightgreen");


        });


        ButtonTeamUpModeDisable.onClick.AddListener(() =>
        {
            TeamUpModeDisableClick();
        });


        ButtonTeamUpModeEnable.onClick.AddListener(() =>
        {
            TeamUpModeEnableClick();
        });


        // Clears the shared colour selections before PlayerColorSetup reapplies whatever
        // GetPlayerSeletedColorList returns to the pins.
        Utility._PlayerSeletedColorList.Clear();
        PopupVariationPlayOffline.instance.PlayerColorSetup();



    }
    #region PlayOffline
    void Update()
    {
    }

    /// <summary>
    /// Two-player layout: shows tick 0 and hides the other ticks, enables names and pins for
    /// players 1 and 2, and dims players 3 and 4.
    /// </summary>
    void Player2UntickCall()
    {
        Utility.NumberOfPlayersPlaying = 2;


        IsEnableGameObject(ButtonPlayertick[0].gameObject, true);
        IsEnableGameObject(ButtonPlayertick[1].gameObject, false);
        IsEnableGameObject(ButtonPlayertick[2].gameObject, false);

        IsEnableGameObject(ButtonPlayerUntick[0].gameObject, false);
        IsEnableGameObject(ButtonPlayerUntick[1].gameObject, true);
        IsEnableGameObject(ButtonPlayerUntick[2].gameObject, true);

        InputFieldPlayerNames[0].interactable = true;
        InputFieldPlayerNames[1].interactable = true;
        InputFieldPlayerNames[2].interactable = false;
        InputFieldPlayerNames[3].interactable = false;

        // Alpha 70 out of 255 greys out the placeholder and name text of a player who is not
        // playing; 255 restores it.
        PlaceHolderPlayerNames[2].GetComponent<Text>().color = new Color32(255, 255, 255, 70);
        PlaceHolderPlayerNames[3].GetComponent<Text>().color = new Color32(255, 255, 255, 70);

        TextPlayerNames[0].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[1].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[2].color = new Color32(255, 255, 255, 70);
        TextPlayerNames[3].color = new Color32(255, 255, 255, 70);

        IsEnableGameObject(ButtonPinPlayers[0].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[1].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[2].gameObject, false);
        IsEnableGameObject(ButtonPinPlayers[3].gameObject, false);


        // Each active pin is reset to its default colour by index (player 0 red, 1 yellow),
        // discarding any earlier colour choice.
        for (int i = 0; i < 2; i++)
        {

            PlayerSpriteChange(i, i);

        }

        // Fewer than four players switches team-up off and shows the button that turns it back on.
        TeamUpModeEnableClick();
    }

    /// <summary>
    /// Three-player layout: same pattern as the two-player case, with players 1 to 3 active and
    /// only player 4 dimmed.
    /// </summary>
    void Player3UntickCall()
    {
        Utility.NumberOfPlayersPlaying = 3;

        IsEnableGameObject(ButtonPlayertick[1].gameObject, true);
        IsEnableGameObject(ButtonPlayertick[0].gameObject, false);
        IsEnableGameObject(ButtonPlayertick[2].gameObject, false);

        IsEnableGameObject(ButtonPlayerUntick[1].gameObject, false);
        IsEnableGameObject(ButtonPlayerUntick[0].gameObject, true);
        IsEnableGameObject(ButtonPlayerUntick[2].gameObject, true);

        InputFieldPlayerNames[0].interactable = true;
        InputFieldPlayerNames[1].interactable = true;
        InputFieldPlayerNames[2].interactable = true;
        InputFieldPlayerNames[3].interactable = false;

        PlaceHolderPlayerNames[2].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        PlaceHolderPlayerNames[3].GetComponent<Text>().color = new Color32(255, 255, 255, 70);

        TextPlayerNames[0].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[1].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[2].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[3].color = new Color32(255, 255, 255, 70);

        IsEnableGameObject(ButtonPinPlayers[0].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[1].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[2].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[3].gameObject, false);


        for (int i = 0; i < 3; i++)
        {

            PlayerSpriteChange(i, i);

        }

        TeamUpModeEnableClick();

    }

    /// <summary>
    /// Four-player layout: every field, label and pin is active. Unlike the two- and three-player
    /// cases, it leaves the team-up state unchanged.
    /// </summary>
    void Player4UntickCall()
    {
        Utility.NumberOfPlayersPlaying = 4;

        IsEnableGameObject(ButtonPlayertick[2].gameObject, true);
        IsEnableGameObject(ButtonPlayertick[0].gameObject, false);
        IsEnableGameObject(ButtonPlayertick[1].gameObject, false);

        IsEnableGameObject(ButtonPlayerUntick[2].gameObject, false);
        IsEnableGameObject(ButtonPlayerUntick[0].gameObject, true);
        IsEnableGameObject(ButtonPlayerUntick[1].gameObject, true);

        InputFieldPlayerNames[0].interactable = true;
        InputFieldPlayerNames[1].interactable = true;
        InputFieldPlayerNames[2].interactable = true;
        InputFieldPlayerNames[3].interactable = true;

        PlaceHolderPlayerNames[2].GetComponent<Text>().color = new Color32(255, 255, 255, 255);
        PlaceHolderPlayerNames[3].GetComponent<Text>().color = new Color32(255, 255, 255, 255);

        TextPlayerNames[0].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[1].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[2].color = new Color32(255, 255, 255, 255);
        TextPlayerNames[3].color = new Color32(255, 255, 255, 255);

        IsEnableGameObject(ButtonPinPlayers[0].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[1].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[2].gameObject, true);
        IsEnableGameObject(ButtonPinPlayers[3].gameObject, true);


        for (int i = 0; i < 4; i++)
        {

            PlayerSpriteChange(i, i);

        }

    }
   /// <summary>
   /// Toggles player 1's colour panel by its activeInHierarchy state, so the panel reads as closed
   /// if a parent is inactive and the next click will show it.
   /// </summary>
   void ButtonPinPlayer1Click() {
        if (!PanelColorsToSelect[0].activeInHierarchy)
        {
            IsEnableGameObject(PanelColorsToSelect[0], true);
        }
        else {
            IsEnableGameObject(PanelColorsToSelect[0], false);

        }
    }

    void ButtonPinPlayer2Click()
    {
        if (!PanelColorsToSelect[1].activeInHierarchy)
        {
            IsEnableGameObject(PanelColorsToSelect[1], true);
        }
        else
        {
            IsEnableGameObject(PanelColorsToSelect[1], false);

        }
    }

    void ButtonPinPlayer3Click()
    {
        if (!PanelColorsToSelect[2].activeInHierarchy)
        {
            IsEnableGameObject(PanelColorsToSelect[2], true);
        }
        else
        {
            IsEnableGameObject(PanelColorsToSelect[2], false);

        }
    }

    void ButtonPinPlayer4Click()
    {
        if (!PanelColorsToSelect[3].activeInHierarchy)
        {
            IsEnableGameObject(PanelColorsToSelect[3], true);
        }
        else
        {
            IsEnableGameObject(PanelColorsToSelect[3], false);

        }
    }



    #endregion

    #region Player Name Change

    /// <summary>
    /// Thin wrapper over SetActive used by all the show/hide steps in this class.
    /// </summary>
    public void IsEnableGameObject(GameObject _GameObject, bool IsEnable)
    {
        _GameObject.SetActive(IsEnable);
    }
    #endregion

    #region ChooseColororder
    /// <summary>
    /// Applies each stored player-to-colour pair to that player's pin; the key is used as the
    /// player index and the value as the colour index.
    /// </summary>
    public void PlayerColorSetup()
    {

        foreach (KeyValuePair<int, int> pair in Utility.GetPlayerSeletedColorList())
        {

            PlayerSpriteChange(pair.Key, pair.Value);


        }
    }

    /// <summary>
    /// Sets the pin sprite for PlayerIndex from a colour index between 0 and 3. Any other index
    /// leaves the sprite as it was, but the colour panel may still be hidden.
    /// </summary>
    public void PlayerSpriteChange(int PlayerIndex, int ColorIndex)
    {


        // Red -0
        // yellow -1
        // Green -2
        //Blue -3

        if (ColorIndex == 0)
        {
            ButtonPinPlayers[PlayerIndex].gameObject.GetComponent<Image>().sprite =
                Resources.Load<Sprite>("Menu/Pins/PinRed");

        }

        if (ColorIndex == 1)
        {
            ButtonPinPlayers[PlayerIndex].gameObject.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Menu/Pins/PinYellow");

        }


        if (ColorIndex == 2)
        {
            ButtonPinPlayers[PlayerIndex].gameObject.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Menu/Pins/PinGreen");

        }

        if (ColorIndex == 3)
        {
            ButtonPinPlayers[PlayerIndex].gameObject.GetComponent<Image>().sprite =
              Resources.Load<Sprite>("Menu/Pins/PinBlue");

        }

        // When a MenuColorSetup exists, the colour panel of its SelectedPlayerIndex is hidden
        // after each sprite change. That index is not necessarily PlayerIndex.
        if (MenuColorSetup.instance != null)
        {
            IsEnableGameObject(PanelColorsToSelect[MenuColorSetup.instance.SelectedPlayerIndex], false);
        }
    }



    #endregion ChooseColor

    #region GetUserName

    /// <summary>
    /// Always returns four entries keyed 0 to 3, one per name field, whether or not that player is
    /// active.
    /// </summary>
    public List<KeyValuePair<int, string>> _GetPlayerNameList()
    {
        List<KeyValuePair<int, string>> playerNameList = new List<KeyValuePair<int, string>>();


        for (int i = 0; i < 4; i++)
        {
            if (!string.IsNullOrEmpty(InputFieldPlayerNames[i].text))
            {
                playerNameList.Add(new KeyValuePair<int, string>(i, InputFieldPlayerNames[i].text));
            }
            else {
                // Empty fields get a default name from the one-based position. For example, an
                // empty field 2 yields (2, "Player 3").
                playerNameList.Add(new KeyValuePair<int, string>(i, "Player " + (i + 1)));
            }
        }

        return playerNameList;

    }

#endregion

    #region TeamUpModeChange

    /// <summary>
    /// Shows the enable button, sets Constants.IsTeamUpEnabled to true and forces the four-player
    /// layout.
    /// </summary>
    public void TeamUpModeDisableClick()
    {
        IsEnableGameObject(ButtonTeamUpModeDisable.gameObject, false);
        IsEnableGameObject(ButtonTeamUpModeEnable.gameObject, true);

        Constants.IsTeamUpEnabled = true;


        Player4UntickCall();
    }

    /// <summary>
    /// Shows the disable button, hides the enable button and sets Constants.IsTeamUpEnabled to
    /// false. Player counts are not changed here.
    /// </summary>
    public void TeamUpModeEnableClick()
    {

        IsEnableGameObject(ButtonTeamUpModeDisable.gameObject, true);
        IsEnableGameObject(ButtonTeamUpModeEnable.gameObject, false);

        Constants.IsTeamUpEnabled = false;


    }
    #endregion
}
