/*
 * Runs Kakao login and social features on top of the proxy payment service. In the editor, Init
 * makes up a stored random uid, canned user data and eleven test friends, then starts server auth
 * at once. On a device, the native extension drives a callback chain: init, session check, login
 * if needed, then a local-user fetch that ends in OnReceiveUserData, which starts auth and native
 * SDK init. After server auth, OnAuthorized saves auth info and syncs friends and profile. Native
 * errors show a localized popup, and failed login or logout hands The.paymentService back to the
 * wrapped service and destroys this component.
 */
using UnityEngine;
using System.Collections;
using System;
using System.Collections.Generic;
using System.Linq;

public class KakaoPaymentServiceUnity : ProxyPaymentService
{
	/// <summary>
	/// Java class name loaded by CallSdkApiAvocado for every static native call.
	/// </summary>
	private const string SDK_AVOCADO_CLASS = "com.dalderio.avocado.AvocadoAdapter";

	public delegate void OnChangeBlockedMessagesState ();
	/// <summary>
	/// Raised by UpdateMessagesBlockedByKakao after the blocked flag is refreshed; it stays null
	/// with no subscribers, so it is checked before the call.
	/// </summary>
	public static OnChangeBlockedMessagesState onChangeBlockedMessagesState;
	
	/// <summary>
	/// Filled with fixed test entries in the editor and, on device, with the Kakao friend list
	/// inside OnAuthorized; GetInvitableFriends returns this same list, so callers see later
	/// additions.
	/// </summary>
	private List<FriendInfo> invitableFriends = new List<FriendInfo>();

	/// <summary>
	/// Template ids for SendLinkMessage: InviteFriend uses the invite one, and NotifyRequestType
	/// picks one of the other three by gift type.
	/// </summary>
	private const string TemplateInvite = "3346";
	private const string TemplateSendLife = "3349";
	private const string TemplateRequestLife = "3347";
	private const string TemplateRequestKey = "3348";
	
	/// <summary>
	/// Set only on the editor path of Init, to a JSON string built around the current uid.
	/// </summary>
	public static string userData;
	
	/// <summary>
	/// Empty until Init (editor) or OnReceiveUserData (device) fills it; CanPlay, GetClientId,
	/// GetClientIdToDisplay, the auth request and the Avocado init call all read it.
	/// </summary>
	public string uid;
	public bool messagesBlocked;
	private string nickName;
	private string hashedTalkUserId;
	private string profileImageUrl;
	private string countryIso;
	
	public override PartnerKind GetCurrentPartnerKind ()
	{
		return PartnerKind.Kakao;
	}

	public override float GetAuthTimeout ()
	{
		return 9999.0f;
	}

	public override bool CanPlay ()
	{
		// Play is allowed only once a uid exists, so it stays false until login has produced one.
		return !string.IsNullOrEmpty (uid);
	}

	public override AuthRequest GetAuthRequest ()
	{
		// With server auth off, no request is built and null is returned; otherwise the request
		// carries the uid, the tag "KAKAO" and a JSON option with blockRequests false.
		if (global::Auth.IsAuthEnabled ()) {
			return new DeviceAuthRequest (uid, "KAKAO", JSON.JsonEncode (
				new Hashtable () {
					{ "blockRequests", false},
				}));
		} else {
			return null;
		}
	}

	public override bool CanLoginWithKakao ()
	{
		// Returns false here, unlike KakaoAndroidPlayStoreUnauthorized, which returns true.
		return false;
	}

	public override string GetClientId ()
	{
		return uid;
	}
	
	public override string GetClientIdToDisplay ()
	{
		return uid;
	}
	
	public override bool CanLoginWithGoogle ()
	{
		return false;
	}

	public override bool CanLoginWithFacebook ()
	{
		return false;
	}

	public override void Init (string userid)
	{
		base.Init (userid);
		Debug.Log ("Kakao init");
		if (Application.isEditor) {
			// A stored 0 means no test id yet, so a new one is drawn with Random.Range(1,
			// 9999999), whose int upper bound is exclusive, and saved so later editor runs reuse
			// it. For example, a first run draws 4821 and stores it; the next run reads 4821,
			// takes the else branch and also sets nickName to "User 4821".
			int uid_number = Prefs.GetInt(PrefsKind.DebugRandomKakaoUserId);
			if(uid_number == 0){
				uid_number = UnityEngine.Random.Range (1, 9999999);
				Prefs.SetInt(PrefsKind.DebugRandomKakaoUserId ,  uid_number);
				Prefs.Save();
				uid = string.Format ("{0}",uid_number);
			}else{
				uid = string.Format ("{0}",uid_number);
				nickName = "User " + uid;
				profileImageUrl = string.Empty;
				messagesBlocked = false;
				Debug.Log ("Your random user id:" + uid);
			}
			// The uid is placed unquoted, so the JSON user_id is a number.
			userData = "{\"nickname\":\"Tester\",\"message_blocked\":false,\"hashed_talk_user_id\":\"HASHED_TEST_ID\",\"status\":0,\"verified\":true,\"country_iso\":\"LV\",\"user_id\":" + uid + ",\"profile_image_url\":\"\"}";
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 1", uid = "123123123" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 2", uid = "123123124" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 3", uid = "123123125" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 4", uid = "123123126" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 5", uid = "123123127" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 6", uid = "123123128" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 7", uid = "123123129" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 8", uid = "123123130" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 9", uid = "123123131" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 10", uid = "123123132" });
			invitableFriends.Add (new FriendInfo () { name = "Test Friend 11", uid = "123123133" });
			
			// The editor skips the native login chain and goes straight to server auth with the
			// generated uid.
			StartCoroutine (RequestAuthCoroutine (GetAuthRequest ()));
		} else {
			// Native init is asynchronous; onInitComplete and onReceiveTokens are the two entry
			// points into the login chain below.
			KakaoNativeExtension.Instance.Init (The.config.kakaoAppId, The.config.kakaoSecret, onInitComplete, onReceiveTokens);
		}
	}

	void onInitComplete ()
	{
		// onAuthorized then either fetches the user at once or shows the native login.
		KakaoNativeExtension.Instance.Authorized (onAuthorized);
	}

	void onAuthorized (bool authorized)
	{
		if (authorized) {
			onLoginComplete();
			
		} else {
			KakaoNativeExtension.Instance.Login (onLoginComplete, onLoginError);
		}
	}

	void onLoginError(string status, string message)
	{
		// The popup comes first, then the connection-failed callback with the native message, then
		// teardown of this integration; the popup method's result is not used.
		ProcessKakaoErrorIsCritical (status, message);
		IntegrationCallbacks.OnConnectionFailed.Invoke (message);
		AuthorizationFailed ();
	}


	private void onReceiveTokens()
	{
		// A valid cached token lets the chain skip the login prompt.
		if (KakaoNativeExtension.hasValidTokenCache ())
		{
			onLoginComplete();
		}else{
			KakaoNativeExtension.Instance.Login (onLoginComplete, onLoginError);
		}
	}
	
	void onLoginComplete()
	{
		Debug.Log ("Login complete");
		// On success, OnReceiveUserData reads the profile from the KakaoLocalUser singleton; on
		// failure, onLoginError tears the integration down.
		KakaoNativeExtension.Instance.LocalUser(OnReceiveUserData,onLoginError);
	}
	void OnReceiveUserData ()
	{
		nickName = KakaoLocalUser.Instance.nickName;
		hashedTalkUserId = KakaoLocalUser.Instance.hashedTalkUserId;
		// The Kakao user id replaces any earlier uid, and Auth builds its request from this field.
		uid = KakaoLocalUser.Instance.userId;
		profileImageUrl = KakaoLocalUser.Instance.profileImageUrl;
		countryIso = KakaoLocalUser.Instance.countryIso;
		messagesBlocked = KakaoLocalUser.Instance.messageBlocked;
		Debug.Log ("Received user:" + nickName + " uid:" + uid);
		// Auth only starts the server auth coroutine, so AuthorizationSuccess runs without waiting
		// for that request to finish.
		this.Auth (uid);
		AuthorizationSuccess ();
	}

	public override void Logout ()
	{
		// There is no native session in the editor, so logout clears stored auth info and
		// deactivates without calling the native Logout.
		if (Application.isEditor) {
			DeactivateIntegration ();
			SetAuthorizationInfo(string.Empty);
			Integration.Deactivate();
			return;
		}
		
		KakaoResponseHandler.Instance.tokens = null;
		
		DeactivateIntegration ();
		SetAuthorizationInfo(string.Empty);
		Integration.Deactivate ();
		// Native logout is requested after this component was passed to DestroyObject; success is
		// ignored and errors only show a popup.
		KakaoNativeExtension.Instance.Logout (delegate {}, delegate(string status, string message) {
			ProcessKakaoErrorIsCritical(status, message);
		});
	}

	public override void Unregister (Action successAction)
	{

		KakaoNativeExtension.Instance.Unregister (delegate {
			// successAction runs only when the native unregister succeeds; on failure the caller
			// gets no callback, only a popup.
			successAction.Invoke();			
		}, delegate(string status, string message) {
			ProcessKakaoErrorIsCritical(status, message);
		});
	}

	public void OnDestroy ()
	{
	}

	private void UpdateMessagesBlockedByKakao (bool blocked)
	{
		// The flag is read from KakaoLocalUser, which the LocalUser call in ToggleMessagesEnabled
		// refreshes just before this runs.
		messagesBlocked = KakaoLocalUser.Instance.messageBlocked;
		if (onChangeBlockedMessagesState != null) {
			onChangeBlockedMessagesState();
		}
		Debug.Log ("new blocked:" + blocked);
	}

	public bool ProcessKakaoErrorIsCritical(string status, string details)
	{
		// Int32.Parse throws FormatException on a non-numeric status, and that exception leaves
		// this method before any popup.
		int errorStatus = Int32.Parse (status);
		// Known codes map to fixed localization keys, and any other code uses details itself as
		// the key. For example, "-16" shows MESSAGE_BLOCK_USER, while "-99" with details "foo"
		// shows Localization.Get("foo").
		switch (errorStatus) {
		case -1000:
			ConfirmPopup.ShowPopup(Localization.Get("KAServerErrorNotAuthorized"), null);
			break;
		case -400:
			ConfirmPopup.ShowPopup(Localization.Get("KAServerErrorInvalidGrant"), null);
			break;
		case -13:
			ConfirmPopup.ShowPopup(Localization.Get("KAUNREGISTERD_USER"), null);
			break;
		case -10:
			ConfirmPopup.ShowPopup(Localization.Get("KANOT_FOUND"), null);
			break;
		case -32:
			ConfirmPopup.ShowPopup(Localization.Get("EXCEED_INVITE_CHAT2_LIMIT"), null);
			break;
		case -31:
			ConfirmPopup.ShowPopup(Localization.Get("EXCEED_INVITE_CHAT_LIMIT"), null);
			break;
		case -17:
			ConfirmPopup.ShowPopup(Localization.Get("INVITE_MESSAGE_BLOCKED"), null);
			break;
		case -16:
			ConfirmPopup.ShowPopup(Localization.Get("MESSAGE_BLOCK_USER"), null);
			break;
		default:
			ConfirmPopup.ShowPopup(Localization.Get(details), null);
			break;
		}
		Debug.LogError("Error:" + status + " details:" + details);
		// Every path shows a popup, logs an error and returns true.
		return true;
	}

	private void AuthorizationFailed ()
	{
		Debug.Log("Authorization failed with kakao");
		DeactivateIntegration();
	}

	private void DeactivateIntegration ()
	{
		// Restores the paymentService field inherited from the proxy base as the active service,
		// then destroys this component and refreshes the login buttons so they match the switch.
		The.paymentService = paymentService;
		DestroyObject (this);
		IntegrationCallbacks.SyncAllLoginButtons.Invoke ();
	}

	private void AuthorizationSuccess ()
	{
		IntegrationCallbacks.SyncAllLoginButtons.Invoke ();

		// Arguments go positionally to the Java static init: cp id, cp key, uid, bundle id, sender
		// id, app key, so their order must match its signature.
		CallSdkApiAvocado("init", The.config.avocadoCpId, The.config.avocadoCpKey,uid, The.config.bundleID, The.config.gcmSenderId, The.config.toastAppkey);
	}


	protected void SetAuthorizationInfo (string data)
	{
		// Saved at once so the value survives a restart; Logout stores an empty string here.
		Prefs.SetString (PrefsKind.auth_info, data);
		Prefs.Save ();
	}

	public override void OnAuthorized ()
	{
		base.OnAuthorized ();
		// Each null check guards one missing part of loginData; only when the server marks a new
		// account are local saves reset and wealth replaced, before online saves start.
		if(global::Auth.loginData != null && global::Auth.loginData.loginToken != null && global::Auth.loginData.loginToken.newAccount){
			Saves.ResetAccount();
			Wealth.playerWealth = new ServerSynchronizedWealth();
		}
		OnlineSaves.InitSystemCoroutine();
		AuthorizationInfo authorizationInfo = new AuthorizationInfo (uid, "KAKAO");
		SetAuthorizationInfo (authorizationInfo.Serialize ());
		// Asynchronous: on success, each entry of appFriends becomes a SyncFriend in one batched
		// post whose response replaces the Friends list, and every entry of friends is appended to
		// invitableFriends.
		KakaoNativeExtension.Instance.Friends (() => {
			List<AbstractRequest> requests = new List<AbstractRequest>();
			foreach(KakaoFriends.Friend f in KakaoFriends.Instance.appFriends){
				requests.Add(new SyncFriend(f.userid,f.nickname,f.profileImageUrl,string.Empty,null));
			}
			Debug.Log("Will sync " + requests.Count + " friends");
			Server.SendPostRequestArray(SyncFriendsRequest.CreateSyncFriendsRequest(null), requests ,(WWWRequest request) => {
				Debug.Log("Sync my friends done: " + request.www.ResponseText());
				GetFriendsResponse response = WWWRequestEncoder.DecodeResponse<GetFriendsResponse>(request,GetFriendsResponse.Deserialize);
				Friends.UpdateFriends(response.friends);
			},(WWWRequest request) => {
				Debug.Log("SyncFriendsRequest Failed");
			});


			foreach (KakaoFriends.Friend friend in KakaoFriends.Instance.friends) {
				invitableFriends.Add (new FriendInfo () { uid = friend.userid, name = friend.nickname, photo = friend.profileImageUrl});
			}
		},(string status, string message) => {
			ProcessKakaoErrorIsCritical (status, message);
		});


		// Sent at once, not after the friends fetch, using the nickname and image URL stored by
		// OnReceiveUserData or the editor branch of Init.
		Server.SendPostRequest (Friends.CreateSyncMyInfoRequest(nickName,profileImageUrl,string.Empty,0,The.languageSetup.CurrentLanguage.ToString()), (WWWRequest www) => {
			Debug.Log("Sync my info done");
		});
	}

	public static void CallSdkApiAvocado(string apiName, params object[] args)
	{	
		// Joining args to a string logs the array's type name, not its values.
		Debug.Log("Unity3D " + apiName + " calling..." + args);
		
		// A new AndroidJavaClass is made and disposed for each call.
		using (AndroidJavaClass ajClass = new AndroidJavaClass(SDK_AVOCADO_CLASS)) {
			ajClass.CallStatic (apiName, args);
		}
	}

	public override void SyncFriends (string friendsJson)
	{

	}

	void OnQuit (string tmp)
	{
		Application.Quit ();
	}



	public override void Auth (string userID)
	{
		// userID is not used; the request comes from the uid field through GetAuthRequest, and it
		// is null when auth is disabled.
		StartCoroutine (RequestAuthCoroutine (GetAuthRequest ()));
	}

	public override List<FriendInfo> GetInvitableFriends ()
	{
		return invitableFriends;
	}

	public override void InviteFriends (List<FriendInfo> list)
	{
		foreach (FriendInfo info in list) {
			InviteFriend (info.uid);
		}
	}

	public void InviteFriend (string uid)
	{
		// In the editor the invite is recorded at once, with no message sent.
		if (Application.isEditor) {
			OnFriendInvited (uid);
		} else {
			KakaoNativeExtension.Instance.SendLinkMessage (TemplateInvite, uid, string.Empty, string.Empty, new Dictionary<string, string> (), delegate {
				OnFriendInvited (uid);
			}, delegate(string status, string message) {
				ProcessKakaoErrorIsCritical (status, message);
			});
		}
	}

	public override bool IsFriendsSupported ()
	{
		return true;
	}

	public void OnFriendInvited (string uid)
	{
		Debug.Log ("Friend invited:" + uid);
		// Ticks counts 100-nanosecond steps of local time. Inviting the same uid again overwrites
		// its entry, so the count passed on is of distinct uids.
		long timestamp = DateTime.Now.Ticks;
		The.progress.InvitedFriends [uid] = new FriendInvitation (timestamp, uid);
		Saves.SaveProgress ();
		InviteFriendStat.ReportFriendInvited (uid, Friends.GetFriendsCount (), The.progress.InvitedFriends.Count);
		InviteEventButton.SyncAll ();
	}

	public override void CallStreamPublish (ShareObject shareObject, bool automatic)
	{
		// Both the result and any error of the story post are ignored, with no popup.
		KakaoNativeExtension.Instance.PostToKakaoStory (shareObject.message, shareObject.imageUrl, string.Empty, delegate {}, delegate(string status, string message) {});
	}

	public override void NotifyRequestType (List<FriendInfo> friends, GiftType giftType, string data)
	{
		foreach (FriendInfo friend in friends) {
			// One message per friend: LIFE sends the send-life template, GIFT the request-life one
			// and UNLOCK the request-key one; ACCEPT, REJECT, UNLOCK_ACCEPTED and MESSAGE send
			// nothing.
			switch (giftType) {
			case GiftType.LIFE:
				KakaoNativeExtension.Instance.SendLinkMessage (TemplateSendLife, friend.uid, string.Empty, string.Empty, new Dictionary<string, string> (), delegate {
				}, delegate(string status, string message) {
					ProcessKakaoErrorIsCritical (status, message);
				});
				break;
			case GiftType.GIFT:
				KakaoNativeExtension.Instance.SendLinkMessage (TemplateRequestLife, friend.uid, string.Empty, string.Empty, new Dictionary<string, string> (), delegate {
				}, delegate(string status, string message) {
					ProcessKakaoErrorIsCritical (status, message);
				});
				break;
			case GiftType.ACCEPT:
				break;
			case GiftType.REJECT:
				break;
			case GiftType.UNLOCK:
				KakaoNativeExtension.Instance.SendLinkMessage (TemplateRequestKey, friend.uid, string.Empty, string.Empty, new Dictionary<string, string> (), delegate {
				}, delegate(string status, string message) {
					ProcessKakaoErrorIsCritical (status, message);
				});
				break;
			case GiftType.UNLOCK_ACCEPTED:
				break;
			case GiftType.MESSAGE:
				break;
			}
		}

	}
	
	public void OnToastButtonAppear(string imagePath)
	{
		ToastButton.SetUrl (imagePath);
	}

	public void OnToastButtonPressed()
	{
		CallSdkApiAvocado ("toastButtonPressed");
	}
	
	public void OnEventButtonPressed ()
	{
		CallSdkApiAvocado ("eventButtonPressed");
	}

	public static bool MessagesEnabledByKakao ()
	{
		// When the active service is not this type, these static helpers return false or do
		// nothing.
		KakaoPaymentServiceUnity service = The.paymentService as KakaoPaymentServiceUnity;
		if (service != null) {
			return !service.messagesBlocked;
		}
		return false;
	}

	public static bool CanUnblockMessages ()
	{
		KakaoPaymentServiceUnity service = The.paymentService as KakaoPaymentServiceUnity;
		if (service != null) {
			if (service.messagesBlocked) {
				Debug.Log ("Cant unblock because blocked");
				return false;
			} else {
				return true;
			}
		}
		return false;
	}

	public static void ToggleMessagesEnabled ()
	{
		KakaoPaymentServiceUnity service = The.paymentService as KakaoPaymentServiceUnity;
		if (service != null) {
			// After the dialog closes, the local user is fetched again so the blocked flag matches
			// the choice; errors from either step are dropped.
			KakaoNativeExtension.Instance.ShowMessageBlockDialog (delegate {
				KakaoNativeExtension.Instance.LocalUser (delegate {
					service.UpdateMessagesBlockedByKakao (KakaoLocalUser.Instance.messageBlocked);
				}, delegate(string status, string message) {

				});
			}, delegate(string status, string message) {

			});
		}
	}

	public override bool CanShare ()
	{
		return true;
	}

	public void OnToastButtonInfo (string imagePath)
	{
		// Forwards to OnToastButtonAppear; ToastButton.SetUrl does nothing when no ToastButton
		// exists.
		OnToastButtonAppear (imagePath);
	}
	
	public override Language GetDefaultLanguage ()
	{
		return Language.Korean;
	}
}
