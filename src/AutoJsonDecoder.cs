/*
 * Maps a type-hint string to the matching class's static DeserializeJson, turning a parsed JSON
 * object into a typed instance returned as object. The hint strings match the "_t" values that the
 * SerializeJson methods in this document write, such as "CampaignProgress" or "LevelProgress", so
 * the "_t" read from such JSON can serve as the hint. The method keeps no state, and the caller
 * must cast the result to the type it expects. An unrecognized hint logs an error and yields null
 * rather than throwing.
 */
using UnityEngine;
using Boomlagoon.JSON;

public static class AutoJsonDecoder {
	/// <summary>
	/// Matching is exact and case-sensitive, because a C# string switch compares by ordinal
	/// equality. For example, "levelprogress" misses the "LevelProgress" case and falls through to
	/// the error log. A null json is passed straight on, and the four DeserializeJson methods shown
	/// in this document return null for it.
	/// </summary>
	public static object DeserializeJson(JsonObject json, string typeHint) {
		switch (typeHint) {
			case "ServerSynchronizedWealth":
				return ServerSynchronizedWealth.DeserializeJson(json);
			case "WealthEnchant":
				return WealthEnchant.DeserializeJson(json);
			case "BonusHistory":
				return BonusHistory.DeserializeJson(json);
			case "InitPayment":
				return InitPayment.DeserializeJson(json);
			case "AuthorizationInfo":
				return AuthorizationInfo.DeserializeJson(json);
			case "SaveLogInfo":
				return SaveLogInfo.DeserializeJson(json);
			case "GetWealthRequest":
				return GetWealthRequest.DeserializeJson(json);
			case "ReferralRequest":
				return ReferralRequest.DeserializeJson(json);
			case "SyncFriendsRequest":
				return SyncFriendsRequest.DeserializeJson(json);
			case "SyncMyInfoRequest":
				return SyncMyInfoRequest.DeserializeJson(json);
			case "IsFriendsRegisteredRequest":
				return IsFriendsRegisteredRequest.DeserializeJson(json);
			case "IsFriendsOnlineRequest":
				return IsFriendsOnlineRequest.DeserializeJson(json);
			case "LevelDoneRequest":
				return LevelDoneRequest.DeserializeJson(json);
			case "GetFriendInfoRequest":
				return GetFriendInfoRequest.DeserializeJson(json);
			case "GiftRequest":
				return GiftRequest.DeserializeJson(json);
			case "PlayerInfoRequest":
				return PlayerInfoRequest.DeserializeJson(json);
			case "SaveProgressRequest":
				return SaveProgressRequest.DeserializeJson(json);
			case "LoginToken":
				return LoginToken.DeserializeJson(json);
			case "PlayerInfoResponse":
				return PlayerInfoResponse.DeserializeJson(json);
			case "GiftResponse":
				return GiftResponse.DeserializeJson(json);
			case "FriendInfoResponse":
				return FriendInfoResponse.DeserializeJson(json);
			case "SaveProgressState":
				return SaveProgressState.DeserializeJson(json);
			case "TransactionContainer":
				return TransactionContainer.DeserializeJson(json);
			case "BonusResponse":
				return BonusResponse.DeserializeJson(json);
			case "SyncFriend":
				return SyncFriend.DeserializeJson(json);
			case "ReportTransactionsRequest":
				return ReportTransactionsRequest.DeserializeJson(json);
			case "Transaction":
				return Transaction.DeserializeJson(json);
			case "P":
				return P.DeserializeJson(json);
			case "SaveTransaction":
				return SaveTransaction.DeserializeJson(json);
			case "SaveTransactions":
				return SaveTransactions.DeserializeJson(json);
			case "W":
				return W.DeserializeJson(json);
			case "Payment":
				return Payment.DeserializeJson(json);
			case "AuthRequest":
				return AuthRequest.DeserializeJson(json);
			case "AuthRequestWithData":
				return AuthRequestWithData.DeserializeJson(json);
			case "ErrorRequest":
				return ErrorRequest.DeserializeJson(json);
			// Unlike every other case, this hint is not the class name. "Error" selects
			// ErrorException, and the string "ErrorException" would take the unknown-hint path.
			case "Error":
				return ErrorException.DeserializeJson(json);
			case "GetFriendsResponse":
				return GetFriendsResponse.DeserializeJson(json);
			case "FriendInfo":
				return FriendInfo.DeserializeJson(json);
			case "CustomPrice":
				return CustomPrice.DeserializeJson(json);
			case "SpecialEvent":
				return SpecialEvent.DeserializeJson(json);
			case "ChallengeEvent":
				return ChallengeEvent.DeserializeJson(json);
			case "VideoAdEvent":
				return VideoAdEvent.DeserializeJson(json);
			case "LevelsStatus":
				return LevelsStatus.DeserializeJson(json);
			case "CampaignInfo":
				return CampaignInfo.DeserializeJson(json);
			case "BonusHistoryHolder":
				return BonusHistoryHolder.DeserializeJson(json);
			case "Artifact":
				return Artifact.DeserializeJson(json);
			case "Reward":
				return Reward.DeserializeJson(json);
			case "RewardsStatus":
				return RewardsStatus.DeserializeJson(json);
			case "Challenge":
				return Challenge.DeserializeJson(json);
			case "LevelUpdateInfo":
				return LevelUpdateInfo.DeserializeJson(json);
			case "CampaignProgress":
				return CampaignProgress.DeserializeJson(json);
			case "LevelProgress":
				return LevelProgress.DeserializeJson(json);
			case "FriendInvitation":
				return FriendInvitation.DeserializeJson(json);
			case "MailboxItem":
				return MailboxItem.DeserializeJson(json);
			case "BonusItem":
				return BonusItem.DeserializeJson(json);
		}
		// Reached only when no case matched, including a null hint, which matches no case label.
		// Callers then get null and must handle it.
		Debug.LogError("Unknown type hint " + typeHint);
		return null;
	}
}
