/*
 * Panel for levels locked by keys. It shows keys held against keys required, lets the player ask
 * friends for keys, or buy the missing keys with rubies. The price is the ruby key price times the
 * remaining keys. For example, a key price of 5 with 3 keys remaining costs 15 rubies.
 */
using UnityEngine;
using System;

public class LevelRequirementsButtonKeys : LevelRequirementsButton {
    public UILabel keyAmount;

    public UIButton AskKeysButton;
    public UIButton BuyKeysButton;
    public UILabel PriceButton;

    public override void Sync(LevelConfigAbstract newCurrentLevelConfig) {
        base.Sync(newCurrentLevelConfig);

        if (levelRequirements.IsKeys()) {
            if (AskKeysButton != null) {
                EventDelegate.Set(AskKeysButton.onClick, AskKeys);
            }
            if (BuyKeysButton != null) {
                EventDelegate.Set(BuyKeysButton.onClick, BuyKeys);
            }

            // The price is recomputed on each Sync from the remaining keys, so it drops as keys
            // are gained.
            PriceButton.text = GetKeysPrice().ToString();
            keyAmount.text = string.Format(Localization.Get("keyAmount"),
                 ProgressLogic.GetKeys(currentLevelConfig.Campaign, currentLevelConfig.Index), levelRequirements.GetKeys());
        } else {
            DisableButton();
        }
    }

    void AskKeys() {
        AskMassKeysPopup.ShowPopup(GiftType.UNLOCK);
    }

    private int GetKeysPrice() {
        return The.rubySetup.KeyPrice * NeededKeys();
    }

    private int NeededKeys() {
        return ProgressLogic.GetRemainingKeys(currentLevelConfig.Campaign, currentLevelConfig.Index);
    }

    void BuyKeys() {
        // Keys are added only after Consume succeeds. NeededKeys is read again after the rubies
        // are taken, so it counts the same remaining keys the price was based on.
        if (Wealth.Consume(WealthType.RUBIES, GetKeysPrice(), TransactionType.ConvertRubiesToKeys)) {
            ProgressLogic.AddKeys(NeededKeys(), currentLevelConfig.Campaign, currentLevelConfig.Index);
            Close();
        } else {
            BuyScreenNew.ShowPopup(null);
        }

    }
}
