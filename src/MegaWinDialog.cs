/*
 * Mega win popup that closes itself five seconds after Init and ignores back press; closing
 * resumes queued slot events before running the base close.
 */
using System.Collections.Generic;
using System.Collections;
using UnityEngine;

public class MegaWinDialog : DialogBase
{
    public override EDialogType GetDialogType()
    {
        return EDialogType.MegaWinDialog;
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        StartCoroutine(WaitAndClose());
    }

    IEnumerator WaitAndClose()
    {
        yield return new WaitForSeconds(5);
        CloseDialog();
    }

    public override bool OnBackPress()
    {
        return false;
    }

    public override void CloseDialog()
    {
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
        base.CloseDialog();
    }
}
