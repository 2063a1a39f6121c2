/*
 * Reports a failed server request and offers quit or retry, keeping the request so retry can
 * resend it. Details are shown only when Game.debug is set: the JSON error field of the response
 * if the request reported no error, otherwise the request's error text.
 */
using System.Collections.Generic;
using UnityEngine;

public class ErrorDialog : DialogBase
{
    public UILabel descrText;
    private RequestData request;

    public override EDialogType GetDialogType()
    {
        return EDialogType.ErrorDialog;
    }

    public override void Init(Dictionary<string, object> parameters)
    {
        request = (RequestData) parameters["request"];
        if (!Game.debug) return;
        if (request != null && request.www != null )
        {
            if (null == request.www.error)
            {
                descrText.text = new JSON(request.www.text).ToString("error");
            }
            else if (request.www.error != null)
            {
                descrText.text = request.www.error;
            }
        }
    }

    public void OnQuitClick()
    {
        Application.Quit();
    }

    public void OnRetryClick()
    {
        CloseDialog();
        GameServer.current.OnRetry(request);
    }

    public override bool OnBackPress()
    {
        // Back press is ignored, so the player must choose quit or retry.
        return false;
    }
}
