using System;
using System.Collections;
using UnityEngine;
using Boomlagoon.JSON;

/// <summary>
/// Connects the game with its partner: creates the payment service of the configured partner,
/// keeps the device id and runs the server coroutines on a hidden object.
/// </summary>
public static class Integration
{
	class Runner : MonoBehaviour
	{
	}

	const string DeviceIdKey = "deviceID";

	static Runner runner;

	public static Coroutine StartCoroutine (IEnumerator e)
	{
		if (runner == null) {
			GameObject go = new GameObject ("Integration");
			UnityEngine.Object.DontDestroyOnLoad (go);
			runner = go.AddComponent<Runner> ();
		}
		return runner.StartCoroutine (e);
	}

	/// <summary>
	/// Creates the payment service of the configured partner (The.config.partner: "NOPAY" or
	/// "KAKAO"), gives a first run (no save found) its starting wealth and initialises the service,
	/// which then authorises.
	/// </summary>
	public static void Init ()
	{
		if (The.paymentService != null) {
			return;
		}
		GameObject go = new GameObject ("PaymentService");
		UnityEngine.Object.DontDestroyOnLoad (go);
		PaymentService service;
		if (The.config.partner == "KAKAO") {
			service = AddKakao (go.AddComponent<KakaoAndroidPlayStoreUnauthorized> ());
		} else {
			service = go.AddComponent<NopayPaymentService> ();
		}
		The.paymentService = service;
		Saves.CheckProgress ();
		if (!Saves.existed) {
			service.OnFirstRun ();
			Saves.SaveProgress ();
		}
		service.Init (GlobalSetup.deviceID);
		IntegrationCallbacks.OnPaymentSystemInit.Invoke ();
	}

	/// <summary>
	/// A Kakao sign-in in front of the store, which takes over when the sign-in fails.
	/// </summary>
	public static KakaoPaymentServiceUnity AddKakao (PaymentService store)
	{
		KakaoPaymentServiceUnity kakao = store.gameObject.AddComponent<KakaoPaymentServiceUnity> ();
		kakao.paymentService = store;
		return kakao;
	}

	/// <summary>
	/// Forgets the signed-in player.
	/// </summary>
	public static void Deactivate ()
	{
		Auth.currentAuth = null;
		Auth.loginData = null;
		Auth.authorized = false;
		Friends.friends.Clear ();
		Friends.currentGifts.Clear ();
	}

	/// <summary>
	/// Called once the player is known and before OnAuthorized: the save must be loaded by then.
	/// </summary>
	public static void OnAuthorizationSuccessSaveReady ()
	{
		Saves.CheckProgress ();
	}

	/// <summary>
	/// A device id made once and kept in PlayerPrefs.
	/// </summary>
	public static void SetDeviceID ()
	{
		string id = PlayerPrefs.GetString (DeviceIdKey);
		if (string.IsNullOrEmpty (id)) {
			id = Guid.NewGuid ().ToString ("N");
			PlayerPrefs.SetString (DeviceIdKey, id);
			PlayerPrefs.Save ();
		}
		GlobalSetup.deviceID = id;
	}

	/// <summary>
	/// Sends the code to the server; its bonus is granted and shown, or the error is shown.
	/// </summary>
	public static void ActivateGiftCard (string code)
	{
		Server.SendPostRequest (new ReferralRequest () { code = code }, (WWWRequest r) => {
			BonusResponse bonus = BonusResponse.Deserialize (r.www.ResponseText ());
			RewardHelper.Process (bonus);
			RewardHelper.ShowPopup (bonus, null);
		}, (WWWRequest r) => {
			string message = r.www.error;
			try {
				message = JsonObject.Parse (r.www.ResponseText ()).GetString ("message");
			} catch (Exception) {
			}
			SmallItemPopup.ShowPopup (Icons.Warning, message);
		});
	}
}

/// <summary>
/// Hooks the game sets for events of the partner integration. Each starts as an empty delegate.
/// </summary>
public static class IntegrationCallbacks
{
	public static Action OnProgressReady = delegate {};
	public static Action OnLoadFromBackup = delegate {};
	public static Action OnFriendsReceived = delegate {};
	public static Action OnPaymentSystemInit = delegate {};
	public static Action OnLiveGained = delegate {};
	public static Action SyncAllLoginButtons = delegate {};
	public static Action<string> OnLoginFailed = delegate {};
	public static Action<string> OnConnectionFailed = delegate {};

	/// <summary>
	/// Tells the booster buttons that the count of this booster changed.
	/// </summary>
	public static void UpdateBoosterButton (SpellKind s)
	{
	}
}
