/*
 * Holds references for the offline team-up result screen: the winning team's name and the names
 * and photos of winners and losers. Its only behaviour is turning Partical about its local z axis
 * at 100 degrees per second.
 */
using UnityEngine;
using UnityEngine.UI;

public class WinHandeler_TeamUpOffline : MonoBehaviour
{
    public Text WinnerTeamName;
    public Text[] WinnerPlayersName;
    public Text[] LooserPlayersName;
    public Image[] WinnerPlayersPhoto;
    public Image[] LooserPlayersPhoto;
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
