using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// One request to the game server and its reply. Result is the reply's JSON, empty when the reply
/// is not JSON. GameServer.OnRetry sends path and parameters again to the same callback.
/// </summary>
public class RequestData
{
    public string path;
    public Dictionary<string, object> parameters;
    public Action<RequestData> callback;

    public WWW www;
    public bool isSuccess;
    public JSON Result = new JSON();
}
