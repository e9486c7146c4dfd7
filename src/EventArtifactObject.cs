/*
 * Fills an item-reward event entry from its config, using the artifact kind's enum name as both
 * the localization key and the sprite name, and showing the amount as "+N".
 */
using UnityEngine;

public class EventArtifactObject : EventObject {

	public UILabel artifactName;
	public UILabel artifactAmount;
	public UISprite artifactIcon;

	protected override RewardType EventRewardType {
		get {
			return RewardType.ITEM;
		}
	}
	
	protected override void SyncDetails(FriendEventConfig friendEventConfig) {
		artifactName.text = Localization.Get(friendEventConfig.artifactKind.ToString());
		artifactAmount.text = "+" + friendEventConfig.rewardAmount.ToString();
		artifactIcon.spriteName = friendEventConfig.artifactKind.ToString();
	}
}
