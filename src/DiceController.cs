/*
 * Handles the on-screen die: a mouse press on an object tagged "Dice" goes through CheckToRollDice
 * and OnDiceClick, which picks the value locally or, in multiplayer, only on the client allowed to
 * roll. The value comes from GetDiceNumber, or in multiplayer is sent through
 * RaiseEventSendDiceNo. SetDiceNumber turns the die to that face, and CheckDiceNumberConditions
 * decides between showing effects and passing the turn with AssignNextTurn. The static flags
 * ValidToRoll and IsRolling are shared with other classes. Per-player counters on the current
 * PinContainerHandller keep track of streaks of sixes and of rolls without a six.
 */
using System.Collections;
using UnityEngine;
using System;
using DG.Tweening;

public class DiceController : MonoBehaviour
{
    [Header("Dice Components")]
    public GameObject Dice;
    /// <summary>
    /// Gate for rolling: cleared when a roll starts and set back to true only by the local branch
    /// of AssignNextTurn.
    /// </summary>
    public static bool ValidToRoll;
    public static bool IsRolling;
    public int DiceNumber;
    public GameObject ParticlesOnSix;
    public static DiceController instance;
    public Animator DiceRollAnimation;

    // Use this for initialization
    void Start()
    {
        ValidToRoll = true;
        IsRolling = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Reassigned every frame, so the static points at the most recently updated enabled
        // controller.
        instance = this;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit;

        // GetMouseButton stays true on every frame the button is held, so the ValidToRoll check in
        // CheckToRollDice is what stops one press from rolling many times.
        if (Physics.Raycast(ray, out hit) && Input.GetMouseButton(0))
        {
            if (hit.transform.tag == "Dice")
            {
                if (Constants.GamePlay == "GamePlay_Local")
                {
                    CheckToRollDice();
                }
                else
                {
                    if (!MultiplayerGameController.Instance.PlayerInternetChecker) { CheckToRollDice(); }
                }
            }
        }
    }

    public void CheckToRollDice()
    {
        if (ValidToRoll)
        {
            ValidToRoll = false;
            // Turning the collider off also stops the raycast in Update from hitting this object
            // until something turns it back on.
            this.GetComponent<BoxCollider>().enabled = false;
            if (Constants.GamePlay == "GamePlay_MultiPlayer")
            {
                if (MultiplayerGameController.Instance.AutoPlay && GameBoardSetup.PlayerTurnIndex == 0)
                {
                    MultiplayerGameController.Instance.PlayerAutoPlay.gameObject.SetActive(false);
                }
            }
            OnDiceClick();
        }
    }
      

    public void OnDiceClick()
    {
        if (Constants.GamePlay == "GamePlay_Local")
        {
            StartCoroutine(RollDice());
        }
        else
        {
            // Only the player whose ID matches SenderID rolls, or the master client does it for a
            // turn owner whose container is marked not connected.
            if (PhotonNetwork.player.ID == MultiplayerGameController.Instance.SenderID || (!GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsConnected && PhotonNetwork.isMasterClient))
            { GetDiceNumber(); }
        }
    }

    #region Animations...
    public IEnumerator RollDice()
    {
        ValidToRoll = false;
        IsRolling = true;
        float evaluteimte = 0.7f;

        float t = 0f;
        float deltaTime = 0;
        float realTimeLastFrame = Time.realtimeSinceStartup;

        GameSoundManger.instance.DiceRoll.Play();

        DiceRollAnimation.enabled = true;
        DiceRollAnimation.Play("roll");
        while (t < evaluteimte)
        {
            deltaTime = Time.realtimeSinceStartup - realTimeLastFrame;
            realTimeLastFrame = Time.realtimeSinceStartup;
            t += deltaTime;

            // For the first half of the 0.7 s, measured in real time, the die grows by 0.05 per
            // step, then shrinks for the rest. Frame timing makes the number of steps in each half
            // vary, so the final scale can drift, and SetDiceNumber resets it to 1.
            if (t < evaluteimte / 2)
            {
                Dice.transform.localScale = new Vector3(Dice.transform.localScale.x + 0.05f, Dice.transform.localScale.y + 0.05f, Dice.transform.localScale.z + 0.05f);
                yield return new WaitForSeconds(0.015f);
            }
            else
            {
                Dice.transform.localScale = new Vector3(Dice.transform.localScale.x - 0.05f, Dice.transform.localScale.y - 0.05f, Dice.transform.localScale.z - 0.05f);
                yield return new WaitForSeconds(0.015f);
            }
        }

        // In multiplayer, the value already stored in DiceNumber (for example from the network) is
        // shown instead of rolling a new one.
        if (Constants.GamePlay == "GamePlay_Local")
        { GetDiceNumber(); }
        else
        { SetDiceNumber(DiceNumber); }
    }
    #endregion

    private void GetDiceNumber()
    {
        // Same gate as OnDiceClick, checked again, so only one client generates the number in
        // multiplayer.
        if( Constants.GamePlay == "GamePlay_Local" ||  PhotonNetwork.player.ID == MultiplayerGameController.Instance.SenderID || (!GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().IsConnected && PhotonNetwork.isMasterClient))
        {
            int RolledNumber = UnityEngine.Random.Range(1, 7);

            // When GetStatusOfPinsUnderContainer returns 0, the raw roll is used and the no-six
            // counter is left unchanged.
            if(GameBoardSetup.instance.GetStatusOfPinsUnderContainer() == 0)
            {
                DiceNumber = RolledNumber;
            }
            else
            {
                if (RolledNumber != 6)
                {
                    GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerTurnCount += 1;
                }
                else
                {
                    GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerTurnCount = 0;
                }

                // Forced six after a streak. For example, four non-six rolls bring the count to 4
                // and are kept, but a fifth makes it 5, which is above 4, so the die shows 6 and
                // the count resets.
                if (GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerTurnCount <= 4)
                {
                    DiceNumber = RolledNumber;
                }
                else
                {
                    DiceNumber = 6;
                    GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerTurnCount = 0;
                }
            }

            if (Constants.GamePlay == "GamePlay_MultiPlayer")
            {
                // In multiplayer the number is broadcast rather than applied directly here.
                MultiplayerGameController.Instance.RaiseEventSendDiceNo(DiceNumber);
            }
            else
            { SetDiceNumber(DiceNumber); }
        }     
    }

    /// <summary>
    /// The parameter shadows the DiceNumber field. The switch uses the parameter, but
    /// CheckDiceNumberConditions reads the field.
    /// </summary>
    public void SetDiceNumber(int DiceNumber)
    {       
        IsRolling = false;
        Dice.transform.localPosition = new Vector3(Dice.transform.localPosition.x, 0f, Dice.transform.localPosition.z);
        Dice.transform.localScale = new Vector3(1, 1, 1);        
        DiceRollAnimation.enabled = false;
        // Each face value maps to a fixed rotation of the die model. A value outside 1 to 6 leaves
        // the rotation unchanged.
        switch (DiceNumber)
        {
            case 1:
                Dice.transform.localEulerAngles = new Vector3(0, 0, 90);
                break;
            case 2:
                Dice.transform.localEulerAngles = new Vector3(-90, 0, 0);
                break;
            case 3:
                Dice.transform.localEulerAngles = new Vector3(0, 0, 0);
                break;
            case 4:
                Dice.transform.localEulerAngles = new Vector3(180, 0, 0);
                break;
            case 5:
                Dice.transform.localEulerAngles = new Vector3(90, 0, 0);
                break;
            case 6:
                Dice.transform.localEulerAngles = new Vector3(0, 90, -90);
                // A six also clears the no-six streak counter used by GetDiceNumber.
                GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerTurnCount = 0;
                break;
        }

        CheckDiceNumberConditions();
    }
    public void CheckDiceNumberConditions()
    {
        if ( DiceNumber == 6)
        {
            GameSoundManger.instance.Got6OnDice.Play();

            GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerSixCount += 1;
        }
        else
        {
            GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerSixCount = 0;
        }

        // Three sixes in a row end the turn. For example, rolls 6, 6, 6 raise the count to 1, 2,
        // then 3, and the third one fails this test, so moving is disallowed and the turn passes.
        if (GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerSixCount < 3)
        {           
            GameBoardSetup.instance.Allow = true;
            GameBoardSetup.instance.checkTeamUpPlayerWinOrNot(GameBoardSetup.PlayerTurnIndex);
            // When a pin can move, this method does not call AssignNextTurn and only starts the
            // effect.
            if (IsPinValidToMove())
            {
                StartCoroutine(ParticleDiceAnimation());
            }
            else
            {
                // No pin can move with this roll, so the turn passes right away.
                PinMovement.PinMove = true;
                StartCoroutine(AssignNextTurn());
            }
        }
        else
        {
            PinMovement.PinMove = true;
            GameBoardSetup.instance.Allow = false;
            GameBoardSetup.instance.GameObject_PinContainer[GameBoardSetup.PlayerTurnIndex].GetComponent<PinContainerHandller>().GetPlayerSixCount = 0;
            StartCoroutine(AssignNextTurn());
        }
    }

    public bool IsPinValidToMove()
    {
        if(GameBoardSetup.NumberOfMovablePins > 0)
        { return true; }
        else
        { return false; }
    }

    #region Animations...
    public IEnumerator ParticleDiceAnimation()
    {
        // Reads the value through the static instance. The particles show for one second, and only
        // on a six.
        if (instance.DiceNumber == 6)
        {
            ParticlesOnSix.SetActive(true);
            yield return new WaitForSeconds(1f);
            ParticlesOnSix.SetActive(false);
        }
    }
    #endregion

    public IEnumerator AssignNextTurn()
    {
        //Forlocal
        if ("GamePlay_Local" == Constants.GamePlay)
        {
            // Local play waits half a second, clears the selected-pin state, then re-enables
            // rolling and moves the turn indicator on.
            GameBoardSetup.instance.ValidToBlinkContainer = false;
            yield return new WaitForSeconds(0.5f);
            GameBoardSetup.instance.ResetPreviousTurnBoardColor(GameBoardSetup.PlayerTurnIndex);
            PinHandeller.SinglePinMove = false;
            PinMovement.Instance.SelectedPin = null;
            ValidToRoll = true;
            GameBoardSetup.IsFirstTurn = false;
            GameBoardSetup.instance.TurnIndicator();
        }
        else
        {
            // In team-up mode, the turn index and sender ID are copied from
            // MultiplayerGameController's updated values before the turn is finished.
            if(Constants.IsTeamUpEnabled)
            {
                GameBoardSetup.PlayerTurnIndex = MultiplayerGameController.Instance.PlayerUpdatedTurn;
                MultiplayerGameController.Instance.SenderID = MultiplayerGameController.Instance.PlayerUpdatedSenderId;
            }
            MultiplayerGameController.Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[MultiplayerGameController.Instance.PlayerUpdatedTurn]);

            // A pending leave request replaces the normal end-of-move notification.
            if (MultiplayerGameController.Instance.PlayerWantToLeft == true)
            {
                MultiplayerGameController.Instance.RaiseEventPlayerLeftRoom();
            }
            else
            {
                MultiplayerGameController.Instance.PinMoveDone();
            }
        }


        if (Constants.GamePlay == "GamePlay_MultiPlayer")
        {
            // The auto-play control hidden in CheckToRollDice is shown again when the next turn
            // belongs to player index 0.
            if (MultiplayerGameController.Instance.AutoPlay && MultiplayerGameController.Instance.PlayerUpdatedTurn == 0)
            {
                MultiplayerGameController.Instance.PlayerAutoPlay.gameObject.SetActive(true);
            }
        }
    }

    public IEnumerator GetNextPlayerTurn()
    {
        GameBoardSetup.instance.ValidToBlinkContainer = false;
        MultiplayerGameController.Instance.StopTurnAnnimation(GameBoardSetup.instance.PlayerTimerImage[GameBoardSetup.PlayerTurnIndex]);
        yield return new WaitForSeconds(0.1f);
        GameBoardSetup.instance.ResetPreviousTurnBoardColor(MultiplayerGameController.Instance.PlayerUpdatedTurn);
        GameBoardSetup.IsFirstTurn = false;
        // Only the master client advances the turn indicator, after a further two-second wait.
        if (PhotonNetwork.isMasterClient)
        {
            yield return new WaitForSeconds(2f);
            GameBoardSetup.instance.TurnIndicator();
        }
    }

}
