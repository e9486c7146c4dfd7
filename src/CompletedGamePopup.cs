/// <summary>
/// Shows the completed-game popup when its prefab exists, and otherwise a ConfirmPopup with the
/// localized header and description separated by a blank line.
/// </summary>
public class CompletedGamePopup : IngamePopup {

    public static bool PopupExists() {
        return PrefabLibrary.PopupExists(typeof(CompletedGamePopup));
    }

    public static void ShowPopup() {
        if (PopupExists()) {
            var popup = (CompletedGamePopup)PrefabLibrary.GetPreloadedPopup(typeof(CompletedGamePopup));
            popup.StartAnimation();
        } else {
            ConfirmPopup.ShowPopup(Localization.Get("GameCompletedHeader") + "\n\n" + Localization.Get("GameCompletedDescr"));
        }
    }

}
