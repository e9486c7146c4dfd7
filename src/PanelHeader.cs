using UnityEngine;

/// <summary>
/// The header row of a popup panel.
/// </summary>
public class PanelHeader : MonoBehaviour
{
}
