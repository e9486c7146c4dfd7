/*
 * Turns each stat in a game update into one native analytics call through
 * KakaoPaymentServiceUnity.CallSdkApiAvocado, picking the API name by the stat's type. Every call
 * sends the client uid first, then stat fields packed into slash-separated strings. Stats of other
 * types are skipped, and Init and Shutdown do nothing.
 */
using UnityEngine;

class KakaoStatisticReporter : AbstractStatisticReporter
{
	public override void Write (GameUpdate gameUpdate)
	{
		// Types are tested in order, so a stat matching more than one type takes only the first
		// matching branch.
		foreach(GameStat stat in gameUpdate.stats){
			if( stat is LevelStat){
				LevelStat levelStat = (LevelStat)stat;
				// A win sends level index, score and stars; a failure only index and score. The
				// format {1:+0;-0;0} signs the delta: start 10 and delta 5 give "10/+5/15", delta
				// -3 gives "10/-3/7", and zero gives "10/0/10".
				if(levelStat.win)
					KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_win",Auth.GetClientUid() , string.Format("{0}/{1}/{2}",levelStat.indexTotal, levelStat.score, levelStat.stars) , string.Format("{0}/{1:+0;-0;0}/{2}",levelStat.startingRubies, levelStat.deltaRubies, levelStat.finalRubies));
				else
					KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_failed",Auth.GetClientUid() , string.Format("{0}/{1}",levelStat.indexTotal, levelStat.score) , string.Format("{0}/{1:+0;-0;0}/{2}",levelStat.startingRubies, levelStat.deltaRubies, levelStat.finalRubies));
			}else if( stat is UnregisterStat){
				UnregisterStat unregisterStat = (UnregisterStat)stat;
				// The delta is fixed at 0, so the text reads gold/0/gold.
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_unregister",Auth.GetClientUid() ,unregisterStat.maxLevel.ToString() ,  string.Format("{0}/{1:+0;-0;0}/{2}",unregisterStat.goldAmount, 0,unregisterStat.goldAmount));
			}else if( stat is PurchaseItemStat){
				PurchaseItemStat purchaseItemStat = (PurchaseItemStat)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_item_purchase",Auth.GetClientUid() , purchaseItemStat.item,purchaseItemStat.level.ToString() ,  string.Format("{0}/{1}/{2}",purchaseItemStat.item,purchaseItemStat.deltaAmount,purchaseItemStat.finalAmount),string.Format("{0}/{1:+0;-0;0}/{2}",purchaseItemStat.startRubies, purchaseItemStat.deltaRubies, purchaseItemStat.finalRubies));
			}else if( stat is PurchaseEventStat){
				PurchaseEventStat purchase = (PurchaseEventStat)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_payment",Auth.GetClientUid() ,purchase.productId,purchase.orderId,purchase.localizedPrice,purchase.maxLevelIndex.ToString(),string.Format("{0}/{1:+0;-0;0}/{2}",purchase.startAmount, purchase.deltaAmount, purchase.finalAmount));
			}else if( stat is ActivateBooster){
				ActivateBooster activateBooster = (ActivateBooster)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_item_use",Auth.GetClientUid() ,activateBooster.indexTotal.ToString(),string.Format("{0}/{1}/{2}",activateBooster.boosterName,activateBooster.usedAmount,activateBooster.finalAmount),string.Format("{0}/{1:+0;-0;0}/{2}",activateBooster.startingRubies, activateBooster.deltaRubies, activateBooster.finalRubies));
			}else if( stat is GameInit){
				GameInit gameinit = (GameInit)stat;
				// When no level is unlocked, the level is sent as "0".
				CampaignLevelIndex maxLevel =ProgressLogic.GetMaxUnlockedLevelAndCampaign();
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_login",Auth.GetClientUid() ,The.config.Version,maxLevel != null ?maxLevel.GetTotalIndex().ToString(): "0",gameinit.diamonds.ToString());
			}else if( stat is StartLevelStat){
				StartLevelStat slstat = (StartLevelStat)stat;
				// The lives text starts with the enum name, for example "LIVES/-1/4".
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_level_start",Auth.GetClientUid() ,slstat.level.ToString(),slstat.maxLevel.ToString(),string.Format("{0}/{1:+0;-0;0}/{2}",WealthType.LIVES.ToString(),slstat.livesDelta,slstat.livesCount)  ,string.Format("{0}/{1:+0;-0;0}/{2}",slstat.goldStart, slstat.goldDelta, slstat.goldFinal));
			}else if( stat is InviteFriendStat){
				InviteFriendStat ifs = (InviteFriendStat)stat;
				KakaoPaymentServiceUnity.CallSdkApiAvocado("log_player_invited",Auth.GetClientUid() , string.Format("{0}/{1}/{2}",ifs.friendUid, ifs.friendCount, ifs.totalInvitedCount),ifs.maxLevel.ToString());
			}

		}
	}
	public override void Init ()
	{

	}
	public override void Shutdown ()
	{

	}
}
