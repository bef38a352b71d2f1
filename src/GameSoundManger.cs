using System;
using UnityEngine;

/// <summary>
/// The game's sounds, and the challenge popup that a push opens.
/// </summary>
public class GameSoundManger : MonoBehaviour
{
    public static GameSoundManger instance;

    public AudioSource DiceRoll;
    public AudioSource Got6OnDice;
    public AudioSource WinnerScreen;

    void Awake()
    {
        instance = this;
    }

    public void PushNotification_PopupShow(ModelJson.ChallengeFreindNotificationResponseData Recorde)
    {
        throw new NotImplementedException("shared/GUIDE.md job 17 (push notifications)");
    }
}
