using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// Sends requests to the game server at domain + path, the parameters posted as JSON together with
/// the signed-in player's id (every caller asks for POST). A transport error or an "error" field in
/// the reply opens ErrorDialog instead of calling back (after the one already open has closed);
/// its Retry sends the same request again.
/// </summary>
public class GameServer : MonoBehaviour
{
    public static GameServer current;

    public string domain = "http://127.0.0.1/";

    void Awake()
    {
        current = this;
        DontDestroyOnLoad(gameObject);
    }

    public void Request(string path, Action<RequestData> callback)
    {
        Request(path, "POST", null, callback);
    }

    public void Request(string path, string method, Action<RequestData> callback)
    {
        Request(path, method, null, callback);
    }

    public void Request(string path, string method, Dictionary<string, object> parameters, Action<RequestData> callback)
    {
        RequestData rd = new RequestData();
        rd.path = path;
        rd.parameters = parameters;
        rd.callback = callback;
        StartCoroutine(Send(rd));
    }

    public void OnRetry(RequestData rd)
    {
        Request(rd.path, "POST", rd.parameters, rd.callback);
    }

    IEnumerator Send(RequestData rd)
    {
        // The server knows the device by the player id the sign-in returned.
        JSON body = new JSON();
        if (rd.parameters != null)
        {
            foreach (var pair in rd.parameters)
                body.fields[pair.Key] = pair.Value;
        }
        if (Player.current.id != 0)
            body.fields["player_id"] = Player.current.id;

        var headers = new Dictionary<string, string> { { "Content-Type", "application/json" } };
        rd.www = new WWW(domain + rd.path, Encoding.UTF8.GetBytes(body.serialized), headers);
        yield return rd.www;

        if (rd.www.error == null)
            rd.Result = new JSON(rd.www.text);
        rd.isSuccess = rd.www.error == null && !rd.Result.fields.ContainsKey("error");

        if (!rd.isSuccess)
        {
            while (DialogManager.ShowDialog(EDialogType.ErrorDialog, new Dictionary<string, object> { { "request", rd } }) == null)
                yield return null;
            yield break;
        }
        if (rd.callback != null)
            rd.callback(rd);
    }
}
