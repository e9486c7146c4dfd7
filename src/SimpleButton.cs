using UnityEngine;

/// <summary>
/// Base of the plain buttons that handle their own click.
/// </summary>
public class SimpleButton : MonoBehaviour
{
}
