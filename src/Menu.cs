/*
 * Runs the main menu's path into a match. Each mode button checks the stored gold and the
 * connection, records the game type and mode in the shared Constants, and then either opens that
 * mode's popup at once or connects to Photon and opens it once the master connection arrives. Menu
 * passes itself to PhotonManager.Attach and implements the IPhotonCallbacks methods, which branch
 * on Constants.GameType to react to room joins, new players and failures. When a one-on-one or
 * four-player room fills, the bet is reported to the server, the returned stats are saved, the
 * room is closed and the GamePlay scene loads. Team-up joins pick a team from the other players'
 * room codes, and private tables are found by name in the room list.
 */
using ExitGames.Client.Photon;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives matchmaking from the menu scene; the static Instance and the Recieved flag are the state
/// its callbacks share.
/// </summary>
public class Menu : MonoBehaviour, IPhotonCallbacks
{

	/// <summary>
	/// Assigned in Start, so it stays null until that runs; button handlers and server callbacks
	/// reach the popups and loader through it.
	/// </summary>
	public static Menu Instance = null;
	/// <summary>
	/// Each mode popup is opened by SuccessfullyConnectedToMaster, or directly by a button for
	/// offline play.
	/// </summary>
	[Header ("Menu GameObject")]
	public GameObject ImagePopupVariation1On1;
	public GameObject ImagePopupVariationTeamUp;
	public GameObject ImagePopupVariation4Players;
	public GameObject ImagePopupVariationPrivateTable;
	public GameObject ImagePopupVariationPlayOffline;
	/// <summary>
	/// The single message popup that ShowMessagePopup fills. Start wires its ok button to
	/// LeaveRoomMenu.
	/// </summary>
	public GameObject ResponsePopup;
	public GameObject LoaderPanel;
	/// <summary>
	/// Spun every frame by Update while the loader panel is visible.
	/// </summary>
	public GameObject LoaderImage;
	public GameObject MyPlayerProfile;
	/// <summary>
	/// Shown instead of a mode popup when Constants.Offline is set; its button starts GuestLogin.
	/// </summary>
	public GameObject GoOnlinePopup;

	[Header("Menu Button")]
	public Button Button1On1;
	public Button ButtonTeamUp;
	public Button Button4Players;
	public Button ButtonPrivateTable;
	public Button ButtonPlayOffline;
	public Button GoOnlineButton;


	[Header("Profile Text")]
	public Text TextMessage;
	/// <summary>
	/// Set by CreatedRoom when a private-table room is created without RoomCodeCreated; this class
	/// only writes it.
	/// </summary>
	public bool InvalidRoomCodeMsg;
	/// <summary>
	/// Set in the team_up branch of JoinedRoom: true only when exactly two teams of two players
	/// exist.
	/// </summary>
	public bool TeamupGameStart;
	/// <summary>
	/// Gates ConnectedToMaster so a connection made before any online mode button was pressed does
	/// not open a popup.
	/// </summary>
	public bool AnyModeSelected;

	/// <summary>
	/// Used by GuestLogin to store the registered guest profile.
	/// </summary>
	Preferences PlayerPref;
	// Use this for initialization
	void Start()
	{
		// Clears the league and challenge flags so SuccessfullyConnectedToMaster treats a
		// private-table tap as a normal table, and clears AnyModeSelected before any callback can
		// arrive.
		PlayerPref = new Preferences();
		StartLeagueGame.LeagueGame = false;
		PushNotificationDataFields.ChallengeGame = false;
		AnyModeSelected = false;
		PhotonManager.Instance.Attach(this);
		Instance = this;
		// Dismissing any message also leaves the current room and lobby, so pressing "Back" on the
		// "Searching Player" message cancels matchmaking.
		ResponsePopup.GetComponent<ResponsePopupHandeller>().ok.onClick.AddListener(delegate () {
			LeaveRoomMenu();
		});

		GoOnlineButton.onClick.AddListener(delegate {
			GuestLogin();
		});

		// One-on-one path: offline shows the go-online popup; an empty CURRENT_GOLD is reported as
		// no connection; otherwise gold must reach MinimumBetAmount before the internet and speed
		// checks run.
		Button1On1.onClick.AddListener(delegate {
			if (!Constants.Offline)
			{
				if (!string.IsNullOrEmpty(PlayerPrefs.GetString("CURRENT_GOLD")))
				{
					// Mode, popup buttons and AnyModeSelected are set before the gold check, so
					// they stay set even when the balance is too low.
					Instance.GameMode("Classic");
					PopupVariation1On1.Instance.SetupGameModeButton(PopupVariation1On1.Instance.ClassicMode, PopupVariation1On1.Instance.ClassicQuick, PopupVariation1On1.Instance.ClassicMaster);
					AnyModeSelected = true;

					// int.Parse throws a FormatException if the stored gold is not a whole number.
					if (int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")) >= Constants.MinimumBetAmount)
					{
						Constants.GamePlay = "GamePlay_MultiPlayer";
						LoaderPanel.SetActive(true);
						if (InternetChecker.CheckInternet ())
						{
							// CheckConnectionSpeed takes a success and a failure callback. On
							// success, if Photon is already connected, the popup opens now;
							// otherwise ConnectToPhoton is called and ConnectedToMaster opens it
							// later because AnyModeSelected is true.
							StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
							{
								PopupProfile.Instance.GetBetData (PopupVariation1On1.Instance.BetDropDownList);
								// GameType must be set before SuccessfullyConnectedToMaster runs,
								// since that method switches on it to choose the popup.
								Constants.GameType = "one_on_one";
								if (PhotonNetwork.connectedAndReady)
								{
									SuccessfullyConnectedToMaster();
								}
								else
								{
									PhotonManager.Instance.ConnectToPhoton();
								}
							}, (string Responce) =>
							{
								Instance.ShowMessagePopup("Internet speed is too slow");
							}));
						} else
						{
							Instance.ShowMessagePopup("No internet connection");
						}
					} else
					{
						Instance.ShowMessagePopup("Please Buy Gold Minimum " + Constants.MinimumBetAmount + " Gold Is Required");
					}
				} else
				{
					Instance.ShowMessagePopup("No internet connection");
				}
			} else
			{
				GoOnlinePopup.SetActive(true);
			}
		});

		// Team-up follows the one-on-one flow with GameType "team_up" and UserBetAmount reset to
		// 0.
		ButtonTeamUp.onClick.AddListener(delegate {
			if (!Constants.Offline)
			{
				if (!string.IsNullOrEmpty(PlayerPrefs.GetString("CURRENT_GOLD")))
				{
					Instance.GameMode("Classic");
					PopupVariation1On1.Instance.SetupGameModeButton(PopupVariationTeamUp.Instance.ClassicMode, PopupVariationTeamUp.Instance.ClassicQuick, PopupVariationTeamUp.Instance.ClassicMaster);
					AnyModeSelected = true;

					// The threshold here is 0, so any non-negative parsed balance passes.
					if (int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")) >= 0)
					{
						Constants.UserBetAmount = 0;
						Constants.GamePlay = "GamePlay_MultiPlayer";
						LoaderPanel.SetActive(true);
						if (InternetChecker.CheckInternet())
						{
							StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
							{
								PopupProfile.Instance.GetBetData(PopupVariationTeamUp.Instance.BetDropDownList);
								Constants.GameType = "team_up";
								if (PhotonNetwork.connectedAndReady)
								{
									SuccessfullyConnectedToMaster();
								}
								else
								{
									PhotonManager.Instance.ConnectToPhoton();
								}

							}, (string Responce) =>
							{
								Instance.ShowMessagePopup("Internet speed is too Slow");
							}));
						}
						else
						{
							Instance.ShowMessagePopup("No Internet Connection");
						}
					}
					else
					{
						Instance.ShowMessagePopup("Please Buy Gold Minimum 500 Gold Is Required");
					}
				}
				else
				{
					Instance.ShowMessagePopup("No internet connection");
				}
			}
			else
			{
				Instance.GoOnlinePopup.SetActive(true);
			}
		});

		// Four-player follows the one-on-one flow with GameType "four_player" and UserBetAmount
		// reset to 0.
		Button4Players.onClick.AddListener(delegate {
			if (!Constants.Offline)
			{
				if (!string.IsNullOrEmpty(PlayerPrefs.GetString("CURRENT_GOLD")))
				{
					Instance.GameMode("Classic");
					PopupVariation1On1.Instance.SetupGameModeButton(PopupVariation4Players.Instance.ClassicMode, PopupVariation4Players.Instance.ClassicQuick, PopupVariation4Players.Instance.ClassicMaster);
					AnyModeSelected = true;

					if (int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")) >= Constants.MinimumBetAmount)
					{
						Constants.UserBetAmount = 0;
						Constants.GamePlay = "GamePlay_MultiPlayer";
						LoaderPanel.SetActive(true);
						if (InternetChecker.CheckInternet())
						{
							StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
							{
								PopupProfile.Instance.GetBetData(PopupVariation4Players.Instance.BetDropDownList);
								Constants.GameType = "four_player";
								if (PhotonNetwork.connectedAndReady)
								{
									SuccessfullyConnectedToMaster();
								}
								else
								{
									PhotonManager.Instance.ConnectToPhoton();
								}
							}, (string Responce) =>
							{
								Instance.ShowMessagePopup("Internet speed is too Slow");
							}));
						}
						else
						{
							Instance.ShowMessagePopup("No Internet Connection");
						}
					}
					else
					{
						Instance.ShowMessagePopup("Please Buy Gold Minimum " + Constants.MinimumBetAmount + " Gold Is Required");
					}
				}
				else
				{
					Instance.ShowMessagePopup("No internet connection");
				}
			}
			else
			{
				Instance.GoOnlinePopup.SetActive(true);
			}
		});

		// Clearing both flags first means SuccessfullyConnectedToMaster will open the
		// private-table popup. The gold and connection checks are done in
		// OnPrivateTableBtnClicked.
		ButtonPrivateTable.onClick.AddListener(delegate {
			PushNotificationDataFields.ChallengeGame = false;
			StartLeagueGame.LeagueGame = false;

			if (!Constants.Offline)
			{
				if (!string.IsNullOrEmpty(PlayerPrefs.GetString("CURRENT_GOLD")))
				{
					Instance.GameMode("Classic");
					PopupVariation1On1.Instance.SetupGameModeButton(PopupVariationPrivateTable.Instance.ClassicMode, PopupVariationPrivateTable.Instance.ClassicQuick, PopupVariationPrivateTable.Instance.ClassicMaster);

					OnPrivateTableBtnClicked();
				}
				else
				{
					Instance.ShowMessagePopup("No internet connection");
				}
			}
			else
			{
				Instance.GoOnlinePopup.SetActive(true);
			}
		});

		// Offline play does no gold or connection checks; it marks local gameplay and opens its
		// popup directly.
		ButtonPlayOffline.onClick.AddListener(delegate {
			Constants.GamePlay = "GamePlay_Local";
			ImagePopupVariationPlayOffline.SetActive(true);
			Instance.GameMode("Classic");
			PopupVariation1On1.Instance.SetupGameModeButton(PopupVariationPlayOffline.instance.ButtonClassicMode, PopupVariationPlayOffline.instance.ButtonQuickMode, PopupVariationPlayOffline.instance.ButtonMasterMode);

		});
	}
	/// <summary>
	/// Registers a guest account. It hides the go-online popup, checks the internet and its speed,
	/// requires GetLatLong to succeed, then sends an empty FbUserProfile. Every failure ends in
	/// ShowMessagePopup.
	/// </summary>
	void GuestLogin(){
		Instance.LoaderPanel.SetActive(true);
		GoOnlinePopup.SetActive(false);
		if (InternetChecker.CheckInternet())
		{
			StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
			{
				if (LatLongUnity.Instance.GetLatLong())
				{
					// Set before the request is sent.
					Constants.User_Type = "Guest";

					ModelSocialProfile.FbUserProfile profile = new ModelSocialProfile.FbUserProfile();
					// The failure callback also parses its body as ModelSuccesFailure to show the
					// server's message.
					PopupProfile.Instance.RClient.RegisterOrUpdateUser(profile, (String JsonResponce) =>
					{
						//Create UserProfile Model and save it on PlayerPref
						ModelSocialProfile.ModelSuccesFailure response = JsonUtility.FromJson<ModelSocialProfile.ModelSuccesFailure>(JsonResponce);
						// success is compared as the string "true"; any other value shows the
						// server's message.
						if (response.success == "true")
						{
							// Takes the first entry of data, so a successful response must hold at
							// least one profile.
							ModelSocialProfile.FbUserProfile UserModel = response.data[0];
							Constants.Offline = false;
							PlayerPref.SetUserProfile(UserModel);
							// Reloading the Menu scene runs Start again with Offline now false, so
							// the online buttons take the online path.
							LoadMenuScene();
						}
						else
						{
							ShowMessagePopup(response.message);

						}

					}, (String JsonResponce) =>
					{
						ModelSocialProfile.ModelSuccesFailure response = JsonUtility.FromJson<ModelSocialProfile.ModelSuccesFailure>(JsonResponce);
						ShowMessagePopup(response.message);
					});

				}
				else
				{
					Instance.ShowMessagePopup("Please Turn On Your Gps Location For Getting Your Country Name");
				}
			}, (string Responce) =>
			{
				Instance.ShowMessagePopup("Internet speed is too Slow");
			}));
		}
		else
		{
			Instance.ShowMessagePopup("No Internet Connection");
		}
	}
    /// <summary>
    /// Reloads the Menu scene; GuestLogin calls it after a guest registers.
    /// </summary>
    public void LoadMenuScene()
    {
        SceneManager.LoadScene("Menu");
    }
	/// <summary>
	/// The gold and connection part of the private-table flow, run after the button handler has set
	/// the mode. It marks a mode as chosen so that a later ConnectedToMaster opens the
	/// private-table popup.
	/// </summary>
	public void OnPrivateTableBtnClicked()
	{
		AnyModeSelected = true;
		// Like the other handlers, this throws if CURRENT_GOLD is empty or not numeric.
		if (int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")) >= Constants.MinimumBetAmount)
		{
			Constants.UserBetAmount = 0;
			Constants.GamePlay = "GamePlay_MultiPlayer";
			LoaderPanel.SetActive(true);
			if (InternetChecker.CheckInternet())
			{
				StartCoroutine(new InternetChecker().CheckConnectionSpeed((string Responce) =>
				{
					PopupProfile.Instance.GetBetData(PopupVariationPrivateTable.Instance.BetDropDownList);
					Constants.GameType = "private_table";
					if (PhotonNetwork.connectedAndReady)
					{
						SuccessfullyConnectedToMaster();
					}
					else
					{
						PhotonManager.Instance.ConnectToPhoton();
					}
				}, (string Responce) =>
				{
					Instance.ShowMessagePopup("Internet speed is too Slow");
				}));
			}
			else
			{
				Instance.ShowMessagePopup("No Internet Connection");
			}
		}
		else
		{
			Instance.ShowMessagePopup("Please Buy Gold Minimum " + Constants.MinimumBetAmount + " Gold Is Required");
		}
	}

	/// <summary>
	/// Stores the mode string in Constants.GameMode. Every button passes "Classic" before opening a
	/// popup.
	/// </summary>
	public void GameMode(string Mode)
	{
		Constants.GameMode = Mode;
	}

	/// <summary>
	/// Turns the loader 500 degrees per second around the z axis, whatever the frame rate; a 0.02 s
	/// frame turns it 10 degrees.
	/// </summary>
	void Update()
	{
		LoaderImage.transform.Rotate(Vector3.forward * Time.deltaTime * 500f);
	}

	/// <summary>
	/// The common end of every error or status path: it hides the loader and shows the text in the
	/// response popup. Going through Instance lets server callbacks use it.
	/// </summary>
	public void ShowMessagePopup(string message)
	{
		Instance.LoaderPanel.SetActive(false);
		Instance.ResponsePopup.SetActive(true);
		Instance.TextMessage.text = message;
	}



	public void ConnectedToPhoton()
	{
	}

	/// <summary>
	/// Runs once the master connection is ready. It continues only if a mode button was pressed,
	/// which avoids opening a popup for a background reconnect.
	/// </summary>
	public void ConnectedToMaster()
	{
		if (AnyModeSelected) {
			SuccessfullyConnectedToMaster ();
		}
	}
	/// <summary>
	/// Only private tables react: a room created with RoomCodeCreated set loads the
	/// PrivateTableCreated scene; otherwise InvalidRoomCodeMsg is raised.
	/// </summary>
	public void CreatedRoom()
	{
		if (Constants.GameType == "private_table")
		{
			if (PopupVariationPrivateTable.RoomCodeCreated)
			{
                SceneManager.LoadScene("PrivateTableCreated");
            }
			else
			{
				InvalidRoomCodeMsg = true;
			}
		}
	}
	/// <summary>
	/// Handles the local player entering a room, branching on Constants.GameType. A full room
	/// starts the match, a partial one shows a waiting message, and other types move to their lobby
	/// scenes. Any type without a case only hides the loader.
	/// </summary>
	public void JoinedRoom() {
		switch (Constants.GameType)
		{
		case "one_on_one":
			// One-on-one starts only when both seats are taken; PhotonPlayerConnected repeats this
			// check for the player who was already waiting.
			if (PhotonNetwork.room.PlayerCount == 2)
				{
						// Arguments are the success callback, the failure callback, the game type
						// and the room name. On success, nine profile values are written to
						// PlayerPrefs and copied into the PopupProfile labels before the match
						// scene loads.
						PopupProfile.Instance.RClient.SendUserBetData(
							delegate (string JsonResponce) {

								ModelJson.GetUserTotalGold modelUpdatedData = JsonUtility.FromJson<ModelJson.GetUserTotalGold>(JsonResponce);
								if (modelUpdatedData.success == "true")
								{
									ModelJson.GetUserTotalGoldData updatedData = modelUpdatedData.data;
									// Set Profile And Profile Graph Data
									PlayerPrefs.SetString("CURRENT_GOLD", updatedData.totalGold);
									PlayerPrefs.SetString("LEVEL", updatedData.level);
									PlayerPrefs.SetString("TOTAL_EARNINGS", updatedData.totalEarning);
									PlayerPrefs.SetString("LEAGUE", updatedData.league);
									PlayerPrefs.SetString("GAME_SWON", updatedData.gamesWon);
									PlayerPrefs.SetString("GAME_PLAYED", updatedData.gamePlayed);
									PlayerPrefs.SetString("WIN_RATE", updatedData.winRate);
									PlayerPrefs.SetString("PLAYER_2WIN", updatedData.player2Win);
									PlayerPrefs.SetString("PLAYER_4WIN", updatedData.player4Win);
									PopupProfile.Instance.Level.text = PlayerPrefs.GetString("LEVEL");
									PopupProfile.Instance.TotalEarning.text = PlayerPrefs.GetString("TOTAL_EARNINGS");
									PopupProfile.Instance.CurrentGold.text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.League.text = PlayerPrefs.GetString("LEAGUE");
									PopupProfile.Instance.GamesWon.text = PlayerPrefs.GetString("GAME_SWON") + " of " + PlayerPrefs.GetString("GAME_PLAYED");
									PopupProfile.Instance.WinRate.text = PlayerPrefs.GetString("WIN_RATE");
									PopupProfile.Instance.Player2Win.text = PlayerPrefs.GetString("PLAYER_2WIN");
									PopupProfile.Instance.Player4Win.text = PlayerPrefs.GetString("PLAYER_4WIN");
									// Closing the room before loading GamePlay stops further
									// players from joining the full match.
									PhotonNetwork.room.IsOpen = false;

									SceneManager.LoadScene("GamePlay");
								}
								else
								{
									Menu.Instance.ShowMessagePopup(modelUpdatedData.message);
								}
                            },
                            delegate (String JsonResponse) {

                                Instance.ShowMessagePopup(JsonResponse);
							},
                            Constants.GameType, PhotonNetwork.room.name
                        );
				}
				else
				{
					// Not full yet: the popup shows a waiting message and its ok button is
					// relabelled "Back", which leaves the room through LeaveRoomMenu.
					Instance.ShowMessagePopup("Searching Player... Please wait!");
					ResponsePopup.GetComponent<ResponsePopupHandeller>().ok.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Back";

				}
				break;
		case "four_player":
			// Four-player uses the same flow as one-on-one, but needs four players in the room.
			if (PhotonNetwork.room.PlayerCount == 4)
			{
					PopupProfile.Instance.RClient.SendUserBetData(
							delegate (string JsonResponce) {

								ModelJson.GetUserTotalGold modelUpdatedData = JsonUtility.FromJson<ModelJson.GetUserTotalGold>(JsonResponce);
								if (modelUpdatedData.success == "true")
								{
									ModelJson.GetUserTotalGoldData updatedData = modelUpdatedData.data;
									// Set Profile And Profile Graph Data
									PlayerPrefs.SetString("CURRENT_GOLD", updatedData.totalGold);
									PlayerPrefs.SetString("LEVEL", updatedData.level);
									PlayerPrefs.SetString("TOTAL_EARNINGS", updatedData.totalEarning);
									PlayerPrefs.SetString("LEAGUE", updatedData.league);
									PlayerPrefs.SetString("GAME_SWON", updatedData.gamesWon);
									PlayerPrefs.SetString("GAME_PLAYED", updatedData.gamePlayed);
									PlayerPrefs.SetString("WIN_RATE", updatedData.winRate);
									PlayerPrefs.SetString("PLAYER_2WIN", updatedData.player2Win);
									PlayerPrefs.SetString("PLAYER_4WIN", updatedData.player4Win);
									PopupProfile.Instance.Level.text = PlayerPrefs.GetString("LEVEL");
									PopupProfile.Instance.TotalEarning.text = PlayerPrefs.GetString("TOTAL_EARNINGS");
									PopupProfile.Instance.CurrentGold.text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.League.text = PlayerPrefs.GetString("LEAGUE");
									PopupProfile.Instance.GamesWon.text = PlayerPrefs.GetString("GAME_SWON") + " of " + PlayerPrefs.GetString("GAME_PLAYED");
									PopupProfile.Instance.WinRate.text = PlayerPrefs.GetString("WIN_RATE");
									PopupProfile.Instance.Player2Win.text = PlayerPrefs.GetString("PLAYER_2WIN");
									PopupProfile.Instance.Player4Win.text = PlayerPrefs.GetString("PLAYER_4WIN");
									PhotonNetwork.room.IsOpen = false;

									SceneManager.LoadScene("GamePlay");
								}
								else
								{
									Menu.Instance.ShowMessagePopup(modelUpdatedData.message);
								}
							},
							delegate (String JsonResponse) {
								Instance.ShowMessagePopup(JsonResponse);
							},
                            Constants.GameType, PhotonNetwork.room.name
						);
			}
				else
				{
					Instance.ShowMessagePopup("Searching Player... Please wait!");
					ResponsePopup.GetComponent<ResponsePopupHandeller>().ok.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Back";

				}
				break;
			// Resetting Recieved lets the next room-list update be handled again, then the
			// private-table lobby scene loads.
			case "private_table":
                Recieved = false;
				SceneManager.LoadScene("PrivateTableCreated");
				break;
			case "team_up":
				// The room's bet and the creator from PhotonManager are copied onto the local
				// player below, so later joiners can read them.
				string betAmount = (string)PhotonNetwork.room.customProperties["bet_amount"];

				string creator = PhotonManager.Instance.creator;

				string roomR = PopupVariationTeamUp.RoomCode;


				// Default team is the room's team_name property. The switch overrides it for one
				// to four players and keeps it for any other count.
				string team = (string)PhotonNetwork.room.customProperties["team_name"];
				// playerCount includes the local player. For one player the team is "Team_1". For
				// two, if the other player's room_name equals the local RoomCode, the local player
				// takes that player's team; otherwise the team is "Team_2".
				switch (PhotonNetwork.room.playerCount)
				{
					case 1:
						team = "Team_" + PhotonNetwork.room.playerCount;
						break;

					case 2:
						string roomP1 = (string)PhotonNetwork.otherPlayers[0].customProperties["room_name"];
						string teamP1 = (string)PhotonNetwork.otherPlayers[0].customProperties["team_name"];
						if (roomP1 == roomR)
						{
							team = teamP1;
						}
						else
						{
							team = "Team_" + PhotonNetwork.room.playerCount;
						}
						break;

					// Three players, with two others at index 0 and 1. If only one other shares
					// the local code, the local player joins that player's team. If both share it,
					// the team is "Team_3". If neither shares it, the team is "Team_2" when those
					// two share a room, else "Team_3".
					case 3:
						string roomP2 = (string)PhotonNetwork.otherPlayers[0].customProperties["room_name"];
						string teamP2 = (string)PhotonNetwork.otherPlayers[0].customProperties["team_name"];
						string roomP3 = (string)PhotonNetwork.otherPlayers[1].customProperties["room_name"];
						string teamP3 = (string)PhotonNetwork.otherPlayers[1].customProperties["team_name"];

						if (roomP2 == roomR)
						{
							if (roomP2 != roomP3)
							{
								team = teamP2;
							}
							else
							{
								team = "Team_" + PhotonNetwork.room.playerCount;
							}
						}
						else if (roomP3 == roomR)
						{
							if (roomP3 != roomP2)
							{
								team = teamP3;
							}
							else
							{
								team = "Team_" + PhotonNetwork.room.playerCount;
							}
						}
						else if (roomP3 != roomP2)
						{
							team = "Team_" + PhotonNetwork.room.playerCount;
						}
						else
						{
							team = "Team_" + (PhotonNetwork.room.playerCount - 1);
						}
						break;

					// Four players. If one other shares the local code and the other two share a
					// different room, the local player joins that player's team. The second and
					// third players qualify when their room differs from both others. Any other
					// case gives "Team_4".
					case 4:
						string roomP4 = (string)PhotonNetwork.otherPlayers[0].customProperties["room_name"];
						string teamP4 = (string)PhotonNetwork.otherPlayers[0].customProperties["team_name"];
						string roomP5 = (string)PhotonNetwork.otherPlayers[1].customProperties["room_name"];
						string teamP5 = (string)PhotonNetwork.otherPlayers[1].customProperties["team_name"];
						string roomP6 = (string)PhotonNetwork.otherPlayers[2].customProperties["room_name"];
						string teamP6 = (string)PhotonNetwork.otherPlayers[2].customProperties["team_name"];

						if (roomP4 == roomR)
						{
							if ((roomP5 == roomP6) && (roomP5 != roomP4))
							{
								team = teamP4;
							}
							else
							{
								team = "Team_" + PhotonNetwork.room.playerCount;
							}
						}
						else if (roomP5 == roomR)
						{
							if ((roomP5 != roomP4) && (roomP5 != roomP6))
							{
								team = teamP5;
							}
							else
							{
								team = "Team_" + PhotonNetwork.room.playerCount;
							}
						}
						else if (roomP6 == roomR)
						{
							if ((roomP6 != roomP5) && (roomP6 != roomP4))
							{
								team = teamP6;
							}
							else
							{
								team = "Team_" + PhotonNetwork.room.playerCount;
							}
						}
						else
						{
							team = "Team_" + PhotonNetwork.room.playerCount;
						}
						break;

					default:
						break;
				}
				
				// These properties are written on the local player, so the room_name and team_name
				// reads above work for players who join later.
				ExitGames.Client.Photon.Hashtable hash = new  ExitGames.Client.Photon.Hashtable();

				hash.Add("bet_amount", betAmount);
				hash.Add("room_name", roomR);
				hash.Add("team_name", team);
				hash.Add("team_creator", creator);

				PhotonNetwork.player.SetCustomProperties(hash);


				// Groups all players by team_name. Exactly two groups of two players marks the
				// team-up game as ready, e.g. Team_1 x2 and Team_3 x2.
				var groups = PhotonNetwork.playerList.GroupBy(x => (string)x.customProperties["team_name"]).Where(x => x.Count() == 2);
				if (groups.Count() == 2)
				{
					TeamupGameStart = true;
				}
				else
				{
					TeamupGameStart = false;
				}
                SceneManager.LoadScene("PrivateTableCreated_TeamUp");
                break;
			default:
				break;
		}
		// Runs after every branch, even those that have started a scene load.
		Instance.LoaderPanel.SetActive(false);


    }
	/// <summary>
	/// When connected, a failed private-table join falls back to JoinOrCreateRoom with the typed
	/// code and four slots. When disconnected, ConnectToServer keeps retrying the connection.
	/// </summary>
	public void PhotonJoinRoomFailed(object[] codeAndMsg)
	{
		if (PhotonNetwork.connectedAndReady)
		{
			if (Constants.GameType == "private_table")
			{
				PhotonManager.Instance.JoinOrCreateRoom("private_table", PopupVariationPrivateTable.RoomCode, 4, Constants.GameMode, PopupVariationPrivateTable.string_betamount);
			}
		}
		else
		{
			StartCoroutine(ConnectToServer());
		}
	}
	/// <summary>
	/// A failed random join creates a room for one-on-one (2 slots) or four-player (4 slots). A
	/// private table shows a message. Team-up creates its coded room only when the popup's Creat
	/// flag is set. Without a connection, it starts the reconnect loop.
	/// </summary>
	public void OnPhotonRandomJoinFailed(object[] codeAndMsg)
	{
		if (PhotonNetwork.connectedAndReady)
		{
			if (Constants.GameType == "one_on_one")
			{
				// Room name is the mode, an underscore and digits from the current time, e.g.
				// "Classic_" plus those digits, so two rooms differ only by creation time.
				string RoomName = Constants.GameMode + "_" + System.DateTime.Now.ToString("yyddmmssffff");
				PhotonManager.Instance.JoinOrCreateRoom("one_on_one", RoomName, 2, Constants.GameMode, PopupVariation1On1.string_BetAmount);
			}
			else if (Constants.GameType == "four_player")
			{
				string RoomName = Constants.GameMode + "_" + System.DateTime.Now.ToString("yyddmmssffff");
				// The bet comes from the four-player popup's label text, whereas one-on-one uses a
				// static string.
				PhotonManager.Instance.JoinOrCreateRoom("four_player", RoomName, 4, Constants.GameMode, PopupVariation4Players.Instance.BetAmount.text.ToString());
			}
			else if (Constants.GameType == "private_table")
			{
				Instance.ShowMessagePopup("No player found with the properties you select");
			}
			else if (Constants.GameType == "team_up")
			{
				if (PopupVariationTeamUp.Instance.Creat)
				{
					PhotonManager.Instance.JoinOrCreateRoomTeamUp("team_up", PopupVariationTeamUp.RoomCode, 4, Constants.GameMode, PopupVariationTeamUp.string_betamount);
				}
				else
				{
					Instance.ShowMessagePopup("No player found with the properties you select");
				}
			}


		}
		else
		{
			StartCoroutine(ConnectToServer());
		}
	}
	/// <summary>
	/// Calls ConnectToPhoton once a second until connectedAndReady is true, with no limit on
	/// attempts; each failure handler that finds no connection starts another copy.
	/// </summary>
	IEnumerator ConnectToServer()
	{
		while (!PhotonNetwork.connectedAndReady)
		{
			PhotonManager.Instance.ConnectToPhoton();
			yield return new WaitForSeconds(1f);
		}
	}
	/// <summary>
	/// Fires when another player enters the room. For one-on-one and four-player it repeats the
	/// JoinedRoom full-room check, so whichever player completes the room triggers the match start.
	/// Other types only hide the loader.
	/// </summary>
	public void PhotonPlayerConnected(PhotonPlayer Player) {
		Instance.LoaderPanel.SetActive (false);

		switch (Constants.GameType) {
			case "one_on_one":
				if (PhotonNetwork.room.PlayerCount == 2)
				{
						PopupProfile.Instance.RClient.SendUserBetData(
							delegate (string JsonResponce) {

								ModelJson.GetUserTotalGold modelUpdatedData = JsonUtility.FromJson<ModelJson.GetUserTotalGold>(JsonResponce);
								if (modelUpdatedData.success == "true")
								{
									ModelJson.GetUserTotalGoldData updatedData = modelUpdatedData.data;
									// Set Profile And Profile Graph Data
									PlayerPrefs.SetString("CURRENT_GOLD", updatedData.totalGold);
									PlayerPrefs.SetString("LEVEL", updatedData.level);
									PlayerPrefs.SetString("TOTAL_EARNINGS", updatedData.totalEarning);
									PlayerPrefs.SetString("LEAGUE", updatedData.league);
									PlayerPrefs.SetString("GAME_SWON", updatedData.gamesWon);
									PlayerPrefs.SetString("GAME_PLAYED", updatedData.gamePlayed);
									PlayerPrefs.SetString("WIN_RATE", updatedData.winRate);
									PlayerPrefs.SetString("PLAYER_2WIN", updatedData.player2Win);
									PlayerPrefs.SetString("PLAYER_4WIN", updatedData.player4Win);
									PopupProfile.Instance.Level.text = PlayerPrefs.GetString("LEVEL");
									PopupProfile.Instance.TotalEarning.text = PlayerPrefs.GetString("TOTAL_EARNINGS");
									PopupProfile.Instance.CurrentGold.text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.League.text = PlayerPrefs.GetString("LEAGUE");
									PopupProfile.Instance.GamesWon.text = PlayerPrefs.GetString("GAME_SWON") + " of " + PlayerPrefs.GetString("GAME_PLAYED");
									PopupProfile.Instance.WinRate.text = PlayerPrefs.GetString("WIN_RATE");
									PopupProfile.Instance.Player2Win.text = PlayerPrefs.GetString("PLAYER_2WIN");
									PopupProfile.Instance.Player4Win.text = PlayerPrefs.GetString("PLAYER_4WIN");
									PhotonNetwork.room.IsOpen = false;

									SceneManager.LoadScene("GamePlay");
								}
								else
								{
									Menu.Instance.ShowMessagePopup(modelUpdatedData.message);
								}
							},
							delegate (String JsonResponse) {

								Instance.ShowMessagePopup(JsonResponse);
							},
                            Constants.GameType, PhotonNetwork.room.name
                        );
				}
				else
				{
					Instance.ShowMessagePopup("Searching Player... Please wait!");
					ResponsePopup.GetComponent<ResponsePopupHandeller>().ok.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Back";

				}
				break;
			case "four_player":
				if (PhotonNetwork.room.PlayerCount == 4)
				{
						PopupProfile.Instance.RClient.SendUserBetData(
							delegate (string JsonResponce) {

								ModelJson.GetUserTotalGold modelUpdatedData = JsonUtility.FromJson<ModelJson.GetUserTotalGold>(JsonResponce);
								if (modelUpdatedData.success == "true")
								{
									ModelJson.GetUserTotalGoldData updatedData = modelUpdatedData.data;
									// Set Profile And Profile Graph Data
									PlayerPrefs.SetString("CURRENT_GOLD", updatedData.totalGold);
									PlayerPrefs.SetString("LEVEL", updatedData.level);
									PlayerPrefs.SetString("TOTAL_EARNINGS", updatedData.totalEarning);
									PlayerPrefs.SetString("LEAGUE", updatedData.league);
									PlayerPrefs.SetString("GAME_SWON", updatedData.gamesWon);
									PlayerPrefs.SetString("GAME_PLAYED", updatedData.gamePlayed);
									PlayerPrefs.SetString("WIN_RATE", updatedData.winRate);
									PlayerPrefs.SetString("PLAYER_2WIN", updatedData.player2Win);
									PlayerPrefs.SetString("PLAYER_4WIN", updatedData.player4Win);
									PopupProfile.Instance.Level.text = PlayerPrefs.GetString("LEVEL");
									PopupProfile.Instance.TotalEarning.text = PlayerPrefs.GetString("TOTAL_EARNINGS");
									PopupProfile.Instance.CurrentGold.text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.ButtonPurchaseGold.transform.GetChild(0).GetComponent<Text>().text = PlayerPrefs.GetString("CURRENT_GOLD");
									PopupProfile.Instance.League.text = PlayerPrefs.GetString("LEAGUE");
									PopupProfile.Instance.GamesWon.text = PlayerPrefs.GetString("GAME_SWON") + " of " + PlayerPrefs.GetString("GAME_PLAYED");
									PopupProfile.Instance.WinRate.text = PlayerPrefs.GetString("WIN_RATE");
									PopupProfile.Instance.Player2Win.text = PlayerPrefs.GetString("PLAYER_2WIN");
									PopupProfile.Instance.Player4Win.text = PlayerPrefs.GetString("PLAYER_4WIN");
									PhotonNetwork.room.IsOpen = false;

									SceneManager.LoadScene("GamePlay");
								}
								else
								{
									Menu.Instance.ShowMessagePopup(modelUpdatedData.message);
								}
							},
							delegate (String JsonResponse) {
								Instance.ShowMessagePopup(JsonResponse);
							},
                            Constants.GameType, PhotonNetwork.room.name
                        );

				}
				else
				{
					Instance.ShowMessagePopup("Searching Player... Please wait!");
					ResponsePopup.GetComponent<ResponsePopupHandeller>().ok.transform.GetChild(0).gameObject.GetComponent<Text>().text = "Back";

				}
				break;

		}
	}
	/// <summary>
	/// Any connection failure is shown as having no internet, whatever the reason.
	/// </summary>
	public void ConnectionFailed(string Reason)
	{
		Instance.ShowMessagePopup("No Internet Connection");
	}

	/// <summary>
	/// Only shows a message; the local player stays in the room until the ok button runs
	/// LeaveRoomMenu.
	/// </summary>
	public void PhotonPlayerDisconnected(PhotonPlayer otherPlayer)
	{
		ShowMessagePopup("Other Player's Connection Lost");
	}

	public void ConnectionFail(DisconnectCause cause)
	{
	}

	/// <summary>
	/// Opens the popup for Constants.GameType and resets the mode to Classic. A private table opens
	/// nothing while a challenge or league game is flagged. Unknown types only hide the loader.
	/// </summary>
	public void SuccessfullyConnectedToMaster()
	{
		LoaderPanel.SetActive(false);
		switch (Constants.GameType)
		{
			case "one_on_one":
				ImagePopupVariation1On1.SetActive(true);
				Constants.GameMode = "Classic";
				break;
			case "four_player":
				ImagePopupVariation4Players.SetActive(true);
				Constants.GameMode = "Classic";
				break;
			case "private_table":
				if (!PushNotificationDataFields.ChallengeGame && !StartLeagueGame.LeagueGame)
				{
					ImagePopupVariationPrivateTable.SetActive(true);
					Constants.GameMode = "Classic";
				}

				break;
			case "team_up":
				ImagePopupVariationTeamUp.SetActive(true);
				Constants.GameMode = "Classic";
				break;
			default:
				break;
		}
	}

	/// <summary>
	/// Leaves the room first, then the lobby, each only if the local player is in it, then hides
	/// the popup.
	/// </summary>
	public void LeaveRoomMenu()
	{
		Debug.Log("LeaveRoomMenu");
		if (PhotonNetwork.inRoom)
		{
			PhotonNetwork.LeaveRoom();
		}
		if (PhotonNetwork.insideLobby)
		{
			PhotonNetwork.LeaveLobby();
		}
		ResponsePopup.SetActive(false);
	}
	/// <summary>
	/// Any create-room failure is reported as a code mismatch.
	/// </summary>
	public void OnPhotonCreateRoomFailed(object[] codeAndMsg)
	{
		ShowMessagePopup("Code Not Match");
	}

	public void OnPhotonPlayerActivityChanged(PhotonPlayer otherPlayer)
	{
	}

	public void OnPhotonPlayerLeftRoom()
	{
	}
	/// <summary>
	/// Guard so only one room-list update is handled at a time. Failure paths and the private_table
	/// join reset it so the next update is checked again.
	/// </summary>
	public bool Recieved;
	/// <summary>
	/// Searches the room list for a room named by the private-table code. If its bet is at most the
	/// stored gold, the bet and mode are copied into statics and Join is called. It does not check
	/// Constants.GameType.
	/// </summary>
	public void OnReceivedRoomListUpdate()
	{
		if (!Recieved)
		{
			Recieved = true;
			RoomInfo[] rooms = PhotonNetwork.GetRoomList();
			if (rooms.Length > 0)
			{
				bool gotTheRoom = false;


				foreach (RoomInfo game in rooms)
				{
					if (game.Name == PopupVariationPrivateTable.RoomCode)
					{
						gotTheRoom = true;
						// Both values are parsed as integers; e.g. a bet of "500" against gold
						// "300" fails and shows "Please Buy Gold".
						if (int.Parse(game.customProperties["bet_amount"].ToString()) <= int.Parse(PlayerPrefs.GetString("CURRENT_GOLD")))
						{
							PopupVariationPrivateTable.string_betamount = game.customProperties["bet_amount"].ToString();
							Constants.GameMode = game.customProperties["game_mode"].ToString();
							Constants.UserBetAmount = int.Parse(PopupVariationPrivateTable.string_betamount);
							PopupVariationPrivateTable.Instance.Join();

							// Leaves the loop at the first affordable match, with Recieved still
							// true so later updates are ignored.
							break;
						}
						else
						{
							Recieved = false;
							Instance.ShowMessagePopup("Please Buy Gold");
						}

					}
				}
				// No room carries the code: Recieved is reset and the code is reported as invalid;
				// an empty list below does the same.
				if (!gotTheRoom)
				{
					Recieved = false;
					Instance.ShowMessagePopup("Invalid code");
				}

			}
			else
			{
				Recieved = false;
				Instance.ShowMessagePopup("Invalid code");


			}
		}
	}

}
