using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Base of the partner integrations: sign-in against the lobby server, friends, sharing and
/// purchases. The billing here answers unpaid, so nothing is granted without payment.
/// </summary>
public abstract class PaymentService : MonoBehaviour
{
	protected string userId;

	/// <summary>
	/// Keeps the player id; each service starts its own sign-in from here.
	/// </summary>
	public virtual void Init (string userid)
	{
		userId = userid;
	}

	public virtual void Auth (string userID)
	{
		StartCoroutine (RequestAuthCoroutine (GetAuthRequest ()));
	}

	public virtual AuthRequest GetAuthRequest ()
	{
		return new DeviceAuthRequest (GetClientId (), GetPartnerName (), null);
	}

	/// <summary>
	/// Posts the request to "auth"; the answer becomes Auth.loginData and the player is authorised.
	/// Without a request (server sign-in off) the player is authorised locally.
	/// </summary>
	protected IEnumerator RequestAuthCoroutine (AuthRequest request)
	{
		if (request == null) {
			OnAuthResponse (null);
			yield break;
		}
		yield return StartCoroutine (Server.Post (request, request.Serialize (), OnAuthResponse, (WWWRequest r) => {
			IntegrationCallbacks.OnConnectionFailed.Invoke (r.www.error);
		}));
	}

	void OnAuthResponse (WWWRequest r)
	{
		if (r != null) {
			PlayerInfoResponse info = PlayerInfoResponse.Deserialize (r.www.ResponseText ());
			if (info.bonuses == null) {
				info.bonuses = new List<BonusResponse> ();
			}
			global::Auth.loginData = info;
			Friends.SetGifts (info.gifts);
			if (info.wealth != null && !The.partnerSetup.currentPartnerConfig.localWealth) {
				Wealth.playerWealth = info.wealth;
			}
		}
		global::Auth.SetReady ();
		Integration.OnAuthorizationSuccessSaveReady ();
		OnAuthorized ();
		IntegrationCallbacks.OnProgressReady.Invoke ();
	}

	public virtual void OnAuthorized ()
	{
		global::Auth.authorized = true;
		Debug.Log ("Authorized: " + GetClientId ());
	}

	public virtual string GetClientId ()
	{
		return userId;
	}

	public virtual string GetClientIdToDisplay ()
	{
		return GetClientId ();
	}

	public virtual PartnerKind GetCurrentPartnerKind ()
	{
		return PartnerKind.Nopay;
	}

	public virtual string GetPartnerName ()
	{
		return GetCurrentPartnerKind ().ToString ().ToUpper ();
	}

	public virtual void ParseParams (string userid = "")
	{
	}

	public virtual void OverwriteUserId (string userid)
	{
		userId = userid;
	}

	public virtual bool CanPlay ()
	{
		return true;
	}

	public virtual bool CanLoginWithKakao ()
	{
		return false;
	}

	public virtual bool CanLoginWithGoogle ()
	{
		return false;
	}

	public virtual bool CanLoginWithFacebook ()
	{
		return false;
	}

	public virtual bool CanLoginWithOk ()
	{
		return false;
	}

	public virtual Language GetDefaultLanguage ()
	{
		return Language.English;
	}

	public virtual float GetAuthTimeout ()
	{
		return 30f;
	}

	public virtual void Logout ()
	{
		Integration.Deactivate ();
	}

	public virtual void Unregister (Action successAction)
	{
		Debug.Log ("Unregister is not offered by " + GetPartnerName ());
	}

	public virtual void SyncFriends (string friendsJson)
	{
	}

	public virtual List<FriendInfo> GetInvitableFriends ()
	{
		return new List<FriendInfo> ();
	}

	public virtual void InviteFriends (List<FriendInfo> list)
	{
		Debug.Log ("Inviting friends:" + GetPartnerName ());
	}

	public virtual bool IsFriendsSupported ()
	{
		return false;
	}

	public virtual bool CanShare ()
	{
		return false;
	}

	public virtual void CallStreamPublish (ShareObject shareObject, bool automatic)
	{
		Debug.Log ("Share: " + shareObject);
	}

	/// <summary>
	/// Lets the partner message the friends about a gift or request; nothing by default.
	/// </summary>
	public virtual void NotifyRequestType (List<FriendInfo> friends, GiftType giftType, string data)
	{
	}

	public virtual void OnFirstRun ()
	{
	}

	public virtual PurchaseKind[] ListAvailableForSellRubiesPacks ()
	{
		return new PurchaseKind[] { PurchaseKind.rubies_100, PurchaseKind.rubies_550 };
	}

	public virtual string GetItemPrice (PurchaseKind type)
	{
		return "$" + Payments.GetItemPriceFloat (type).ToString ("0.00");
	}

	/// <summary>
	/// Asks the billing, a stand-in for the store: it answers unpaid and nothing is granted.
	/// </summary>
	public virtual void Purchase (PurchaseKind type)
	{
		Debug.Log ("Purchase " + type + ": not paid");
	}
}

/// <summary>
/// A service in front of another one (paymentService), which takes over the purchases and stays
/// when this one goes.
/// </summary>
public class ProxyPaymentService : PaymentService
{
	public PaymentService paymentService;

	public override PurchaseKind[] ListAvailableForSellRubiesPacks ()
	{
		return paymentService.ListAvailableForSellRubiesPacks ();
	}

	public override string GetItemPrice (PurchaseKind type)
	{
		return paymentService.GetItemPrice (type);
	}

	public override void Purchase (PurchaseKind type)
	{
		paymentService.Purchase (type);
	}

	public override void OnFirstRun ()
	{
		paymentService.OnFirstRun ();
	}
}

/// <summary>
/// A service of its own, without a partner platform behind it.
/// </summary>
public class StandalonePaymentService : PaymentService
{
}

/// <summary>
/// The plain store of the Android build.
/// </summary>
public class AndroidPlayStore : PaymentService
{
}
