/*
 * Offers to refill lives up to the maximum for rubies, or to ask friends for lives.
 * SetMissingLives computes the shortfall and price and sets the labels. ManualStart wires the
 * buttons and registers OnLiveGained, so a life arriving from outside refreshes and closes the
 * popup. BeforeClose unhooks that callback.
 */
using UnityEngine;

public class LifePopup : IngamePopup
{
	public UISprite ArtifactIcon;
	public UILabel PopupName;
	public UILabel PopupDescr;
	public UIButton LiveButton;
	public UIButton AskLifeButton;
	public UILabel liveButtonLabel;
	public UILabel livePanelLabel;
	public ResourcesListenerSmall LivesListener;
	/// <summary>
	/// Lives short of The.rubySetup.MaxLives, recomputed in every SetMissingLives call.
	/// </summary>
	private int missingLives;
	/// <summary>
	/// Ruby price for all missing lives, as charged by the buy button.
	/// </summary>
	private int neededRuby;

	public void AskLives()
	{
		AskMassGiftPopup.ShowPopup(GiftType.GIFT);
	}

	internal void SetMissingLives()
	{
		missingLives = The.rubySetup.MaxLives - Wealth.Get(WealthType.LIVES);
		// The listener's timer end reruns this method, so the counts stay current while the popup
		// is open.
		LivesListener.onTimerEnd = SetMissingLives;
		// Rounded up, so 3 missing lives at a ratio of 1.5 cost 4.5, which becomes 5 rubies; a
		// full stock costs 0.
		neededRuby = (int)Mathf.Ceil(missingLives * The.rubySetup.LifeToRubyRatio);
		// Both branches show the lives listener; they differ only in title and description text.
		if (Wealth.Get(WealthType.LIVES) > 0)
		{
			PopupName.text = string.Format(Localization.Get("LivesLeft"), Wealth.Get(WealthType.LIVES));
			if (PopupDescr != null)
			{
				PopupDescr.text = Localization.Get("LivesLeftAddMore");
			}
			NGUITools.SetActiveSelf(LivesListener.gameObject, true);
		}
		else
		{
			PopupName.text = Localization.Get("NoLives");
			if (PopupDescr != null)
			{
				PopupDescr.text = Localization.Get("NoLivesAddMore");
			}
			NGUITools.SetActiveSelf(LivesListener.gameObject, true);
		}
		liveButtonLabel.text = string.Format(Localization.Get("BuyLifeForRuby"), missingLives, neededRuby + " [ruby]");
		livePanelLabel.text = "+" + missingLives + " [life]";
	}

	protected override void ManualStart()
	{
		EventDelegate.Set(LiveButton.onClick, delegate
		{
			// On success, every resource display refreshes and the popup closes; on failure, the
			// buy screen opens over it.
			if (Wealth.ConvertRubiesToLives(neededRuby))
			{
				GuiBase.UpdateAllResourceListeners();
				Close();
			}
			else
			{
				BuyScreenNew.ShowPopup();
			}
		});
		IntegrationCallbacks.OnLiveGained = OnLiveGained;
		if (AskLifeButton != null)
		{
			if (Friends.IsFriendsSupported())
			{
				NGUITools.SetActiveSelf(AskLifeButton.gameObject, true);
				EventDelegate.Set(AskLifeButton.onClick, AskLives);
			}
			else
			{
				NGUITools.SetActiveSelf(AskLifeButton.gameObject, false);
			}
		}
	}

	private void OnLiveGained()
	{
		Debug.Log("Close OnLiveGained");
		SetMissingLives();
		Close();
	}

	protected override void BeforeClose()
	{
		// After closing, gained lives no longer reach this popup, because the callback is replaced
		// with a delegate that does nothing.
		IntegrationCallbacks.OnLiveGained = delegate
		{
		};
	}

	public static bool PopupExists()
	{
		return PrefabLibrary.PopupExists(typeof(LifePopup));
	}

	public static void ShowPopup()
	{
		LifePopup lifePopup = PrefabLibrary.GetPreloadedPopup(typeof(LifePopup)) as LifePopup;
		lifePopup.SetMissingLives();
		lifePopup.StartAnimation();
	}
}
