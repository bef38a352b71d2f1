/*
 * Per-pin behaviour that, each frame, shows or hides the pin's base object, marks the pin as won
 * once its board index passes 56, and lets the current player click it. In multiplayer, a newly
 * won pin updates game data on the master server when PlayerUpdatedTurn is 0, or when the turn
 * player's container is disconnected and this client is master. A click selects this pin, sets the
 * shared SinglePinMove flag and hands the pin to PinMovement.
 */
using UnityEngine;

public class PinHandeller : MonoBehaviour {
    
    public bool  ValidToMove;
    public bool IsPinValidToClick;
    public int CurrentBoardIndex;
    public GameObject CurrentBoardName;
    public int CorrespondingPinContainerIndex;
    public Transform PinHomePosition;
    /// <summary>
    /// Static, so all pins share it; once set, no pin handles clicks until other code clears it.
    /// </summary>
    public static bool SinglePinMove;
    public GameObject BaseBoard;
    public bool PinWinStatus;
    public float CorrespondingPositionX;
    public float CorrespondingPositionZ;
    // Use this for initialization
    void Start () {
        // Update shows BaseBoard for as long as the index stays -1.
        CurrentBoardIndex = -1;
        IsPinValidToClick = false;
    }
    
    // Update is called once per frame
    void Update () {

        if (CurrentBoardIndex == -1)
        {
            BaseBoard.SetActive(true);
        }
        else
        {
            BaseBoard.SetActive(false);
        }

        // Index 57 or above counts as won, and the PinWinStatus check makes this block run only
        // once.
        if (!PinWinStatus&&CurrentBoardIndex>56)
        {
            PinWinStatus = true;
            if (Constants.GamePlay == "GamePlay_MultiPlayer")
            {
                if(MultiplayerGameController.Instance.PlayerUpdatedTurn == 0|| !GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsConnected&& PhotonNetwork.isMasterClient)
                {
                    MultiplayerGameController.Instance.UpdateGameDataOnMasterServer();
                }
            }
        }

        if (IsPinValidToClick)
        {
            if (Constants.GamePlay == "GamePlay_Local")
            {
                GetComponent<BoxCollider>().enabled = true;
            }
            else
            {
                // The collider is enabled for the sender, or in team-up when container 0 has
                // already won and the turn index is 2, unless auto play is on.
                if (PhotonNetwork.player.ID == MultiplayerGameController.Instance.SenderID|| (Constants.IsTeamUpEnabled&& GameBoardSetup.instance.GameObject_PinContainer[0].GetComponent<PinContainerHandller>().IsContaineralreadyWins&& GameBoardSetup.PlayerTurnIndex == 2))
                {
                    if (!MultiplayerGameController.Instance.AutoPlay)
                    {
                        GetComponent<BoxCollider>().enabled = true;
                    }
                    else
                    {
                        GetComponent<BoxCollider>().enabled = false;
                    }
                }
                else
                {
                    GetComponent<BoxCollider>().enabled = false;
                }
            }
            if (!SinglePinMove)
            {
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit;
                if (Physics.Raycast(ray,out hit))
                {
                    // Only the pin actually under the cursor reacts, because the hit must be this
                    // same object.
                    if (Input.GetMouseButton(0) && hit.transform.tag == "Pin" && hit.transform.gameObject == gameObject)
                    {
                        SinglePinMove = true;
                        IsPinValidToClick = false;
                        PinMovement.Instance.SelectedPin = hit.transform.gameObject;
                        PinMovement.Instance.SetSelectedPin();
                    }
                }
            }   
        }
	}
}
