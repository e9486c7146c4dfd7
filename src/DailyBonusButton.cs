/*
 * Fills in one day's slot of the daily bonus chain: the reward name, the amount and the icon
 * sprite come from the chained bonus for `day`. In edit mode it first looks up any unset UI
 * references among child objects by name and localizes the day number. The three public setters
 * switch the child TextureStates between its Normal, Active and Passive looks.
 */
using UnityEngine;


[ExecuteInEditMode]
public class DailyBonusButton : MonoBehaviour {

	public UILabel label, labelCount,dayNumberLabel;
	public UISprite icon;
	public TextureStates texture;
	public int day;

	void Awake() {
		Check();
	}

	void Check() {
		// These lookups run only outside play mode, so in play the fields must already hold
		// serialized references; only labelCount and icon may be absent.
		if (!Application.isPlaying) {

			if (texture == null) {
				texture = this.transform.GetComponentInChildren<TextureStates>();
			}
			if (label == null) {
				label = texture.transform.FindChild("InfoLabel").GetComponent<UILabel>();
			}
			if (labelCount == null) {
				var t = texture.transform.FindChild("InfoLabelCount");
				if (t != null) {
					labelCount = t.GetComponent<UILabel>();
				}
			}
			if (dayNumberLabel == null) {
				dayNumberLabel = texture.transform.FindChild("Label").GetComponent<UILabel>();
			}
			// `day` is zero-based: day 0 builds the localization key "Daily1day".
			UIUtils.Localize(dayNumberLabel, "Daily" + (day+1)  +"day");

			if (icon == null) {				
				var t = this.transform.FindChild("Icon");
				if (t != null) {
					icon = t.GetComponent<UISprite>();
				}
			}

		}

		// This part runs in both edit mode and play, so the reward text refreshes on every Awake.
		var reward = Bonuses.GetChainedBonusInformation(day);
		if (label != null) {
			label.text = RewardHelper.GetRewardName(reward, true);
		}

		if (labelCount != null) {
			labelCount.text = RewardHelper.GetRewardAmount(reward, true);
		}

		SetSprite(RewardHelper.GetRewardSpriteName(reward));
	}

	void SetSprite(string spriteName) {
		if (icon != null) {
			// An empty or null sprite name leaves the icon's current sprite in place.
			if (!string.IsNullOrEmpty(spriteName)) {
				icon.spriteName = spriteName;
			}
		}
	}

	public void SetNormal() {
		texture.SetState(WidgetState.Normal, true);
	}

	public void SetActive() {
		texture.SetState(WidgetState.Active, true);
	}

	public void SetPassive() {
		texture.SetState(WidgetState.Passive, true);
	}

}
