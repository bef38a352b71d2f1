/*
 * Lets a store plan button open the profile popup's option chooser and record this plan's StoreKey
 * there.
 */
using UnityEngine;
using UnityEngine.UI;

public class PucahaseGoldPlan : MonoBehaviour
{
    public string StoreKey;
    public Button Button;
    // Use this for initialization
    void Start()
    {
        Button.onClick.AddListener(delegate
        {
            PopupProfile.Instance.SelectOptionPopup.SetActive(true);
            PopupProfile.Instance.StoreKey = StoreKey;
        });
    }
}
