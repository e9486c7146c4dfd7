/// <summary>
/// The level-won result.
/// </summary>
public class WinLevelPopup : IngamePopup
{
}
