using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class WinPrizePopup : MonoBehaviour {

    public GameObject ButtonWinPrize;
    public GameObject ButtonWinPrizePopup;
    public int ButtonCount;
	// Use this for initialization
	void Start () {
        if (Constants.GamePlay == "GamePlay_MultiPlayer")
        {
            ButtonWinPrize.SetActive(true);
            WinPopup();
        }

    }

    /// <summary>
    /// Auto-closes after 2 seconds and resets the count, so the next click opens the popup again.
    /// </summary>
    public IEnumerator HideInfoPanel()
    {
        yield return new WaitForSeconds(2f);
        ButtonWinPrizePopup.SetActive(false);
        ButtonCount = 0; //Making this 0 at End so that user can click again to open this Popup

    }


    /// <summary>
    /// Toggles the popup: count 0 opens it and schedules the hide, count 1 closes it and drops
    /// the pending hide.
    /// </summary>
    public void WinPopup()
    {
        if (ButtonCount == 0)
        {
            ButtonWinPrizePopup.SetActive(true);
            StartCoroutine(HideInfoPanel());
            ButtonCount = 1;
        }
        else
        {
            StopAllCoroutines();
            ButtonWinPrizePopup.SetActive(false);
            ButtonCount = 0;
        }
    }
	
}
