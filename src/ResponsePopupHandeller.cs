using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds the message text and OK button. No behaviour is wired here.
/// </summary>
public class ResponsePopupHandeller : MonoBehaviour {

    public Text TextMsg;
    public Button ok;
    // Use this for initialization
    void Start()
    {
    }

    // Update is called once per frame
    void Update()
    {

    }
}
