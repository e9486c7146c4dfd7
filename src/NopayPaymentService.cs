/*
 * A payment service with no store and no server auth: Init calls Auth, which waits 0.1 s in a
 * coroutine, marks auth ready, runs the success hooks and OnAuthorized, then signals that progress
 * is ready. Purchases, friend sync and user-id overrides do nothing; the first run grants 5 lives
 * and 20 rubies, and each authorization grants a premium account.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;

public class NopayPaymentService : StandalonePaymentService
{
	void OnApplicationQuit ()
	{
	}

	public override AuthRequest GetAuthRequest ()
	{
		return null;
	}

	public override void Auth (string userID)
	{
		StartCoroutine (FakeAuth ());
	}

	IEnumerator FakeAuth ()
	{
		yield return new WaitForSeconds (0.1f);

		global::Auth.SetReady ();
		Integration.OnAuthorizationSuccessSaveReady ();

		OnAuthorized ();
		IntegrationCallbacks.OnProgressReady.Invoke ();
	}

	public override void InviteFriends (List<FriendInfo> friendList)
	{
		Debug.Log ("Inviting friends:" + GetPartnerName ());
	}

	public override void ParseParams (string userid = "")
	{

	}

	public override string GetPartnerName ()
	{
		return "NOPAY";
	}

	public override void OverwriteUserId (string userid)
	{
	}

	public override void Init (string userid)
	{
		base.Init (userid);
		
		Auth (userid);
	}

	public override void Purchase (PurchaseKind type)
	{

	}

	public override void OnFirstRun ()
	{
		Wealth.Set(WealthType.LIVES, 5);
		Wealth.Set(WealthType.RUBIES, 20);
	}

	public override void SyncFriends (string syncData)
	{
	}

	public override string GetClientId ()
	{
		return GlobalSetup.deviceID;
	}

	public override void OnAuthorized ()
	{
		base.OnAuthorized ();

		Wealth.GiveEnchant (WealthType.PREMIUM_ACCOUNT);
	}

	public override Language GetDefaultLanguage ()
	{
		return Language.English;
	}

	public override string GetItemPrice (PurchaseKind type)
	{
		// The float price plus " [ruby]" fills the template, for example 3 gives "3 [ruby]".
		return string.Format (Localization.Get ("no_item_name_template"), (Payments.GetItemPriceFloat (type) + " [ruby]"));
	}

}
