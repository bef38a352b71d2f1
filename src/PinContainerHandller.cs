using UnityEngine;

/// <summary>
/// Per-player home: holds the path squares and tokens, plus turn, six and win state for that
/// player.
/// </summary>
public class PinContainerHandller : MonoBehaviour {

    public GameObject[] PinPath;
    public GameObject[] Pins;
    public int GetPlayerTurnCount;
    public bool OpponentPinBite;
	public int ContanerIndex;
	public bool IsContaineralreadyWins;
	public int GetPlayerSixCount;
	public bool IsConnected;

    // Use this for initialization
    void Start () {
		// Starts connected; the token script reads this flag to let the master client report for a
		// player who has dropped.
		IsConnected = true;
    }
    
    // Update is called once per frame
    void Update () {
		        
    }
}
