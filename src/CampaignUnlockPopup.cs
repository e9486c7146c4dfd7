/*
 * Shows a popup for a locked campaign that lists its unlock requirements (rubies, friends, stars,
 * or an unlock artifact bought with rubies) and offers a button for each way to meet them.
 * ShowPopup opens it when Fits says the requirements are not met, or when forced. It takes the
 * reused preloaded instance, fills the labels in SetCampaign, stores onCheckBuy and onClose, wires
 * the buttons in InitButtons and then starts the animation. Actions that can change progress end
 * in ClosePopupAndRecheck, which dismisses the popup and lets the caller recheck the lock through
 * onCheckBuy.
 */
using UnityEngine;

public class CampaignUnlockPopup : IngamePopup
{
	public UILabel PopupName;
	public UILabel PopupDescr;
	public UIButton RubyButton;
	public UIButton VipButton;
	public UIButton StarsButton;
	public UIButton InviteFriendsButton;
	public UIButton BuyCampaignButton;
	public UILabel vipButtonLabel;
	public UILabel friendsPanelName;
	public UILabel friendsPanelDescr;
	public InviteButtons inviteButtons;
	public UILabel rubyPanelName;
	public UILabel rubyPanelDescr;
	public UILabel starPanelName;
	public UILabel starPanelDescr;
	public UILabel buyCampaignsDescr;
	/// <summary>
	/// Set by SetCampaign and read later by UpdateRubiesAndFriends and BuyCampaign, so SetCampaign
	/// must run before any button is used.
	/// </summary>
	private Campaign currentCampaign;
	/// <summary>
	/// Starts as an empty LevelRequirements in SetCampaign and keeps it when the campaign is
	/// missing from setup or its config is null, so the label steps there still have an object to
	/// query.
	/// </summary>
	private LevelRequirements levelRequirements;
	public UI2DSprite unitTexture;
	/// <summary>
	/// Caller's callback, run after the popup is cancelled; it may be null.
	/// </summary>
	private System.Action onCheckBuy;

	/// <summary>
	/// Runs when the buy screen opened by the ruby button closes. While the campaign is still
	/// RequirementsNotMet, it refills the same labels as SetCampaign with the current ruby, friend
	/// and star counts. Any other state means the lock changed, so the popup closes and the caller
	/// rechecks.
	/// </summary>
	private void UpdateRubiesAndFriends()
	{
		Debug.Log(ProgressLogic.GetCampaignUnlockState(currentCampaign));
		if (ProgressLogic.GetCampaignUnlockState(currentCampaign) == UnlockState.RequirementsNotMet)
		{
			LevelRequirements levelRequirements = The.campaignSetup.GetCampaign(currentCampaign).levelRequirements;
			if (levelRequirements.IsRuby())
			{
				// Each name string gets the player's current amount as argument 0 and the required
				// amount as argument 1, while each description gets only the required amount.
				rubyPanelName.text = string.Format(Localization.Get("rubyPanelName"), Wealth.Get(WealthType.RUBIES), levelRequirements.GetRuby());
				rubyPanelDescr.text = string.Format(Localization.Get("rubyPanelDescr"), levelRequirements.GetRuby());
			}
			if (levelRequirements.IsFriends())
			{
				friendsPanelName.text = string.Format(Localization.Get("friendsPanelName"), Friends.GetFriendsCount(), levelRequirements.GetFriends());
				friendsPanelDescr.text = string.Format(Localization.Get("friendsPanelDescr"), levelRequirements.GetFriends());
			}
			Debug.Log(levelRequirements.IsStars());
			if (levelRequirements.IsStars())
			{
				starPanelName.text = string.Format(Localization.Get("starsPanelName"), ProgressLogic.GetTotalStars(), levelRequirements.GetStars());
				starPanelDescr.text = string.Format(Localization.Get("starsPanelDescr"), levelRequirements.GetStars());
			}
		}
		else
		{
			ClosePopupAndRecheck();
		}
	}

	/// <summary>
	/// Cancel runs before the callback, so whatever onCheckBuy does happens with this popup already
	/// dismissed.
	/// </summary>
	private void ClosePopupAndRecheck()
	{
		Cancel();
		if (onCheckBuy != null)
		{
			onCheckBuy();
		}
	}

	/// <summary>
	/// Only the panels whose requirement kind is present get new text. Labels for absent kinds keep
	/// the text they held before, because the preloaded instance is reused.
	/// </summary>
	internal void SetCampaign(Campaign campaign)
	{
		currentCampaign = campaign;
		levelRequirements = new LevelRequirements();
		if (!The.campaignSetup.Campaigns.ContainsKey(currentCampaign))
		{
			Debug.LogError("CampaignSetup not contains:" + currentCampaign);
		}
		else
		{
			CampaignConfig campaignConfig = The.campaignSetup.GetCampaign(currentCampaign);
			if (campaignConfig == null)
			{
				Debug.LogError("campaignConfig is null");
			}
			else
			{
				levelRequirements = The.campaignSetup.GetCampaign(currentCampaign).levelRequirements;
			}
		}
		if (levelRequirements.IsRuby())
		{
			rubyPanelName.text = string.Format(Localization.Get("rubyPanelName"), Wealth.Get(WealthType.RUBIES), levelRequirements.GetRuby());
			rubyPanelDescr.text = string.Format(Localization.Get("rubyPanelDescr"), levelRequirements.GetRuby());
		}
		if (levelRequirements.IsFriends())
		{
			friendsPanelName.text = string.Format(Localization.Get("friendsPanelName"), Friends.GetFriendsCount(), levelRequirements.GetFriends());
			friendsPanelDescr.text = string.Format(Localization.Get("friendsPanelDescr"), levelRequirements.GetFriends());
		}
		if (levelRequirements.IsStars())
		{
			starPanelName.text = string.Format(Localization.Get("starsPanelName"), ProgressLogic.GetTotalStars(), levelRequirements.GetStars());
			starPanelDescr.text = string.Format(Localization.Get("starsPanelDescr"), levelRequirements.GetStars());
		}
		// The buy text is set only for an UnlockerRuby artifact requirement; the price is followed
		// by the " [ruby]" markup, so a price of 50 becomes "50 [ruby]".
		if (levelRequirements.IsArtifact() && levelRequirements.GetArtifact() == ArtifactKind.UnlockerRuby)
		{
			buyCampaignsDescr.text = string.Format(Localization.Get("buyCampaignsDescr"), The.rubySetup.CampaignUnlockerPrice + " [ruby]");
		}
		if (unitTexture != null)
		{
			// The picture is the race monster of the campaign's configured race.
			MonsterKind unitMonsterKind = Races.RaceMonster(The.campaignSetup.GetCampaign(campaign).Race);
			SetUnitTexture(unitTexture, unitMonsterKind);
		}
	}

	/// <summary>
	/// Sets the small versus image and, when a TweenPosition is attached, rewinds it to factor 0
	/// and plays it forward, so the slide-in repeats on every showing.
	/// </summary>
	public void SetUnitTexture(UI2DSprite unitTexture, MonsterKind unitMonsterKind)
	{
		VersusImages.SetTexture(unitTexture, ref unitMonsterKind, VersusImageKind.Small);
		TweenPosition tween = unitTexture.GetComponent<TweenPosition>();
		if (tween != null)
		{
			tween.tweenFactor = 0f;
			tween.PlayForward();
			tween.enabled = true;
		}
	}

	/// <summary>
	/// Spends CampaignUnlockerPrice rubies on the required artifact. On success, onCompleted runs
	/// only if the campaign now fits; when the purchase returns false, the buy screen opens and
	/// this popup stays.
	/// </summary>
	private void BuyCampaign(System.Action onCompleted = null)
	{
		if (Wealth.BuyArtifactForRubies(The.rubySetup.CampaignUnlockerPrice, levelRequirements.GetArtifact()))
		{
			if (Fits(currentCampaign) && onCompleted != null)
			{
				onCompleted();
			}
		}
		else
		{
			BuyScreenNew.ShowPopup();
		}
	}

	private void InviteFriends()
	{
		InviteFriendsPopup.ShowPopup(null, false);
	}

	/// <summary>
	/// Prefers login when it is possible, with the friend invite running after login. Otherwise it
	/// invites directly if friends are supported, or else shows a message. In every case
	/// ClosePopupAndRecheck runs right away, not after the invite flow ends.
	/// </summary>
	private void Invite()
	{
		if (Auth.CanLogin())
		{
			LoginPopup.ShowPopup(InviteFriends, false);
		}
		else if (Friends.IsFriendsSupported())
		{
			InviteFriends();
		}
		else
		{
			Debug.LogError("Leaderboards disabled/Friends disabled/Login disabled");
			ConfirmPopup.ShowPopup("Friends not supported!");
		}
		ClosePopupAndRecheck();
	}

	/// <summary>
	/// EventDelegate.Set replaces earlier handlers, so showing the reused instance again does not
	/// stack clicks. The invite buttons are generated once and only resynced afterwards, and
	/// buttons missing from the prefab are skipped.
	/// </summary>
	private void InitButtons()
	{
		if (inviteButtons == null)
		{
			inviteButtons = InviteButtons.Generate(base.gameObject, InviteFriendsButton, Invite);
		}
		inviteButtons.SyncInviteButton(Invite);
		if (BuyCampaignButton != null)
		{
			EventDelegate.Set(BuyCampaignButton.onClick, delegate
			{
				BuyCampaign(ClosePopupAndRecheck);
			});
		}
		if (RubyButton != null)
		{
			EventDelegate.Set(RubyButton.onClick, delegate
			{
				BuyScreenNew.ShowPopup(UpdateRubiesAndFriends);
			});
		}
		if (VipButton != null)
		{
			EventDelegate.Set(VipButton.onClick, delegate
			{
				// The popup closes and the recheck runs as soon as Purchase returns.
				Payments.Purchase(PurchaseKind.premium_account);
				ClosePopupAndRecheck();
			});
		}
		if (StarsButton != null)
		{
			EventDelegate.Set(StarsButton.onClick, delegate
			{
				Debug.Log("Loading first incomplete level - earn more stars!");
				// This button does not close the popup itself.
				The.scenesLogic.LoadIncompletedLevel();
			});
		}
	}
	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(CampaignUnlockPopup));
	}
	/// <summary>
	/// Both showing branches run the same setup in the same order: SetCampaign before InitButtons,
	/// because the button actions read the stored campaign and requirements.
	/// </summary>
	public static void ShowPopup(Campaign campaign, System.Action onCheckBuy, System.Action onClose, bool forced = false)
	{
		if (!Fits(campaign))
		{
			Debug.Log("Show campaitn locked Popup for campaign:" + campaign);
			CampaignUnlockPopup campaignUnlockPopup = PrefabLibrary.GetPreloadedPopup(typeof(CampaignUnlockPopup)) as CampaignUnlockPopup;
			campaignUnlockPopup.SetCampaign(campaign);
			campaignUnlockPopup.onCheckBuy = onCheckBuy;
			campaignUnlockPopup.onClose = onClose;
			campaignUnlockPopup.InitButtons();
			campaignUnlockPopup.StartAnimation();
		}
		else if (forced)
		{
			Debug.Log("Forced: Show campaitn locked Popup for campaign:" + campaign);
			CampaignUnlockPopup campaignUnlockPopup = PrefabLibrary.GetPreloadedPopup(typeof(CampaignUnlockPopup)) as CampaignUnlockPopup;
			campaignUnlockPopup.SetCampaign(campaign);
			campaignUnlockPopup.onCheckBuy = onCheckBuy;
			campaignUnlockPopup.onClose = onClose;
			campaignUnlockPopup.InitButtons();
			campaignUnlockPopup.StartAnimation();
		}
		else
		{
			Debug.Log("Campaign already fits level requirements! How did i get there?");
		}
	}

	/// <summary>
	/// Returns false for a campaign missing from setup or with a null config, so such a campaign
	/// counts as locked and ShowPopup will open the popup for it.
	/// </summary>
	private static bool Fits(Campaign currentCampaign)
	{
		if (!The.campaignSetup.Campaigns.ContainsKey(currentCampaign))
		{
			Debug.LogError("CampaignSetup not contains:" + currentCampaign);
			return false;
		}
		CampaignConfig campaign = The.campaignSetup.GetCampaign(currentCampaign);
		if (campaign == null)
		{
			Debug.LogError("campaignConfig is null");
			return false;
		}
		LevelRequirements levelRequirements = campaign.levelRequirements;
		return levelRequirements.Fits(currentCampaign, 1);
	}
}
