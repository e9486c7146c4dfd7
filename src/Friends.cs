using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The player's friends (those who play), the gifts waiting at login and the gift requests sent
/// through the server.
/// </summary>
public static class Friends
{
	public static List<FriendInfo> friends = new List<FriendInfo> ();

	public static List<GiftResponse> currentGifts = new List<GiftResponse> ();

	static FriendInfo myInfo;

	/// <summary>
	/// The type of each gift known to this player, so an accepted request can say what it was
	/// after it has left the mailbox.
	/// </summary>
	static Dictionary<string, GiftType> giftTypes = new Dictionary<string, GiftType> ();

	public static List<FriendInfo> GetFriends ()
	{
		return friends;
	}

	public static int GetFriendsCount ()
	{
		return friends.Count;
	}

	public static void UpdateFriends (List<FriendInfo> list)
	{
		friends = list ?? new List<FriendInfo> ();
		Debug.Log ("Friends: " + friends.Count);
		IntegrationCallbacks.OnFriendsReceived.Invoke ();
	}

	public static bool IsFriendsSupported ()
	{
		return The.paymentService != null && The.paymentService.IsFriendsSupported ();
	}

	public static List<FriendInfo> GetInvitableFriends ()
	{
		return The.paymentService != null ? The.paymentService.GetInvitableFriends () : new List<FriendInfo> ();
	}

	public static void InviteFriendsFromList (List<FriendInfo> list)
	{
		The.paymentService.InviteFriends (list);
	}

	/// <summary>
	/// Invites everyone the social network offers.
	/// </summary>
	public static void InviteFriendsSocialNetwork ()
	{
		The.paymentService.InviteFriends (GetInvitableFriends ());
	}

	public static bool FriendExists (string uid)
	{
		return GetFriendInfo (uid) != null;
	}

	public static FriendInfo GetFriendInfo (string uid)
	{
		return friends.Find (f => f.uid == uid);
	}

	public static FriendInfo GetMyInfo ()
	{
		return myInfo;
	}

	/// <summary>
	/// Keeps the player's own name and photo and builds the request that tells the server.
	/// </summary>
	public static AbstractRequest CreateSyncMyInfoRequest (string nickname, string photoUrl, string country, int level, string language)
	{
		myInfo = new FriendInfo () { uid = Auth.GetClientUid (), name = nickname, photo = photoUrl };
		return new SyncMyInfoRequest () { nickname = nickname, photoUrl = photoUrl, country = country, level = level, language = language };
	}

	/// <summary>
	/// The gifts waiting at login.
	/// </summary>
	public static void SetGifts (List<GiftResponse> gifts)
	{
		currentGifts = gifts ?? new List<GiftResponse> ();
		foreach (MailboxItem item in MailBox.GetItems ()) {
			giftTypes [item.id] = item.type;
		}
		foreach (GiftResponse gift in currentGifts) {
			giftTypes [gift.id] = gift.type;
		}
	}

	public static int GiftCount ()
	{
		return currentGifts.Count;
	}

	public static GiftResponse GetFirstGift ()
	{
		return currentGifts [0];
	}

	public static void RemoveFirstGift ()
	{
		currentGifts.RemoveAt (0);
	}

	/// <summary>
	/// Sends a gift (or a request for one) to each friend, who is not asked for that type again this
	/// session; the partner may also message them.
	/// </summary>
	public static void GiveGiftRequest (List<FriendInfo> list, GiftType type)
	{
		SendGiftRequest ("give", list, type, null);
		foreach (FriendInfo f in list) {
			if (f != null) {
				f.requested.Add (type);
			}
		}
		if (The.paymentService != null) {
			The.paymentService.NotifyRequestType (list, type, null);
		}
	}

	public static void AcceptGiftRequest (List<FriendInfo> list, string giftId)
	{
		GiftType type;
		giftTypes.TryGetValue (giftId, out type);
		SendGiftRequest ("accept", list, type, giftId);
	}

	public static void RejectGiftRequest (List<FriendInfo> list, string giftId)
	{
		GiftType type;
		giftTypes.TryGetValue (giftId, out type);
		SendGiftRequest ("reject", list, type, giftId);
	}

	/// <summary>
	/// Posts to "gift/" + action; accept and reject carry the type of the gift they answer.
	/// </summary>
	static void SendGiftRequest (string action, List<FriendInfo> list, GiftType type, string giftId)
	{
		List<string> uids = new List<string> ();
		foreach (FriendInfo f in list) {
			if (f != null) {
				uids.Add (f.uid);
			}
		}
		GiftRequest request = new GiftRequest (action, uids, type, giftId, null);
		Server.SendPostRequest (request, (WWWRequest r) => {
			Debug.Log ("Gift " + action + " done for " + uids.Count + " friends");
		});
	}
}

/// <summary>
/// Made-up friends for trying the friend screens without a social network.
/// </summary>
public static class FriendsTest
{
	public static List<FriendInfo> GetRandomFriendInfos ()
	{
		List<FriendInfo> list = new List<FriendInfo> ();
		for (int i = 1; i <= 5; i++) {
			list.Add (new FriendInfo () { uid = "test" + Random.Range (100000, 999999), name = "Friend " + i, online = i % 2 == 0 });
		}
		return list;
	}
}
