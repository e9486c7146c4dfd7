/// <summary>
/// The in-level pause menu; the game is paused while it is open.
/// </summary>
public class LevelPausePopup : IngamePopup
{
    public static void CloseInstance()
    {
        IngamePopup open = popups.Find(p => p is LevelPausePopup);
        if (open != null)
        {
            open.Close();
        }
    }

    protected override void ManualStart()
    {
        GlobalLogic.Pause();
    }

    protected override void BeforeClose()
    {
        GlobalLogic.Unpause();
    }
}
