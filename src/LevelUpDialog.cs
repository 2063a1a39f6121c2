/*
 * Level-up popup. Init fills in the new level, the reward and the unlocked features from a
 * MessageLevelUpWindow and sets up an optional share toggle. Collecting posts
 * bonus/levelup_collect and then closes. On close, the dialog resumes queued slot events and
 * records the share choice in the PlayerPrefs key SHARE_COUNT, which counts declines in a row and
 * resets when the player shares.
 */
using System.Collections.Generic;
using UnityEngine;


public class LevelUpDialog : DialogBase
{
    public UILabel levelText;
    public UILabel bonusText;
    public UILabel featuresText;

    public UIToggle toggleSocial;
    public UILocalize locale;

    public UIButton collectButton;

    public override EDialogType GetDialogType()
    {
        return EDialogType.LevelUpDialog;
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        MessageLevelUpWindow levelUp = (MessageLevelUpWindow) parameters["message"]; 
        levelText.text = levelUp.level.ToString();

        string str = Localization.Get("TEXT_NEW_LVL_FEATURES_1");
        // The second features line is added only when max_level_bet is at most 25; the
        // placeholders are replaced afterwards, so both lines receive values.
        if (levelUp.max_level_bet <= 25)
        {
            str += "\n" + Localization.Get("TEXT_NEW_LVL_FEATURES_2");
        }
        str = str.Replace("&max_lines", levelUp.max_level_lines.ToString());
        str = str.Replace("&max_bet", levelUp.max_level_bet.ToString());
        featuresText.text = str;

        bonusText.text = levelUp.reward.ToString();
        //---social---

        Soomla.Profile.Provider provider = SocialManager.current.GetCurrentProvider();
        // With no social provider the share toggle is hidden; once the player has declined sharing
        // more than 3 times it is switched off.
        if (PlayerPrefs.GetInt("SHARE_COUNT", 0) > 3)
        {
            toggleSocial.value = false;
        }
        if (provider == null )
        {
            toggleSocial.gameObject.SetActive(false);
        }
        else
        {
            if (provider == Soomla.Profile.Provider.FACEBOOK)
            {
                 locale.key = "TEXT_SHARE_WITH_FACEBOOK";
            }
            if (provider == Soomla.Profile.Provider.GOOGLE)
            {
                locale.key = "TEXT_SHARE_WITH_GOOGLE";
            }
            locale.Refresh();
        }
    }

    public void OnCollectClick()
    {
        // The button is disabled so collect cannot be sent twice; the dialog closes on any
        // response, and player data updates only on success with a player field.
        GameServer.current.Request("bonus/levelup_collect", OnCollect);
        collectButton.isEnabled = false;
    }

    private void OnCollect(RequestData req)
    {

        if (req.isSuccess && req.Result.fields.ContainsKey("player"))
        {
            Player.UpdatePlayer(req.Result.ToJSON("player"));
        }
        CloseDialog();
    }

    public override void CloseDialog()
    {
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);

        // These two branches exclude each other and apply only when the toggle is visible. An
        // unchecked toggle adds a decline, so 3 becomes 4, and after that Init starts the toggle
        // unchecked.
        if (toggleSocial.isActiveAndEnabled && !toggleSocial.value)
        {
            int share_count = PlayerPrefs.GetInt("SHARE_COUNT", 0);
            share_count += 1;
            PlayerPrefs.SetInt("SHARE_COUNT", share_count);
            PlayerPrefs.Save();
        }
        

        // Sharing resets the decline count and sends the level and reward label texts to the
        // social share event.
        if (toggleSocial.isActiveAndEnabled && toggleSocial.value)
        {
            PlayerPrefs.SetInt("SHARE_COUNT", 0);
            PlayerPrefs.Save();
            EventAggregator.CallEvent(ESlotEvent.SlotEventSocialShare, new MessageShare(EShareType.levelUp, levelText.text, bonusText.text));
        }
        

        base.CloseDialog();
    }

    /// <summary>
    /// Back press is ignored, so the reward has to be collected.
    /// </summary>
    public override bool OnBackPress()
    {
        return false;
    }
}
