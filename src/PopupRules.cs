/*
 * Drives a rules popup with four tabbed panels, of which one is shown at a time. Start first opens
 * the tab picked by ExitGameHandeller.GameModePanelToOpen, then wires each tab button to OpenRule
 * and the close button to destroy the popup. OpenRule first resets all panels and labels, then
 * highlights the chosen pair.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using Photon;
using System.Collections;
using Random = UnityEngine.Random;
using PhotonHashTable = ExitGames.Client.Photon.Hashtable;

public class PopupRules : MonoBehaviour
{
    public GameObject PanelClassic;
    public GameObject PanelMaster;
    public GameObject PanelQuick;
    public GameObject PanelTeamUp;

    public Button ButtonClassic;
    public Button ButtonMaster;
    public Button ButtonQuick;
    public Button ButtonTeamUp;
    public Button ButtonClose;

    void Start()
    {
        // Only the values 0, 1 and 2 open a tab at start. Team Up has no index, so any other value
        // leaves the panels as the scene set them until a tab is clicked.
        if (ExitGameHandeller.GameModePanelToOpen == 0)
        {
            OpenRule(PanelClassic, ButtonClassic);
        }

        if (ExitGameHandeller.GameModePanelToOpen == 1)
        {
            OpenRule(PanelMaster, ButtonMaster);
        }

        if (ExitGameHandeller.GameModePanelToOpen == 2)
        {
            OpenRule(PanelQuick, ButtonQuick);
        }

        ButtonClassic.onClick.AddListener(() =>
        {
            OpenRule(PanelClassic, ButtonClassic);
        });

        ButtonMaster.onClick.AddListener(() =>
        {
            OpenRule(PanelMaster, ButtonMaster);
        });

        ButtonQuick.onClick.AddListener(() =>
        {
            OpenRule(PanelQuick, ButtonQuick);
        });

        ButtonTeamUp.onClick.AddListener(() =>
        {
            OpenRule(PanelTeamUp, ButtonTeamUp);
        });

        ButtonClose.onClick.AddListener(() =>
        {
            // The whole popup GameObject is destroyed, so showing the rules again needs a new
            // instance, whose Start repeats the setup.
            Destroy(this.gameObject);
        });
    }

    /// <summary>
    /// Hiding every panel and greying every label before showing the chosen pair leaves exactly one
    /// panel visible and one label black, even when the open tab is clicked again. Each tab button
    /// must have a Text component on its first child.
    /// </summary>
    public void OpenRule(GameObject PanelToOpen, Button ButtonClicked)
    {
        PanelClassic.SetActive(false);
        PanelMaster.SetActive(false);
        PanelQuick.SetActive(false);
        PanelTeamUp.SetActive(false);

        ButtonClassic.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.grey;
        ButtonMaster.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.grey;
        ButtonQuick.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.grey;
        ButtonTeamUp.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.grey;

        PanelToOpen.SetActive(true);
        ButtonClicked.gameObject.transform.GetChild(0).gameObject.GetComponent<Text>().color = Color.black;
    }
}
