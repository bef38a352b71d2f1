/*
 * Swaps the sprites of two buttons so that the clicked one shows the red sprite and the other
 * shows the green one.
 */
using UnityEngine;
using UnityEngine.UI;

public class ButtonsFreindsSpriteChange : MonoBehaviour {

    public Button FbFreind;
    public Button Buddy;

    public Sprite Green;
    public Sprite red;

    // Use this for initialization
    void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    /// <summary>
    /// Each handler sets both buttons, so the pair stays consistent whatever order the clicks come
    /// in.
    /// </summary>
    public void clickFbBtn()
    {
        FbFreind.GetComponent<Image>().sprite = red;
        Buddy.GetComponent<Image>().sprite = Green;

    }

    public void clickBuddyBtn()
    {

        FbFreind.GetComponent<Image>().sprite = Green;
        Buddy.GetComponent<Image>().sprite = red;

    }
}
