/*
 * Handles taps on country and profile-picture entries in a list, storing the chosen value on
 * PopupProfile's shared instance and moving a single tick mark to the tapped entry. Each button's
 * child layout carries the data: the country id text is child 0 and its tick is child 3, while the
 * picture address text is child 1 and its tick is child 2.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class Prefabs : MonoBehaviour {

    public void OnSelectCountry(Button btn)
    {
        GameObject _backGround = btn.gameObject;

        //--- Geting text from Button 
        PopupProfile.Instance.SelectedCountryID = _backGround.transform.GetChild(0).GetComponent<Text>().text;

        // Picking the country already saved under "COUNRTY_ID" disables the edit confirm button,
        // so confirming is only possible after a different country is chosen.
        if (PopupProfile.Instance.SelectedCountryID == PlayerPrefs.GetString("COUNRTY_ID"))
        {
            PopupProfile.Instance.EditConfirmButton.interactable = false;

            // The previously ticked entry is hidden before the tapped one becomes the remembered
            // tick, so at most one tick shows at a time; the null check covers the very first
            // selection.
            if (PopupProfile.Instance.SelectedCountryTickMark != null)
                PopupProfile.Instance.SelectedCountryTickMark.SetActive(false);


            PopupProfile.Instance.SelectedCountryTickMark = _backGround.transform.GetChild(3).gameObject;
            PopupProfile.Instance.SelectedCountryTickMark.SetActive(true);
        }
        else
        {
            PopupProfile.Instance.EditConfirmButton.interactable = true;

            if (PopupProfile.Instance.SelectedCountryTickMark != null)
                PopupProfile.Instance.SelectedCountryTickMark.SetActive(false);


            PopupProfile.Instance.SelectedCountryTickMark = _backGround.transform.GetChild(3).gameObject;
            PopupProfile.Instance.SelectedCountryTickMark.SetActive(true);
        }
    }
        
    public void OnSelectProfiolePic(Button btn)
    {
        GameObject _backGround = btn.gameObject;
       
        //--- Geting text from Button 
        PopupProfile.Instance.SelectedProfilePicUrl = _backGround.transform.GetChild(1).GetComponent<Text>().text;
        
        // Unlike the country handler, both branches here leave the confirm button untouched and
        // move the tick the same way.
        if (PopupProfile.Instance.SelectedProfilePicUrl == PlayerPrefs.GetString("PHOTO"))
        {
            if (PopupProfile.Instance.SelectedProfileTickMark != null)
                PopupProfile.Instance.SelectedProfileTickMark.SetActive(false);


            PopupProfile.Instance.SelectedProfileTickMark = _backGround.transform.GetChild(2).gameObject;
            PopupProfile.Instance.SelectedProfileTickMark.SetActive(true);
        }
        else
        {
            if (PopupProfile.Instance.SelectedProfileTickMark != null)
                PopupProfile.Instance.SelectedProfileTickMark.SetActive(false);


            PopupProfile.Instance.SelectedProfileTickMark = _backGround.transform.GetChild(2).gameObject;
            PopupProfile.Instance.SelectedProfileTickMark.SetActive(true);
        }
    }
}
