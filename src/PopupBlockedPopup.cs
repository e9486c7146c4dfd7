/*
 * Tells the player that a browser blocked a popup. The preloaded instance is fetched once and
 * cached in a static field. Any open share-waiting popup is closed before the cached popup
 * animates in.
 */
using UnityEngine;

public class PopupBlockedPopup:IngamePopup
{
    public static PopupBlockedPopup popupBlockedPopup;

    public static void ShowPopup(string browserName)
    {
        if (popupBlockedPopup == null)
        {
            popupBlockedPopup = PrefabLibrary.GetPreloadedPopup(typeof(PopupBlockedPopup)) as PopupBlockedPopup;
        }
       Debug.Log("Blocked popup at:" + browserName);   
        if(WaitingForSharePopup.popup!=null) WaitingForSharePopup.popup.Close();
        popupBlockedPopup.StartAnimation();
    }
}
