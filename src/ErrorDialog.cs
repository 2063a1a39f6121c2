using System.Collections.Generic;
using UnityEngine;

public class ErrorDialog : DialogBase
{
    public UILabel descrText;
    private RequestData rd;

    public override EDialogType GetDialogType()
    {
        return EDialogType.ErrorDialog;
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        rd = (RequestData) parameters["request"];
        // Error details are shown only in debug builds; the retry request is kept either way.
        if (!Game.debug) return;
        if (rd != null && rd.www != null )
        {
            // When there is no transport error, the server's "error" field from the response body
            // is shown.
            if (null == rd.www.error)
            {
                descrText.text = new JSON(rd.www.text).ToString("error");
            }
            else if (rd.www.error != null)
            {
                descrText.text = rd.www.error;
            }
        }
    }

    public void OnQuitClick()
    {
        Application.Quit();
    }

    public void OnRetryClick()
    {
        // Closes before retrying so a failing retry can open a new error dialog.
        CloseDialog();
        GameServer.current.OnRetry(rd);
    }

    public override bool OnBackPress()
    {
        return false;
    }
}
