/*
 * Watches the mouse every frame and, outside Classic mode, swaps this object's material between
 * block and cell looks. Holding the left button while the mouse ray hits an object wearing any of
 * the four block materials shows PopupOpenkill1enter. The OpponentPinBite flag on
 * PinContainerHandller picks the direction of the swap. When it is set, a block material becomes
 * the matching entry of MaterialsCellnormalcolor. When it is clear, a cell material becomes the
 * matching entry of GameBoardSetup.instance.Material_BoardBlockCells.
 */
using UnityEngine;

public class Kill1ToEnterHnadeller : MonoBehaviour
{

    public GameObject PopupOpenkill1enter;
    public PinContainerHandller PinContainerHandller;

    /// <summary>
    /// changecolor reads this as red, yellow, green, blue at indices 0 to 3, so the first four
    /// slots must be filled.
    /// </summary>
    public Material[] MaterialsCellnormalcolor;

    // Update is called once per frame
    void Update()
    {
        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // The ray can hit any collider in the scene, not only this object, so the popup check
        // tests the material of whatever was hit.
        if (Physics.Raycast(ray, out hit))
        {
            // GetMouseButton stays true on every frame the button is held, so the popup is set
            // active again on each of those frames.
            if (Input.GetMouseButton(0))
            {
                

                // Unity names the per-renderer copy returned by material with an " (Instance)"
                // suffix, so the names are compared with that suffix.
                if (hit.transform.gameObject.GetComponent<MeshRenderer>().material.name == "Red_Block (Instance)" ||
                    hit.transform.gameObject.GetComponent<MeshRenderer>().material.name == "Yellow_Block (Instance)" ||
                     hit.transform.gameObject.GetComponent<MeshRenderer>().material.name == "Green_Block (Instance)" ||
                      hit.transform.gameObject.GetComponent<MeshRenderer>().material.name == "Blue_Block (Instance)")
                {
                    PopupOpenkill1enter.SetActive(true);

                }
            }
        }


        // This runs every frame, so the swap applies as soon as the flag and the current material
        // match a branch.
        if (Constants.GameMode != "Classic")
        {
            if (PinContainerHandller.OpponentPinBite)
            {

                if (gameObject.GetComponent<MeshRenderer>().material.name == "Red_Block (Instance)" ||
                    gameObject.GetComponent<MeshRenderer>().material.name == "Yellow_Block (Instance)" ||
                     gameObject.GetComponent<MeshRenderer>().material.name == "Green_Block (Instance)" ||
                      gameObject.GetComponent<MeshRenderer>().material.name == "Blue_Block (Instance)")
                {
                    changecolor(gameObject.GetComponent<MeshRenderer>().material.name);


                }
            }
            else
            {
                if (gameObject.GetComponent<MeshRenderer>().material.name == "RedCell (Instance)" ||
                    gameObject.GetComponent<MeshRenderer>().material.name == "YellowCell (Instance)" ||
                     gameObject.GetComponent<MeshRenderer>().material.name == "GreenCell (Instance)" ||
                      gameObject.GetComponent<MeshRenderer>().material.name == "BlueCell (Instance)")
                {
                    changecolortoblock(gameObject.GetComponent<MeshRenderer>().material.name);


                }
            }
        }
    }

    public void changecolor(string currentcolor)
    {
        // For example, "Green_Block (Instance)" picks index 2. A name with no case leaves the
        // material unchanged.
        switch (currentcolor)
        {

            case "Red_Block (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = MaterialsCellnormalcolor[0];
                break;

            case "Yellow_Block (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = MaterialsCellnormalcolor[1];
                break;
            case "Green_Block (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = MaterialsCellnormalcolor[2];
                break;
            case "Blue_Block (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = MaterialsCellnormalcolor[3];
                break;
        }
    }

    public void changecolortoblock(string currentcolor)
    {
        // The same red, yellow, green, blue order is used for the board's block materials, and an
        // unmatched name does nothing.
        switch (currentcolor)
        {

            case "RedCell (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = GameBoardSetup.instance.Material_BoardBlockCells[0];
                break;

            case "YellowCell (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = GameBoardSetup.instance.Material_BoardBlockCells[1];
                break;
            case "GreenCell (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = GameBoardSetup.instance.Material_BoardBlockCells[2];
                break;
            case "BlueCell (Instance)":

                gameObject.GetComponent<MeshRenderer>().material = GameBoardSetup.instance.Material_BoardBlockCells[3];
                break;
        }
    }
}
