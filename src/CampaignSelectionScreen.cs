/*
 * Campaign picker whose scroll position is the progress bar value, from 0 to 1, spread evenly over
 * the campaign buttons. ShowPopup first checks and loads the save, and it shows the screen only
 * with two or more campaigns and a prefab; otherwise it starts the furthest campaign directly. On
 * each scroll, NotifyScroll moves the indicator, rescales the current button and its neighbours,
 * and updates the arrows. Its first four calls also re-center on currentCampaign. StartCampaign
 * passes the choice to setCampaignAction when set, and otherwise to ProgressLogic.
 */
using System.Collections.Generic;
using System;
using UnityEngine;

public class CampaignSelectionScreen : IngamePopup {

    public List<CampaignSelectionButton> campaignButtonList;

    public float biggerSizeScale = 1.070863f;
    public float smallerSizeScale = 0.3491234f;

    public float biggerSizeScaleWide = 1.070863f;
    public float smallerSizeScaleWide = 0.3491234f;

    /// <summary>
    /// Starts at -1 so the first SyncNextPrevButtons call always updates the arrows.
    /// </summary>
    private int prevScaledIndex = -1;

    public UIProgressBar progress;
    public Transform progressShow;
    public GameObject leftButton;
    public GameObject rightButton;

    internal Action<Campaign> setCampaignAction;
    public bool prevNextSizeChange;
    public bool useWideScale;
    public Campaign currentCampaign;
    /// <summary>
    /// Values 0 to 3 each trigger a re-center in NotifyScroll, so the first four notifications snap
    /// back to currentCampaign.
    /// </summary>
    private int firstNotify = 0;

    /// <summary>
    /// Chosen in Start: the wide values apply only when useWideScale is set and the screen is wide.
    /// </summary>
    private float smallerScaleReal, biggerScaleReal;

    public static bool PopupExists() {
        if (The.campaignSetup.Campaigns.Count < 2) { // do not allow single campaign games - it would start a single campaign game and shows an empty map (rigel from offline)
            Debug.Log("No campaign selection screen - too less campaigns!");
            return false;
        }
        return PrefabLibrary.PopupExists(typeof(CampaignSelectionScreen));
    }

    public static void ShowPopup(Campaign campaign, Action<Campaign> setCampaignAction = null, Action onClose = null) {
        Saves.CheckProgress();
        Saves.LoadSaveOrCreateNew();
        if (PopupExists()) {
            var campaignSelectScreen = (CampaignSelectionScreen)PrefabLibrary.GetPreloadedPopup(typeof(CampaignSelectionScreen));
            campaignSelectScreen.onClose = onClose;
            campaignSelectScreen.Init(campaign);
            campaignSelectScreen.StartAnimation();
            campaignSelectScreen.setCampaignAction = setCampaignAction;
            VascoHelper.Check();
        } else {
            ProgressLogic.StartMaxCampaign();
        }
    }

    protected override void ManualStart() {
        Music.Play(MusicTrackKind.Map);
    }

    protected override void BeforeClose() {
        Music.RestorePrevious();
    }

    void Start() {
        smallerScaleReal = smallerSizeScale;
        biggerScaleReal = biggerSizeScale;
        if (useWideScale && ScreenSizeListener.IsWide()) {
            smallerScaleReal = smallerSizeScaleWide;
            biggerScaleReal = biggerSizeScaleWide;
        }
    }

    private void Init(Campaign campaign) {
        currentCampaign = campaign;
        foreach (var item in campaignButtonList) {
            item.campaignSelectionScreen = this;
        }
        InitCampaign();
    }

    public void NotifyScroll() {
        Debug.Log("NotifyScroll: " + firstNotify);
        if (progressShow != null) {
            // The indicator x is 100 at value 0, 0 at 0.5 and -100 at 1.
            progressShow.localPosition = new Vector3(-200 * (progress.value - 0.5f), 0, 0);
        }
        ScaleNextPrevButtonsFloat();
        SyncNextPrevButtons(GetCurrentIndex());
        if (firstNotify <= 3) {
            InitCampaign();
            firstNotify++;
        }
    }

    /// <summary>
    /// With 5 buttons each index spans 0.25. A value of 0.6 gives 2.4, which becomes index 2.
    /// Math.Round rounds halves to even, so 0.625 gives 2.5, which also becomes 2.
    /// </summary>
    private int GetCurrentIndex() {
        if (campaignButtonList == null || campaignButtonList.Count <= 1) {
            return 0;
        }
        var divider = 1f / (campaignButtonList.Count - 1);

        return (int)Math.Round(progress.value / divider);
    }

    private float GetCurrentIndexFloat() {
        if (campaignButtonList == null || campaignButtonList.Count <= 1) {
            return 0;
        }
        var divider = 1f / (campaignButtonList.Count - 1);

        return progress.value / divider;
    }

    public void ScaleNextPrevButtonsFloat() {
        var current = GetCurrentIndex();
        if (prevNextSizeChange) {
            GameObject prevButton = GetCampaignButton(current - 1);
            GameObject nextButton = GetCampaignButton(current + 1);
            GameObject currentButton = GetCampaignButton(current);

            // The doubled offset from the nearest index lies between -1 and 1. realDif is 1
            // exactly on an index and 0 halfway between two. For example, 2.25 against index 2
            // gives 0.5, so the current button scales halfway between small and big.
            var difFromCurrent = (GetCurrentIndexFloat() - current) * 2;
            var realDif = Mathf.Abs(Mathf.Abs(difFromCurrent) - 1);
            if (prevButton != null) {
                prevButton.transform.localScale = Vector2.one * smallerScaleReal;
                UIUtils.SetEnabled(prevButton.transform, false);
            }
            if (nextButton != null) {
                nextButton.transform.localScale = Vector2.one * smallerScaleReal;
                UIUtils.SetEnabled(nextButton.transform, false);
            }
            if (currentButton != null) {
                currentButton.transform.localScale = Vector2.Lerp(Vector2.one * smallerScaleReal, Vector2.one * biggerScaleReal, realDif);
                UIUtils.SetEnabled(currentButton.transform, true);
            }
        }
    }

    /// <summary>
    /// Runs only when the index changes. The left arrow is disabled at index 0 and the right arrow
    /// at the last index.
    /// </summary>
    public void SyncNextPrevButtons(int currentActiveIndex) {
        if (currentActiveIndex == prevScaledIndex) {
            return;
        }
        prevScaledIndex = currentActiveIndex;
        Debug.Log("Current active:" + currentActiveIndex);
        if (leftButton != null) {
            UIUtils.SetEnabled(leftButton.transform, (currentActiveIndex != 0));
        }
        if (rightButton != null) {
            UIUtils.SetEnabled(rightButton.transform, (currentActiveIndex < campaignButtonList.Count - 1));
        }
    }

    /// <summary>
    /// Returns the button's scalePanel object, or null when the index is out of range or the entry
    /// is null.
    /// </summary>
    private GameObject GetCampaignButton(int buttonIndex) {
        if (buttonIndex < 0) {
            return null;
        }
        if (campaignButtonList.Count <= buttonIndex) {
            return null;
        }
        var cButton = campaignButtonList[buttonIndex];
        if (cButton == null) {
            return null;
        }
        return cButton.scalePanel.gameObject;
    }

    /// <summary>
    /// Sets the bar to the matching button's share of the range, so index 2 of 5 gives 0.5. When no
    /// button holds currentCampaign, nothing changes.
    /// </summary>
    public void CenterCurrentCampaignButton() {
        Debug.Log("CenterCurrentCampaignButton: " + currentCampaign);
        int cnt = 0;
        foreach (var button in campaignButtonList) {
            if (button.campaign == currentCampaign) {
                if (progress != null) {
                    progress.value = cnt / (float)(campaignButtonList.Count - 1);
                }
                SyncNextPrevButtons(cnt);
                Debug.Log("Centering: " + currentCampaign, button.gameObject);
                AutoFocusButton.Set(button.gameObject);
                button.CenterCampaignButton();
                break;
            }
            cnt++;
        }
    }

    private void InitCampaign() {
        CenterCurrentCampaignButton();
        ScaleNextPrevButtonsFloat();
    }

    internal void DisableAllButtons() {
        foreach (var i in campaignButtonList) {
            i.Disable();
        }
    }

    /// <summary>
    /// setCampaignAction is assigned after Init and StartAnimation in ShowPopup.
    /// </summary>
    public void StartCampaign(Campaign campaign) {
        if (setCampaignAction != null) {
            setCampaignAction(campaign);
        } else {
            ProgressLogic.StartCampaign(campaign);
        }
    }

}
