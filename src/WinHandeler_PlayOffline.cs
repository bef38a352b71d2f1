/*
 * Holds references for the offline win screen. Its only behaviour is turning Partical about its
 * local z axis at 100 degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinHandeler_PlayOffline : MonoBehaviour
{
    public Text[] WinnerPlayersName;
    public Image[] WinnerPlayersPhoto;
    public Button Button_Lobby;
    public Button Button_Share;
    public GameObject Partical;

    void Start()
    {

    }

    void Update()
    {
        Partical.transform.Rotate(Vector3.forward * Time.deltaTime * 100f);
    }
}
