// Stand-in for the Kakao SDK's native extension: signs in the local user and friends given by settings.
using System;
using System.Collections.Generic;

/// <summary>
/// Settings are environment variables: KAKAO_USER_ID, KAKAO_NICKNAME, KAKAO_FRIENDS
/// ("id:name[:app],..."; ":app" marks a friend who plays too), KAKAO_FAIL ("Login:-400,Friends:-10":
/// the named calls fail with that status), KAKAO_AUTHORIZED (1 = valid token cache) and
/// KAKAO_MESSAGE_BLOCKED (1/0). Callbacks run at once.
/// </summary>
public class KakaoNativeExtension
{
	private static KakaoNativeExtension instance;
	private static bool authorized;
	private static Dictionary<string, string> failures;

	static KakaoNativeExtension()
	{
		Reset();
	}

	public static KakaoNativeExtension Instance {
		get { return instance; }
	}

	/// <summary>
	/// Reads the settings again: a fresh local user, friends, token cache and failures.
	/// </summary>
	public static void Reset()
	{
		instance = new KakaoNativeExtension();
		KakaoResponseHandler.Instance = new KakaoResponseHandler();
		authorized = Setting("KAKAO_AUTHORIZED", "0") == "1";

		KakaoLocalUser user = new KakaoLocalUser();
		user.userId = Setting("KAKAO_USER_ID", "kakao-user-1");
		user.nickName = Setting("KAKAO_NICKNAME", "Player");
		user.hashedTalkUserId = "hashed-" + user.userId;
		user.profileImageUrl = string.Empty;
		user.countryIso = "KR";
		user.messageBlocked = Setting("KAKAO_MESSAGE_BLOCKED", "0") == "1";
		KakaoLocalUser.Instance = user;

		KakaoFriends friends = new KakaoFriends();
		foreach (string entry in Setting("KAKAO_FRIENDS", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] parts = entry.Trim().Split(':');
			KakaoFriends.Friend friend = new KakaoFriends.Friend();
			friend.userid = parts[0];
			friend.nickname = parts.Length > 1 ? parts[1] : parts[0];
			friend.profileImageUrl = string.Empty;
			friends.friends.Add(friend);
			if (parts.Length > 2 && parts[2] == "app") {
				friends.appFriends.Add(friend);
			}
		}
		KakaoFriends.Instance = friends;

		failures = new Dictionary<string, string>();
		foreach (string entry in Setting("KAKAO_FAIL", "").Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries)) {
			string[] parts = entry.Trim().Split(':');
			failures[parts[0]] = parts.Length > 1 ? parts[1] : "-500";
		}
	}

	private static string Setting(string name, string fallback)
	{
		string value = Environment.GetEnvironmentVariable(name);
		return string.IsNullOrEmpty(value) ? fallback : value;
	}

	public static bool hasValidTokenCache()
	{
		return authorized;
	}

	// Calls err and returns true when the settings make this call fail.
	private static bool Fails(string call, KakaoResponseHandler.ErrorDelegate err)
	{
		string status;
		if (!failures.TryGetValue(call, out status)) {
			return false;
		}
		err(status, call + " failed");
		return true;
	}

	public void Init(string appId, string secret, KakaoResponseHandler.CompleteDelegate onInit, KakaoResponseHandler.CompleteDelegate onTokens)
	{
		// The token callback is kept for token changes, which this stand-in never raises.
		KakaoResponseHandler.Instance.tokens = onTokens;
		onInit();
	}

	public void Authorized(KakaoResponseHandler.AuthorizedDelegate cb)
	{
		cb(authorized);
	}

	public void Login(KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("Login", err)) return;
		authorized = true;
		ok();
	}

	public void LocalUser(KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("LocalUser", err)) return;
		if (!authorized) {
			err("-1000", "Not authorized");
			return;
		}
		ok();
	}

	public void Logout(KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("Logout", err)) return;
		authorized = false;
		ok();
	}

	public void Unregister(KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("Unregister", err)) return;
		authorized = false;
		ok();
	}

	public void Friends(KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("Friends", err)) return;
		ok();
	}

	public void SendLinkMessage(string templateId, string receiverId, string imagePath, string executeUrl, Dictionary<string, string> metaInfo, KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("SendLinkMessage", err)) return;
		List<string> meta = new List<string>();
		if (metaInfo != null) {
			foreach (KeyValuePair<string, string> p in metaInfo) {
				meta.Add(p.Key + "=" + p.Value);
			}
		}
		Console.WriteLine("Kakao SendLinkMessage template=" + templateId + " to=" + receiverId + " meta=" + string.Join(";", meta));
		ok();
	}

	public void PostToKakaoStory(string message, string imagePath, string executeUrl, KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("PostToKakaoStory", err)) return;
		Console.WriteLine("Kakao PostToKakaoStory message=" + message + " image=" + imagePath);
		ok();
	}

	public void ShowMessageBlockDialog(KakaoResponseHandler.CompleteDelegate ok, KakaoResponseHandler.ErrorDelegate err)
	{
		if (Fails("ShowMessageBlockDialog", err)) return;
		KakaoLocalUser.Instance.messageBlocked = !KakaoLocalUser.Instance.messageBlocked;
		ok();
	}
}
