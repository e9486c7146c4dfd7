using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's sign-in state: who is signed in and what the server answered at login.
/// </summary>
public static class Auth
{
	public static AuthorizationInfo currentAuth;

	public static PlayerInfoResponse loginData;

	/// <summary>
	/// True once the payment service has finished its authorization.
	/// </summary>
	public static bool authorized;

	/// <summary>
	/// Server sign-in is used when a lobby server address is configured.
	/// </summary>
	public static bool IsAuthEnabled ()
	{
		return The.setup != null && !string.IsNullOrEmpty (The.setup.LobbyServerAddress);
	}

	/// <summary>
	/// True when the payment service offers some login.
	/// </summary>
	public static bool CanLogin ()
	{
		PaymentService s = The.paymentService;
		return s != null && (s.CanLoginWithKakao () || s.CanLoginWithGoogle () || s.CanLoginWithFacebook () || s.CanLoginWithOk ());
	}

	public static bool CanGiftsBeSentNow ()
	{
		return authorized && Friends.IsFriendsSupported () && Friends.GetFriendsCount () > 0;
	}

	/// <summary>
	/// The payment service's client id, or the device id while there is none.
	/// </summary>
	public static string GetClientUid ()
	{
		if (The.paymentService != null && !string.IsNullOrEmpty (The.paymentService.GetClientId ())) {
			return The.paymentService.GetClientId ();
		}
		return GlobalSetup.deviceID;
	}

	public static void SetReady ()
	{
		string network = The.paymentService != null ? The.paymentService.GetPartnerName () : string.Empty;
		currentAuth = new AuthorizationInfo (GetClientUid (), network);
		// Signed in without the server: nothing waits for the player.
		if (loginData == null) {
			loginData = new PlayerInfoResponse () { bonuses = new List<BonusResponse> (), gifts = new List<GiftResponse> () };
		}
		Debug.Log ("Auth ready: " + GetClientUid ());
	}
}
