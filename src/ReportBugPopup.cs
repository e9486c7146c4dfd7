/*
 * Gives the player a route to support. Since PopupExists returns false, ShowPopup always opens the
 * FAQ page in the browser, with client and device details in the query string, instead of the
 * popup. The remaining members fill, send and copy from the popup's uid label and message box.
 */
using System;
using UnityEngine;

public class ReportBugPopup : IngamePopup
{
    public UILabel myUid;
    public UIInput message;

    public static bool PopupExists()
    {
        return false;
    }

    public static void ShowPopup(Action onClose = null)
    {
        if (PopupExists())
        {
            ReportBugPopup popup = PrefabLibrary.GetPreloadedPopup(typeof(ReportBugPopup)) as ReportBugPopup;
            popup.onClose = onClose;
            popup.StartAnimation();
        }
        else
        {
            // Passes client uid, device, OS, OS release and game version as query parameters,
            // URL-encoded.
            Application.OpenURL(The.config.faqUrl + string.Format("?consultCn={0}&consultUserPinId=&device={1}&osType={2}&osVersion={3}&gameVersion={4}", new object[]
	        {
		        Uri.EscapeDataString(Auth.GetClientUid()),
		        Uri.EscapeDataString(SystemInfo.deviceModel),
		        Uri.EscapeDataString(SystemInfo.operatingSystem),
		        Uri.EscapeDataString(GetSDKLevel()),
		        Uri.EscapeDataString(The.config.FullVersion)
	        }));
        }
    }

    /// <summary>
    /// Reads android.os.Build.VERSION.RELEASE through JNI. That is the user-visible Android version
    /// string, not the numeric SDK level, and it is logged before being returned.
    /// </summary>
    public static string GetSDKLevel()
    {
        IntPtr clsVersion = AndroidJNI.FindClass("android.os.Build$VERSION");
        IntPtr fieldID = AndroidJNI.GetStaticFieldID(clsVersion,"RELEASE","Ljava/lang/String;");
        string release = AndroidJNI.GetStaticStringField(clsVersion, fieldID);
        Debug.Log("RELEASE: " + release);
        return release;
    }

    /// <summary>
    /// Opens a mail link with the bundle id as subject and the display id, client id and game id in
    /// the body.
    /// </summary>
    private static void SendMail()
	{
		string subject = The.config.bundleID;
        Application.OpenURL("mailto:support@games-studio.example" + "?subject=" + subject + "&body=" + "My uid: " + The.paymentService.GetClientIdToDisplay() + " device id:" + The.paymentService.GetClientId() + " game: " + GlobalSetup.gameId);
	}
   
    /// <summary>
    /// Fills the uid label and clears the message each time the popup wakes.
    /// </summary>
    protected override void ManualAwake()
    {
        myUid.text = Payments.GetClientSystemUid();
        message.value = string.Empty;
    }

    /// <summary>
    /// Sends the typed text as a support event, then closes.
    /// </summary>
    public void SendReport()
    { 
		StatisticCollector.SupportEvent(this.message.value, true);

        Close();
    }

    /// <summary>
    /// Copies the same system uid shown in myUid to the clipboard.
    /// </summary>
    public void CopyUid()
    {
        NGUITools.clipboard = Payments.GetClientSystemUid();
    }
}
