/*
 * Base for the dialogs. ShowDialog bounces scaleObject in and raises DialogShow, while HideDialog
 * raises DialogHide and shrinks it before CloseDialog destroys the object. Destruction runs the
 * OnDestroyDialog hook, then the static OnCloseDialog, so listeners learn which dialog went away.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class DialogBase : MonoBehaviour {

    /// <summary>
    /// Static, so one handler list serves every dialog instance.
    /// </summary>
    public static Action<DialogBase> OnCloseDialog;

    public UIPanel dialogPanel;
    public GameObject scaleObject;

    public virtual EDialogType GetDialogType() {
        return EDialogType.invalid;
    }

    public virtual void ShowDialog() {
        
        if (scaleObject != null) {
            MTweenScale scale = MTweenScale.Begin(scaleObject, 0.6f, Vector3.one);
            scale.from = Vector3.zero;
            scale.method = UITweener.Method.BounceIn;
            scale.onFinishAction = null;
        }
        EventAggregator.CallEvent(ESlotEvent.DialogShow, null);
    }

    public virtual void Init(Dictionary<string, object> parameters) {

    }

    public virtual bool OnBackPress() {
        return true;
    }

    public virtual void HideDialog() {
        EventAggregator.CallEvent(ESlotEvent.DialogHide, null);

        if (scaleObject != null) {
            MTweenScale scale = MTweenScale.Begin(scaleObject, 0.3f, Vector3.zero);
            scale.method = UITweener.Method.EaseIn;
            // The destroy waits for the 0.3 second shrink, and without scaleObject it happens at
            // once.
            scale.onFinishAction = CloseDialog;
        }
        else {
            CloseDialog();
        }
    }

    public virtual void CloseDialog() {
        if (gameObject != null) {
            Destroy(gameObject);
        }
    }

    public virtual void OnDestroyDialog() { }

    /// <summary>
    /// Unity calls this on any destruction, so listeners are told even when a dialog is destroyed
    /// without CloseDialog.
    /// </summary>
    void OnDestroy() {
        
        OnDestroyDialog();

        if (OnCloseDialog != null) {
            OnCloseDialog(this);
        }
    }
}
