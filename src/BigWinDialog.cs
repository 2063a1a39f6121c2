/*
 * Shows a big-win dialog that closes itself after five seconds and then lets the slot event queue
 * resume.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BigWinDialog : DialogBase {

    public override EDialogType GetDialogType () {
        return EDialogType.BigWinDialog;
    }

    public override void Init (Dictionary<string, object> parameters) {
        StartCoroutine(WaitAndClose());
    }

    private IEnumerator WaitAndClose() {
        yield return new WaitForSeconds(5);
        // Calls CloseDialog directly, so no hide tween and no DialogHide event run.
        CloseDialog();
    }

    public override bool OnBackPress () {
        return false;
    }

    public override void CloseDialog() {
        EventAggregator.CallEvent(ESlotEvent.QueueEventResume, null);
        base.CloseDialog();
    }
}
