/*
 * Shows the money1 reward for a watched rewarded video in a localized message. The
 * ad_rewardvideo_money1 parameter must hold a boxed int. Back press hides the dialog directly.
 */
using System.Collections.Generic;
using UnityEngine;

public class EarnedVideoRewardDialog : DialogBase
{
    public UILabel rewardLabel;

    public override EDialogType GetDialogType()
    {
        return EDialogType.EarnedVideoRewardDialog;
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        int money1 = (int) parameters["ad_rewardvideo_money1"];
        rewardLabel.text = Localization.Get("TEXT_EARNED_REWARD_VIDEO").Replace("&value", money1.ToString());
    }

    public override bool OnBackPress()
    {
        HideDialog();
        return false;
    }
}
