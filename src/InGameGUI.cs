using UnityEngine;

/// <summary>
/// In-game controls. control_modes is the steering mode that the main menu loads.
/// </summary>
public class InGameGUI : MonoBehaviour
{
    public static int control_modes;
}
