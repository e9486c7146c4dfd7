using System;
using UnityEngine;

/// <summary>
/// One ruby pack in the shop: amount, price, extra value and the popular badge.
/// </summary>
public class BuyScreenButton : MonoBehaviour
{
    public UIButton button;
    public UILabel valueLabel;
    public UILabel priceLabel;
    public UILabel bonusLabel;
    public GameObject popularBadge;
    public bool isPopular;

    private BuyScreenNew popup;
    private PurchaseKind item;

    public void SetPopup(BuyScreenNew popup)
    {
        this.popup = popup;
    }

    /// <summary>
    /// The extra value is how much more rubies per price the pack gives than the weakest pack;
    /// for example 110 against 100 shows "+10%". Buttons are laid out in rows of
    /// horizontalButtonsCountPerRow (all in one row when 0), or one under another 100 apart.
    /// </summary>
    public void Init(PurchaseKind item, int index, int added, float bestValuePerX, int filteredTotal, bool horizontalButtons, int popularId, int additionalBadgeId, int horizontalButtonsCountPerRow, int additionalBonus2Id)
    {
        this.item = item;
        isPopular = added == popularId;
        float value = Payments.GetItemValue(item);
        valueLabel.text = value + " [ruby]";
        priceLabel.text = The.paymentService.GetItemPrice(item);
        int bonus = Mathf.RoundToInt((value / Payments.GetItemPriceFloat(item) / bestValuePerX - 1f) * 100f);
        if (bonusLabel != null)
        {
            bonusLabel.text = bonus > 0 ? "+" + bonus + "%" : string.Empty;
        }
        if (popularBadge != null)
        {
            NGUITools.SetActive(popularBadge, isPopular);
        }
        if (horizontalButtons)
        {
            int perRow = horizontalButtonsCountPerRow > 0 ? horizontalButtonsCountPerRow : filteredTotal;
            transform.localPosition = new Vector3((added % perRow - (perRow - 1) / 2f) * 200f, -(added / perRow) * 200f, 0f);
        }
        else
        {
            transform.localPosition = new Vector3(0f, ((filteredTotal - 1) / 2f - added) * 100f, 0f);
        }
    }

    public void SetAction(Action<PurchaseKind> action)
    {
        EventDelegate.Set(button.onClick, delegate { action(item); });
    }
}
