using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

/// <summary>
/// The Escape key opens the exit popup.
/// </summary>
public class ExitPopupTeamUp : MonoBehaviour
{
    public GameObject popup;

    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // GetKey is true on every frame the key is held, so SetActive(true) is called over and
        // over; this has no further effect.
        if (Input.GetKey (KeyCode.Escape))
        {
            ExitGame();
        }
    }

    public void ExitGame()
    {
        popup.SetActive(true);
    }
}
