/*
 * Shows a localized message with the "bonus" parameter string in place of &value; back press hides
 * the dialog.
 */
using System.Collections.Generic;
using UnityEngine;

public class GotBonusDialog : DialogBase
{
    public UILabel textLabel;

    public override void Init(Dictionary<string, object> parameters)
    {
        string bonus = (string)parameters["bonus"];
        textLabel.text = Localization.Get("TEXT_GOT_BONUS").Replace("&value", bonus);
    }

    public override bool OnBackPress()
    {
        HideDialog();
        return false;
    }
}
