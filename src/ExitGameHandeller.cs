using UnityEngine;

/// <summary>
/// Which game-mode panel the rules popup opens on: 0, 1 or 2 (PopupRules).
/// </summary>
public class ExitGameHandeller : MonoBehaviour
{
    public static int GameModePanelToOpen;
}
