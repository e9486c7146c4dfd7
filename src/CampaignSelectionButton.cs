using UnityEngine;

/// <summary>
/// One campaign on the campaign selection screen; its panel is scaled by the screen and starts the
/// campaign when clicked.
/// </summary>
public class CampaignSelectionButton : MonoBehaviour
{
    public CampaignSelectionScreen campaignSelectionScreen;
    public UIButton scalePanel;
    public Campaign campaign;

    private void Start()
    {
        EventDelegate.Set(scalePanel.onClick, StartCampaign);
    }

    private void StartCampaign()
    {
        campaignSelectionScreen.DisableAllButtons();
        campaignSelectionScreen.Close();
        campaignSelectionScreen.StartCampaign(campaign);
    }

    public void CenterCampaignButton()
    {
        UIUtils.SetEnabled(scalePanel, true);
    }

    public void Disable()
    {
        UIUtils.SetEnabled(scalePanel, false);
    }
}
