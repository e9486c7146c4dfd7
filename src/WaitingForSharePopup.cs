/// <summary>
/// Shown while a share is being posted.
/// </summary>
public class WaitingForSharePopup : IngamePopup
{
    /// <summary>
    /// The open instance, or null.
    /// </summary>
    public static WaitingForSharePopup popup;

    protected override void ManualStart()
    {
        popup = this;
    }

    protected override void BeforeClose()
    {
        popup = null;
    }
}
