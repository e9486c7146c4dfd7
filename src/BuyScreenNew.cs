/*
 * Screen for buying ruby packs with real money. When the partner config disables such purchases,
 * ShowPopup shows a text popup instead. PreparePayments, run from ManualAwake, clones one button
 * per selected pack from ButtonPrefab, but only while buyRubyButtonList is empty. ManualStart
 * hides the buttons. InitButtons, which runs after the opening animation or when animButton is
 * clicked, shows them with staggered fade and slide tweens.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class BuyScreenNew : IngamePopup {

    public BuyScreenButton ButtonPrefab;
    public UISprite MainPanel;
    private const float Delay = 0.1f;
    private const float AnimTime = 0.3f;
    private const UITweener.Method MoveMethod = UITweener.Method.EaseOut;
    public List<BuyScreenButton> buyRubyButtonList;
    public GameObject animButton;
    public int ButtonMaxCount = 20;
    public bool horizontalButtons;
    public int horizontalButtonsCountPerRow = 0;
    public Action onConvert;

    /// <summary>
    /// When not empty, lists the 1-based positions of the packs to show. Entries are matched in
    /// order: a pack is added only when its position equals the entry at the current added count.
    /// With [2,4] and five packs, packs 2 and 4 are shown.
    /// </summary>
    public List<int> availableIndexes;

    /// <summary>
    /// Passed to every button. When no availableIndexes are set, it is overwritten with the
    /// added-order slot of the last pack whose base value equals 100.
    /// </summary>
    public int popularId = 0;
    public int additionalBadgeId = 0;
    public int additionalBonus2Id = 0;

    public static void ShowPopup(Action onClose = null) {
        if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled) {
            SmallItemPopup.ShowPopup(Icons.Ruby, string.Format(Localization.Get("CompleteMissionsForGold"), Wealth.Get(WealthType.RUBIES))+" [ruby]", onClose);
        } else {
            GuiBase.paymentWindow = (BuyScreenNew)PrefabLibrary.GetPreloadedPopup(typeof(BuyScreenNew));
            GuiBase.paymentWindow.StartAnimation();
            GuiBase.paymentWindow.onClose = onClose;
        }
    }

    protected override void ManualAwake() {
        PreparePayments();
    }

    public void PreparePayments() {
        if (!Payments.PaymentServiceExists()) {
            Debug.LogError("Payment service is not initialized!");
            SmallItemPopup.ShowPopup(Icons.Warning, "Payment service is not initialized!");
            Close();
            return;
        }

        // The buttons are built once. Later openings reuse them, because the list is no longer
        // empty.
        if (buyRubyButtonList.Count == 0) {
            var packs = The.paymentService.ListAvailableForSellRubiesPacks();

            var added = 0;
            // The lowest value-to-price ratio across all packs, including packs filtered out
            // below. Every button receives it through Init.
            var bestValuePerX = float.MaxValue;
            {
                foreach (var rubySeller in packs)
                {
                    bestValuePerX = Math.Min(bestValuePerX, Payments.GetItemValue(rubySeller) / Payments.GetItemPriceFloat(rubySeller));
                }
            }
            // For example, 8 packs with ButtonMaxCount 20 give 8, and the horizontal layout cuts
            // that to 6. Only the horizontal layout stops adding buttons at this count.
            int filteredTotal = Math.Min(ButtonMaxCount, packs.Length);
            if (horizontalButtons) {
                filteredTotal = Math.Min(6, filteredTotal);
            }
            var index = 0;
            foreach (var itemKind in packs) {

                // Incremented before the filters, so index stays the 1-based position in packs
                // even for skipped packs.
                index++;
                if (horizontalButtons && added >= filteredTotal) {
                    continue;
                }

                if (availableIndexes != null && availableIndexes.Count > 0) {
                    if (added >= availableIndexes.Count || availableIndexes[added] != index) {
                        continue;
                    }
                }

                var option = NGUITools.AddChild(ButtonPrefab.transform.parent.gameObject, ButtonPrefab.gameObject).GetComponent<BuyScreenButton>();
                buyRubyButtonList.Add(option);
                NGUITools.SetActiveSelf(option.gameObject, true);
                option.SetPopup(this);
                if (availableIndexes == null || availableIndexes.Count == 0) {
                    if (Payments.GetItemBaseValue(itemKind) == 100) {
                        popularId = added;
                    }
                }
                option.Init(itemKind, index, added, bestValuePerX, filteredTotal, horizontalButtons, popularId, additionalBadgeId, horizontalButtonsCountPerRow, additionalBonus2Id);
                option.SetAction(BuyRuby);
                if (option.isPopular) {
                    SetAutoFocusButton(option.gameObject);
                }
                added++;
            }
            // The template is hidden after cloning, so only the clones show.
            NGUITools.SetActiveSelf(ButtonPrefab.gameObject, false);
            if (!horizontalButtons) {
                // The vertical panel grows 100 per button; for example, 5 buttons give a height of
                // 700.
                MainPanel.height = 200 + (added * 100);
            }
        }
    }

    /// <summary>
    /// Hides every button so InitButtons can fade them in. Assigning onClick replaces any earlier
    /// handler, so the repeated calls from InitButtons do not stack handlers.
    /// </summary>
    protected override void ManualStart() {
        foreach (var button in buyRubyButtonList) {
            NGUITools.SetActiveSelf(button.gameObject, false);
        }
        // False only in the editor outside play mode.
        if (Application.isPlaying || !Application.isEditor) {
            UIEventListener.Get(animButton).onClick = delegate {
                InitButtons();
            };
        }

    }

    protected override void AfterStartAnimation() {
        InitButtons();
    }

    private void InitButtons() {
        ManualStart();
        if (Application.isPlaying || !Application.isEditor) {
            int added = 0;
            foreach (var button in buyRubyButtonList) {
                NGUITools.SetActiveSelf(button.gameObject, true);
                if (!horizontalButtons) {
                    // Each button slides from (0, 0, -10) to its laid-out position and fades to
                    // 0.95, starting 0.1 s after the previous one; the fourth button starts at 0.3
                    // s.
                    var motion = TweenPosition.Begin(button.gameObject, AnimTime, button.transform.localPosition);
                    motion.from = new Vector3(0, 0, -10);
                    motion.method = MoveMethod;
                    motion.delay = Delay * added;
                }
                var fade = TweenAlpha.Begin(button.gameObject, AnimTime, 0.95f);
                fade.from = 0f;
                fade.delay = Delay * added;
                added++;
            }
        }
    }

    /// <summary>
    /// Both branches start the purchase; only the branch for enabled real-money purchases closes
    /// the screen.
    /// </summary>
    private void BuyRuby(PurchaseKind type) {
        if (The.partnerSetup.currentPartnerConfig.realMoneyPurchaseDisabled) {
            Payments.Purchase(type);
        } else {
            Payments.Purchase(type);
            Close();
        }
    }

}
