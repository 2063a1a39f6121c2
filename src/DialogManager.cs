/*
 * Tracks open dialogs, creates them from prefabs by type, and closes the most recently opened one
 * on back press. Dialogs leave the list by raising DialogBase.OnCloseDialog, and destroyed entries
 * are pruned before each show or close. Each new dialog gets a panel depth above the existing
 * UIPanels.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class DialogManager : MonoBehaviour
{
    public static DialogManager current;
    public List<DialogBase> dialogsList = new List<DialogBase>();  

    void Awake()
    {
        current = this;
        DialogBase.OnCloseDialog += UnregisterDialog;
    }

    void OnDestroy()
    {
        DialogBase.OnCloseDialog -= UnregisterDialog;
    }


    /// <summary>
    /// Walks backwards so RemoveAt does not skip the element after a removed one; destroyed Unity
    /// objects compare equal to null and are removed as well.
    /// </summary>
    public void ClearNullDialogs()
    {
        for (int i = current.dialogsList.Count - 1; i >= 0; i--)
        {
            if (current.dialogsList[i] == null) current.dialogsList.RemoveAt(i);
        }
    }

    /// <summary>
    /// Allows one dialog per type: if one is already open, this returns null and creates nothing.
    /// The prefab loads from Resources/Dialogs/&lt;type name&gt;. Init runs before ShowDialog, and
    /// the dialog is listed only after both.
    /// </summary>
    public static DialogBase ShowDialog(EDialogType dialogType, Dictionary<string, object> parameters = null)
    {
        current.ClearNullDialogs();

        DialogBase dialog = current.dialogsList.Find(d => d != null && d.GetDialogType() == dialogType);
        if (dialog != null) return null;

        int sortingOrder = GetSortingOrderForNewDialog(dialogType == EDialogType.ErrorDialog);

        var dialogPrefab = Resources.Load<GameObject>("Dialogs/" + dialogType.ToString());
        GameObject dialogGO = Instantiate(dialogPrefab, Vector3.zero, Quaternion.identity);
        DialogBase dialogBase = dialogGO.GetComponent<DialogBase>();

        if (dialogBase.dialogPanel != null)
        {
            dialogBase.dialogPanel.depth = sortingOrder;
        }

        dialogBase.Init(parameters);
        dialogBase.ShowDialog();
        current.dialogsList.Add(dialogBase);
        return dialogBase;
    }

    /// <summary>
    /// Returns the highest panel depth plus 5. Panels named UITransition count only for error
    /// dialogs: depths 3 and 10 plus a UITransition at 50 give 15 normally and 55 for an error
    /// dialog. With no panels, the result is 5.
    /// </summary>
    public static int GetSortingOrderForNewDialog(bool use_max_depth = false)
    {
        int sortingOrder = 0;

        UIPanel[] panels = FindObjectsOfType<UIPanel>();
        if (panels.Length > 0)
        {
            if (use_max_depth)
            {
                panels.ToList().ForEach(delegate(UIPanel c)
                {
                    if (c.depth > sortingOrder) sortingOrder = c.depth;
                });
            }
            else
            {
                panels.ToList().ForEach(delegate(UIPanel c)
                {
                    if (c.name != "UITransition")
                    if (c.depth > sortingOrder) sortingOrder = c.depth;
                });
            }
        }

        return sortingOrder + 5;
    }

    /// <summary>
    /// Acts on the last listed dialog, which is hidden only if its OnBackPress returns true. An
    /// empty list also returns true.
    /// </summary>
    public bool CloseDialog()
    {
        current.ClearNullDialogs();
        if (dialogsList.Count == 0) return true;

        if (dialogsList[dialogsList.Count - 1].OnBackPress())
        {
            dialogsList[dialogsList.Count - 1].HideDialog();
            return true;
        }
        return false;
    }

    private void UnregisterDialog(DialogBase sender)
    {
        if (dialogsList.Contains(sender)) dialogsList.Remove(sender);
    }
}
