/*
 * Turns a click on one of four colour buttons into a colour assignment for all four player slots,
 * starting from the slot in SelectedPlayerIndex. Start wires each button to ButtonColorClick with
 * a fixed colour. That method builds the slot-to-colour list, passes it to
 * Utility.SetPlayerSeletedColorList and then asks PopupVariationPlayOffline.instance to refresh.
 * The static instance is assigned in Update, so it stays null until this component's first frame
 * has run.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MenuColorSetup : MonoBehaviour
{
  public Button ButtonRedColor;

  public Button ButtonYellowColor;

  public Button ButtonGreenColor;

  public Button ButtonBlueColor;

  public int SelectedPlayerIndex;

  public static MenuColorSetup instance;

  void Start()
  {
    ButtonRedColor.onClick.AddListener(() =>
    {
      ButtonColorClick(Utility.ColorIndex.Red);
    });
    ButtonYellowColor.onClick.AddListener(() =>
    {
      ButtonColorClick(Utility.ColorIndex.Yellow);
    });
    ButtonGreenColor.onClick.AddListener(() =>
    {
      ButtonColorClick(Utility.ColorIndex.Green);
    });
    ButtonBlueColor.onClick.AddListener(() =>
    {
      ButtonColorClick(Utility.ColorIndex.Blue);
    });
  }

  private void Update()
  {
    instance = this;
  }

  private void ButtonColorClick(Utility.ColorIndex ButtonClickedColor)
  {
    SelectedPlayerIndex = this.gameObject.GetComponent<MenuColorSetup>().SelectedPlayerIndex;
    Utility.SetPlayerSeletedColorList(GetPlayerColorList(SelectedPlayerIndex, ButtonClickedColor));
    PopupVariationPlayOffline.instance.PlayerColorSetup();
  }

  public List<KeyValuePair<int, int>> GetPlayerColorList(int SelectedPlayerIndexValue, Utility.ColorIndex SelectedColorIndex)
  {
    List<KeyValuePair<int, int>> ColorNamesList = new List<KeyValuePair<int, int>>();
    Debug.Log("SelectedPlayerIndexValue:::::::::::::::::::::::" + SelectedPlayerIndexValue);
    Debug.Log("SelectedColorIndex:::::::::::::::::::::::" + SelectedColorIndex);
    int SelectedColorIndexValue = (int)SelectedColorIndex;
    Debug.Log("SelectedColorIndexValue:::::::::::::::::::::::" + SelectedColorIndexValue);
    // Emits exactly four pairs, stepping slot and colour together and wrapping each from 3 to 0,
    // so for inputs in 0 to 3 every slot gets a different colour. For example, slot 2 with colour
    // value 1 gives (2,1), (3,2), (0,3), (1,0). A start value above 3 appears once and then wraps
    // to 0.
    for (int i = 0; i < 4; i++)
    {
      ColorNamesList.Add(new KeyValuePair<int, int>(SelectedPlayerIndexValue, SelectedColorIndexValue));
      if (SelectedPlayerIndexValue < 3)
      {
        SelectedPlayerIndexValue = SelectedPlayerIndexValue + 1;
      }
      else
      {
        SelectedPlayerIndexValue = 0;
      }
      if (SelectedColorIndexValue < 3)
      {
        SelectedColorIndexValue = SelectedColorIndexValue + 1;
      }
      else
      {
        SelectedColorIndexValue = 0;
      }
    }
    return ColorNamesList;
  }
}
